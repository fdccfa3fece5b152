/*
 * Carries a VimApi.UpdateSet to event handlers; the reference is set only through the constructor.
 */
using System;

namespace VimUtils
{
	public class UpdateSetEventArgs : EventArgs
	{
        private VimApi.UpdateSet updateSet;
		public VimApi.UpdateSet UpdateSet
		{
			get{ return updateSet;}
		}
		
		public UpdateSetEventArgs(VimApi.UpdateSet us)
        {
            updateSet = us;
        }
    }
}
