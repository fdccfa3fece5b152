using System;
using System.Threading;

using AppViewCommon;

namespace AppViewCommon {

/*
 * Utility methods for synchronization
 */
public class SyncUtils {

	/*
	 * Wait on the handle
	 *
	 * Returns null once the handle is acquired, otherwise an error message
	 */
	public static string AcquireWaitHandle (WaitHandle wh) {
		if (wh == null) {
			return "NULL object passed";
		}

		// If a holder exits without releasing, WaitOne throws AbandonedMutexException but still
		// grants ownership. That case counts as acquired, and the caller must release.
		try {

			// Waits with no timeout, blocking until the handle is free.
			wh.WaitOne ();
			return null;

		} catch (AbandonedMutexException e) {

			// This is not exactly an error condition. Indicates inheritance is proper
			return null;

		} catch (Exception e) {

			return e.Message;
		}
	}
}

} // namespace AppViewCommon
