/*
 * Read-only pair of flags that tells subscribers which alarm kinds a selected VM newly entered
 * during one check pass.
 */
using System;

namespace AppView
{
    public class StateEventArgs : EventArgs
    {
        private bool perfAlarm;
        private bool wasteAlarm;

        public bool PerfAlarm { get { return perfAlarm; } }
        public bool WasteAlarm { get { return wasteAlarm; } }

        public StateEventArgs(bool perfAlarm, bool wasteAlarm)
        {
            this.perfAlarm = perfAlarm;
            this.wasteAlarm = wasteAlarm;
        }
    }
}
