/*
 * Runs named groups of CoroutineAnimation elements in sequence, each started after its own delay.
 * Groups flagged runAtStart are queued on Start, and RunAnimations either queues a group, starts
 * it at once, or stops everything and starts it. Update takes one queued group at a time, waiting
 * while _isRunning shows that a group coroutine is still active. _runningCount tracks how many
 * group coroutines are live so overlapping runs clear _isRunning only when the last one ends.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CoroutineController : MonoBehaviour {

    [Serializable]
    public class CoroutineGroup
    {
        public string name;
        public CoroutineAnimation[] animatedElements;
        /// <summary>
        /// Needs at least one entry per animated element; each delay counts from the start of the
        /// previous element.
        /// </summary>
        public float[] Delays;
        public bool runAtStart;
    }

    public CoroutineGroup[] animations;

    public List<CoroutineGroup> queue = new List<CoroutineGroup>();

    bool _isRunning = false;
    int _runningCount = 0;

    // Use this for initialization
    void Start()
    {
        foreach (CoroutineGroup g in animations)
        {
            if (g.runAtStart)
                queue.Add(g);
        }
    }

    /// <summary>
    /// Every group whose name matches is handled.
    /// </summary>
    public void RunAnimations(string name, bool bypassQueue = false, bool runSameTime = false)
    {
        foreach (CoroutineGroup g in animations)
        {
            if(g.name == name)
            {
                // This start is in addition to the bypass or queue path below.
                if (runSameTime)
                    StartCoroutine(anims(g));

                if (bypassQueue)
                {
                    // Stops every coroutine on this component, including any queued group already
                    // running.
                    StopAllCoroutines();
                    _runningCount = 0;
                    StartCoroutine(anims(g));
                }
                else
                    queue.Add(g);
            }
        }
    }

    void Update()
    {
        // Only one queued group runs at a time; _isRunning is cleared when no group coroutine is still running.
        if (!_isRunning && queue.Count > 0)
        {
            StartCoroutine(anims(queue[0]));
            queue.RemoveAt(0);
        }
    }

    IEnumerator anims(CoroutineGroup group)
    {
        _runningCount++;
        _isRunning = true;
        int current = 0;

        float time = 0;
        while (current < group.animatedElements.Length)
        {
            time += Time.deltaTime;
            // Time grows before the check, so a delay of 0 fires on the first frame.
            if(time > group.Delays[current])
            {
                group.animatedElements[current].gameObject.SetActive(true);
                group.animatedElements[current].RunAnimation();
                current++;

                time = 0;
            }


            yield return null;
        }

        _runningCount--;
        _isRunning = _runningCount > 0;
    }
}
