/*
 * Wraps a single exception in EventArgs for handlers; it is set only in the constructor.
 */
using System;

namespace VimUtils
{
	public class ListenerExceptionEventArgs : EventArgs
	{
        private Exception exception;
		public Exception Exception
		{
			get{ return exception;}
		}
		
		public ListenerExceptionEventArgs(Exception ex)
        {
            exception = ex;
        }
    }
}
