using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Threading;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using AppViewCommon;

namespace AppViewCommon {

/// <summary>
/// Stores AppViewData in a binary file. Every public entry point holds a machine-wide named mutex.
/// </summary>
public class AppViewStorage {

	/// <summary>
	/// The patcher runs while the mutex is held, so load, patch and save happen as one step against
	/// other processes using this class.
	/// </summary>
	public delegate void PatchAppViewData (AppViewData data, Object customData);

	private static string APPVIEW_STORAGE_MUTEX_NAME =
	    "Global\\AppViewStorageMutex";

	/*
	 * Critical section
	 */
	private static Mutex mut;

	static AppViewStorage () {
		mut = new Mutex (false, APPVIEW_STORAGE_MUTEX_NAME);
		try {
			mut.SetAccessControl (SecurityUtils.createMutexSecurity ());
		} catch (PlatformNotSupportedException) {
			// Mono keeps no access control lists on named objects and files
		}
	}

	public static string getDefaultDataFileDir () {
		return Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData) + @"\VKernel";
	}

	public static string getDefaultDataFileName () {
		return getDefaultDataFileDir () + @"\AppView.dat";
	}

	/*
	 * Load AppView object from default file for storage
	 * 
	 * Returns AppView object, if data loaded from file successfully 
	 * Returns an empty AppView object if file does not exist, or if the lock cannot be acquired
	 */
	public static AppViewData loadData () {
        	return loadDataFrom (getDefaultDataFileName ());
	}

	/*
	 * Load AppView object from specified file for storage
	 * 
	 * Returns AppView object, if data loaded from file successfully 
	 * Returns an empty AppView object if file does not exist, or if the lock cannot be acquired
	 */
	public static AppViewData loadDataFrom (String fileName) {
		AppViewData data = new AppViewData ();

		string err = SyncUtils.AcquireWaitHandle (mut);
		if (err != null) {
			// A failed wait returns empty data, the same result as a missing file. Deserialization
			// errors still propagate.
			return data;
		}

		try {
			data = loadData (fileName);
		} finally {
			mut.ReleaseMutex ();
		}

		return data;
	}

	/*
	 * Save AppView object to default file for storage
	 */
	public static void saveData (AppViewData data) {

		Directory.CreateDirectory (getDefaultDataFileDir ());
		saveDataTo (data, getDefaultDataFileName ());
	}

	/*
	 * Save AppView object to specified file for storage
	 */
	public static void saveDataTo (AppViewData data, String fileName) {

		string err = SyncUtils.AcquireWaitHandle (mut);
		if (err != null) {
			// A failed wait on save is reported to the caller as an IOException.
			throw new IOException (err);
		}

		try {
			saveData (data, fileName);
		} finally {
			mut.ReleaseMutex ();
		}
	}
	
	public static AppViewData patchData (PatchAppViewData patcher, Object customData) {
		Directory.CreateDirectory (getDefaultDataFileDir ());
		return patchDataAt (patcher, customData, getDefaultDataFileName ());
	}

	/*
	 * Load AppView data from file, call the delegate for any fix-ups, and save back to the file.
	 */
	public static AppViewData patchDataAt (PatchAppViewData patcher, Object customData, String fileName) {
		AppViewData data = null;

		string err = SyncUtils.AcquireWaitHandle (mut);
		if (err != null) {
			// A failed wait returns null here, unlike loadDataFrom.
			return null;
		}

		try {
			// An unreadable file is replaced with empty data, and the save below overwrites it.
			try {
				data = loadData (fileName);
			} catch (Exception e) {
			}
			if (data == null) {
				data = new AppViewData ();
			}

			if (patcher != null) {
				patcher (data, customData);
			}

			saveData (data, fileName);
		} finally {
			mut.ReleaseMutex ();
		}

		return data;
	}

	/*
	 * Serialize and de-serialize
	 */
	private static AppViewData loadData (String fileName) {

		AppViewData data = new AppViewData ();

		if (File.Exists (fileName)) {
        		BinaryFormatter formatter = new BinaryFormatter();
			// The binder limits which types the file may name.
			formatter.Binder = new AppViewDataBinder ();
			// FileShare.Read lets other readers open the file at the same time.
			FileStream fs = new FileStream (fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			try {
				data = (AppViewData)formatter.Deserialize (fs);
			} finally {
				fs.Close ();
			}
		}
		return data;
	}

	private static void saveData (AppViewData data, String fileName) {

		BinaryFormatter formatter = new BinaryFormatter();
		FileStream fs = new FileStream (fileName, FileMode.OpenOrCreate, FileAccess.Write);
		try {
			// OpenOrCreate keeps the old bytes, so truncation stops stale trailing data.
			fs.SetLength (0);
			formatter.Serialize (fs, data);
		} finally {
			fs.Flush ();
			fs.Close ();

			try {
				// Runs in finally, so the rules are applied even when serialization fails.
				File.SetAccessControl (fileName, SecurityUtils.createFileSecurity ());
			} catch (PlatformNotSupportedException) {
				// Mono keeps no access control lists on named objects and files
			}
		}
	}

	/*
	 * The data file holds only the types of an AppViewData; any other type it names is refused
	 */
	private class AppViewDataBinder : SerializationBinder {
		/// <summary>
		/// The generic dictionaries, their pairs and the default comparers are serialized too, so
		/// each must be listed.
		/// </summary>
		private static Type[] dataTypes = {
			typeof (AppViewData), typeof (AppViewSummary), typeof (CollectionSettings), typeof (VmInfo), typeof (VmStats),
			typeof (Dictionary<String, VmInfo>), typeof (Dictionary<DateTime, VmStats>), typeof (List<String>),
			typeof (KeyValuePair<String, VmInfo>), typeof (KeyValuePair<DateTime, VmStats>),
			EqualityComparer<String>.Default.GetType (), EqualityComparer<DateTime>.Default.GetType ()
		};

		public override Type BindToType (String assemblyName, String typeName) {
			// An unresolvable name gives null, which is not in the list and is therefore refused
			// as well.
			Type type = Type.GetType (typeName + ", " + assemblyName);
			if (Array.IndexOf (dataTypes, type) < 0) {
				throw new SerializationException ("Unexpected type in the data file: " + typeName);
			}
			return type;
		}
	}
}

} // namespace AppViewCommon
