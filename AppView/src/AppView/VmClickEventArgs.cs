/*
 * Event data carrying the row number of a clicked VM.
 */
using System;

namespace AppView
{
    public class VmClickEventArgs : EventArgs
    {
        public int Row { get; set; }

        public VmClickEventArgs(int row)
        {
            Row = row;
        }
    }
}
