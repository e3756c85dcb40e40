/*
 * Coroutine yield that waits for a span of unscaled real time; the deadline is fixed at
 * construction and polled through keepWaiting.
 */
using UnityEngine;

namespace GalraTix
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitTime;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting {
            get { return Time.realtimeSinceStartup < waitTime; }
        }
    }
}
