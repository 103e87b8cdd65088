/*
 * WWW request a coroutine can stop waiting on after a time limit: keepWaiting adds each frame's
 * deltaTime and, once the total passes the limit, sets IsTimeOuted and reports that waiting is
 * over.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3.Network
{
    public class TimeoutableWWW : WWW
    {

        public bool IsTimeOuted { get; private set; }

        /// <summary>
        /// Zero until SetTimeOut is called; with 0 the first check passes and adds deltaTime, and
        /// the second check ends the wait.
        /// </summary>
        private float timeOut;
        /// <summary>
        /// Only advances when keepWaiting is read, so it counts polled frames, not wall time.
        /// </summary>
        private float elapsedTime;

        public TimeoutableWWW(string url, byte[] postData, Dictionary<string, string> headers) : base(url, postData, headers)
        {
            elapsedTime = 0;
            IsTimeOuted = false;
        }

        public void SetTimeOut(float timeOut)
        {
            this.timeOut = timeOut;
        }

        public override bool keepWaiting
        {

            get
            {
                if (elapsedTime > timeOut)
                {
                    IsTimeOuted = true;
                    return false;
                }

                elapsedTime += Time.deltaTime;
                return base.keepWaiting;
            }
        }
    }
}
