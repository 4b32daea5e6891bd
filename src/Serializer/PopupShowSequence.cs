/*
 * Decides per session whether a recurring popup is due, given a list of session gaps: each granted
 * show moves to the next gap, and once the list is used up its last gap repeats. The private
 * last-show session and phase change only when a show is granted.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Serializer
{
    [Serializable]
    public class PopupShowSequence
    {
        [OptionalField]
        [SerializeField]
        private int _previousShow;
        [OptionalField]
        [SerializeField]
        private int _phase;

        public bool NeedsToBeShownThisSession(int sessionNumber, int[] intervals)
        {
            int count = intervals.Length;
            // An empty list, or a last gap of 0 or less, turns the popup off for good.
            if (count == 0 || intervals[count - 1] <= 0)
            {
                return false;
            }
            
            int sessionsSinceLastShow = sessionNumber - _previousShow;

            int requestedInterval;
            if (_phase < count)
            {
                requestedInterval = intervals[_phase];
            }
            else
            {
                requestedInterval = intervals[count - 1];
            }

            // E.g. intervals {2,5}, starting from phase 0 and previous show 0: shows at session 2,
            // then 7, 12, 17.
            if (sessionsSinceLastShow >= requestedInterval)
            {
                _previousShow = sessionNumber;
                _phase++;
                return true;
            }
            return false;
        }

        public string ToString()
        {
            return "Previous show at session " + _previousShow +
                   ", Current phase " + _phase;
        }
    }
}
