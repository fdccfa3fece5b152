/*
 * Wraps a VimApi.PropertyFilterUpdate in EventArgs for event handlers; the update is set once in
 * the constructor and is only readable afterwards.
 */
using System;

namespace VimUtils
{
	public class PropertyFilterUpdateEventArgs : EventArgs
	{
        private VimApi.PropertyFilterUpdate filterUpdate;
		public VimApi.PropertyFilterUpdate FilterUpdate
		{
			get{ return filterUpdate;}
		}
		
		public PropertyFilterUpdateEventArgs(VimApi.PropertyFilterUpdate fu)
        {
            filterUpdate = fu;
        }
    }
}
