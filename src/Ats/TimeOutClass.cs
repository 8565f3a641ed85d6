/*
 * Counts elapsed whole seconds by sampling the clock's seconds field on each IsTimeOut call and
 * adding the change since the previous call; SetTime starts the count at a given value and Reset
 * starts it at zero.
 */
using System;

namespace Ats
{
    public class TimeOutClass
    {
        private int old_sec;
        private int nCurrCount;

        public TimeOutClass()
        {
            Reset();
        }
        public void SetTime(int sec)
        {
            DateTime dt = DateTime.Now;
            old_sec = dt.Second;
            nCurrCount = sec;
        }
        public void Reset()
        {
            SetTime(0);
        }
        public bool IsTimeOut(int time_out)
        {
            DateTime dt = DateTime.Now;
            if (dt.Second != old_sec)
            {
                // Wrapping past a minute: old 58 and now 3 adds 3 + 60 - 58 = 5.
                if (dt.Second < old_sec)
                    nCurrCount += (dt.Second + 60) - old_sec;
                else
                    nCurrCount += (dt.Second) - old_sec;

                old_sec = dt.Second;
            }

            if (nCurrCount >= time_out)
                return true;

            return false;
        }
    }
}
