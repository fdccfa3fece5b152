using System;

namespace VimUtils
{
	/// <summary>
	/// Event data of a connection event; it carries nothing beyond the event itself.
	/// </summary>
	public class ConnectionEventArgs : EventArgs
	{
	}
}
