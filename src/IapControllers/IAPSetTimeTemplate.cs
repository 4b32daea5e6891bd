/*
 * Defines a time-limited offer set as an asset. It holds a SetPriority, the main offers, fill
 * offers used as substitutes, and parallel arrays of start and end dates. isActive returns true
 * when the given moment falls inside any of those windows. The rotation controller uses it for the
 * current day and for the calendar log.
 */
using System;
using UnityEngine;

namespace IapControllers
{
    [CreateAssetMenu(fileName = "IAPSetTimeTemplate", menuName = "IAPSetTimeTemplate")]
    public partial class IAPSetTimeTemplate : ScriptableObject
    {
        [SerializeField] private string _SetName;
        [SerializeField] private int _SetPriority;
        [SerializeField] private IAPContentInfo[] _iapContent;
        [SerializeField] private IAPContentInfo[] _FillContent;
        /// <summary>
        /// Each Vector3 holds year in x, month in y and day in z. Components are truncated to int,
        /// and an impossible date makes the DateTime constructor throw. EndDates[i] pairs with
        /// StartDates[i], so EndDates needs at least as many entries as StartDates.
        /// </summary>
        [SerializeField] private Vector3[] _StartDates;
        [SerializeField] private Vector3[] _EndDates;

        public string SetName
        {
            get { return _SetName; }
        }

        public int SetPriority
        {
            get { return _SetPriority; }
        }

        public IAPContentInfo[] IapContent
        {
            get { return _iapContent; }
        }

        public IAPContentInfo[] FillContent
        {
            get { return _FillContent; }
        }

        public Vector3[] StartDates
        {
            get { return _StartDates; }
        }

        public Vector3[] EndDates
        {
            get { return _EndDates; }
        }

        public bool isActive(DateTime date)
        {
            for (int i = 0; i < StartDates.Length; i++)
            {
                Vector3 start = StartDates[i];
                Vector3 end = EndDates[i];
                DateTime eventStartDate = new DateTime((int) start.x, (int) start.y, (int) start.z, 0, 0, 0);
                // Windows are inclusive from 00:00:00 on the start day to 23:59:00 on the end day.
                // A moment after 23:59:00 on the end day, such as 23:59:30, is already outside.
                DateTime eventEndDate = new DateTime((int) end.x, (int) end.y, (int) end.z, 23, 59, 0);

                //Check if reward is active at current time
                if (eventStartDate <= date && date <= eventEndDate)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
