using System;
using System.IO;
using System.Threading;
using System.Security.AccessControl;

using AppViewCommon;

namespace AppViewCommon {

/*
 * Logging class
 */

public class AppViewLog {

	private static string APPVIEW_LOG_MUTEX_NAME =
	    "Global\\AppViewLogMutex";

	/*
	 * Critical section
	 */
	private static Mutex mut;
	/// <summary>
	/// Opened lazily on first write and held open until closeLog. All access goes through the
	/// mutex.
	/// </summary>
	private static StreamWriter log = null;

	/*
	 * Get the default Location
	 */
	private static String getLogFileDir () {
		return Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData) + @"\VKernel";
	}

	private static String getLogFileName () {
		return getLogFileDir () + @"\service.log";
	}

	/*
	 * Create the shared log mutex
	 *
	 * The writer is obtained on first use; if that fails, keep silently discarding all output
	 *
	 * Truncate the log file when opened
	 */
	static AppViewLog () {
		mut = new Mutex (false, APPVIEW_LOG_MUTEX_NAME);
		try {
			mut.SetAccessControl (SecurityUtils.createMutexSecurity ());
		} catch (PlatformNotSupportedException) {
			// Mono keeps no access control lists on named objects and files
		}
	}

	private static StreamWriter getLog () {
		// Each process's first write, and the first write after closeLog, truncates the file, so
		// earlier lines are lost.
		if (log == null) {
			// StreamWriter does not create folders, so the directory is made first.
			Directory.CreateDirectory (getLogFileDir ());

			// overwrite existing log
			log = new StreamWriter (getLogFileName(), false);
		}
		return log;
	}

	/*
	 * logEvent - with date stamp
	 */
	public static void logEvent (String msg) {
		logEvent (msg, false);
	}

	public static void logEvent (String msg, Boolean flush) {

		// Every exception is swallowed, so logging never throws into callers.
		try {

			string err = SyncUtils.AcquireWaitHandle (mut);
			if (err != null) {
				return;
			}

			try {
				log = getLog ();
				if (log != null && msg != null) {
					DateTime dt = DateTime.Now;
					log.WriteLine (dt.ToShortDateString() + " " + dt.ToLongTimeString() + " - " + msg);
					// Without flush, lines stay buffered until a later flush or close.
					if (flush) {
						log.Flush ();
					}
				}
			} finally {
				mut.ReleaseMutex();
			}
		} catch (Exception e) {
		}
	}

	/*
	 * logEventRaw - msg is written as-is, no date-stamp
	 */
	public static void logEventRaw (String msg) {
		try {

			string err = SyncUtils.AcquireWaitHandle (mut);
			if (err != null) {
				return;
			}

			try {
				log = getLog ();
				if (log != null && msg != null) {
					log.WriteLine (msg);
					log.Flush ();
				}
			} finally {
                		mut.ReleaseMutex ();
			}
		} catch (Exception e) {
		}
	}

	/*
	 * Close
	 */
	public static void closeLog () {

		try {

			string err = SyncUtils.AcquireWaitHandle (mut);
			if (err != null) {
				return;
			}

			try {
				if (log != null) {
					log.Close ();
					// Reset to null so the next write reopens, and therefore truncates, the file.
					log = null;
				}
			} finally {
                		mut.ReleaseMutex ();
			}
		} catch (Exception e) {
		}
	}
}

} // namespace AppViewCommon
