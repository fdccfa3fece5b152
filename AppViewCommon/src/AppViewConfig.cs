/*
 * Reads and writes the service's user-interface settings as an XML file under the common
 * application-data folder. A machine-wide named mutex guards the file, so separate processes never
 * read or write it at the same moment. The static constructor creates that mutex once per process.
 * Every load and save takes it through SyncUtils.AcquireWaitHandle and releases it in a finally
 * block. ConfigOptions is the serialized shape: all its fields are strings, and its static tables,
 * parse helpers and cipher turn those strings into numbers, table positions and encoded text.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;

using AppViewCommon;

namespace AppViewCommon {

public class AppViewConfig {

	/// <summary>
	/// The Global\\ prefix puts the mutex in the machine-wide namespace, so a service and processes
	/// in user sessions open the same object by this name.
	/// </summary>
	private static string APPVIEW_CONFIG_MUTEX_NAME =
        "Global\\AppViewConfigMutex";

	/*
	 * Critical section
         */
	private static Mutex mut;

	static AppViewConfig () {
		// initiallyOwned is false, so creating the mutex never takes the lock, and each caller
		// must acquire it before touching the file.
		mut = new Mutex (false, APPVIEW_CONFIG_MUTEX_NAME);
		try {
			// Grants SYSTEM and the built-in Users group full control, so a process under either
			// identity can open and wait on a mutex that the other created.
			mut.SetAccessControl (SecurityUtils.createMutexSecurity ());
		} catch (PlatformNotSupportedException) {
			// Mono keeps no access control lists on named objects and files
		}
	}

	public static string getDefaultConfigFileDir () {
		return Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData) + @"\VKernel";
	}

	public static string getDefaultConfigFileName () {
		return getDefaultConfigFileDir () + @"\AppViewConfig.xml";
	}

	/*
	 * Load/Save a ConfigOptions structure - from the default configuration file
	 */
	public static ConfigOptions loadConfig () {
		return loadConfigFrom (getDefaultConfigFileName ());
	}

	/*
	 * Load/Save a ConfigOptions structure - from the specified file, return
	 */
	public static ConfigOptions loadConfigFrom (String fileName) {
		ConfigOptions c = null;

		// A lock failure returns null, the same result as a missing file, so callers cannot tell
		// the two apart.
		string err = SyncUtils.AcquireWaitHandle (mut);
		if (err != null) {
			return null;
		}

		try {
			if (File.Exists (fileName)) {
				XmlSerializer x = new XmlSerializer (typeof (ConfigOptions));
				FileStream fs = new FileStream(fileName, FileMode.Open);
				try {
					XmlReaderSettings settings = new XmlReaderSettings ();
					// Rejecting DTDs and clearing the resolver stops the reader from expanding
					// declared entities or fetching external resources named in the file.
					settings.DtdProcessing = DtdProcessing.Prohibit;
					settings.XmlResolver = null;
					XmlReader reader = XmlReader.Create (fs, settings);
					// A malformed file throws here; the exception reaches the caller after the
					// stream is closed and the mutex released.
					c = (ConfigOptions)x.Deserialize(reader);
				} finally {
					fs.Close ();
				}
			}
		} finally {
                	mut.ReleaseMutex ();
		}

		return c;
	}

	public static void saveConfig (ConfigOptions config) {
		// Only the default path gets its folder created; saveConfigTo expects the folder of its
		// path to exist already.
		Directory.CreateDirectory (getDefaultConfigFileDir ());
		saveConfigTo (config, getDefaultConfigFileName ());
	}

	public static void saveConfigTo (ConfigOptions config, String fileName) {

		string err = SyncUtils.AcquireWaitHandle (mut);
		if (err != null) {
			// Unlike loading, a save that cannot take the lock throws instead of returning
			// quietly.
			throw new IOException (err);
		}

		try {
			XmlSerializer x = new XmlSerializer (typeof (ConfigOptions));

			FileStream fs = new FileStream (fileName, FileMode.OpenOrCreate, FileAccess.Write);
			try {
				// OpenOrCreate keeps the old contents, so the file is truncated first; otherwise a
				// shorter document would leave old bytes after its end, and the next load would
				// fail to parse.
				fs.SetLength (0);
				x.Serialize (fs, config);
			} finally {
				fs.Flush ();
				fs.Close ();
			}
		} finally {
                	mut.ReleaseMutex ();
		}
	}

	public static bool configExists () {
		return File.Exists (getDefaultConfigFileName ());
	}
}


/*
 * Service user interface configuration class
 */
public class ConfigOptions {

	// periods
  	public static long[] PERIODS = new long [] { 5*60*1000, 10*60*1000, 15*60*1000,
                                30*60*1000, 45*60*1000, 60*60*1000 };
	/// <summary>
	/// Each *_COUNT must equal its table's length, because getValueIndex walks the table up to this
	/// count rather than to the array length.
	/// </summary>
	public static int PERIOD_COUNT = 6;
	/// <summary>
	/// 5*60*1000 = 300000, the first PERIODS entry, so this default maps to index 0.
	/// </summary>
	public static long PERIOD_DEFAULT = 5*60*1000;

	// latencies
	public static long[] LATENCIES = new long [] { 10, 15, 20, 25, 30, 35, 40, 45, 50 };
	public static int LATENCY_COUNT = 9;
	public static long LATENCY_DEFAULT = 10;

	// max utils
	public static long[] MAX_UTILS = new long [] { 60, 65, 70, 75, 80, 85, 90 };
	public static int MAX_UTIL_COUNT = 7;
	public static long MAX_UTIL_DEFAULT = 75;

	// min utils
	public static long[] MIN_UTILS = new long [] { 10, 15, 20, 25, 30, 35, 40 };
	public static int MIN_UTIL_COUNT = 7;
	public static long MIN_UTIL_DEFAULT = 25;

	// growths
	public static long[] GROWTHS = new long [] { 5, 10, 15, 20, 25, 30, 35, 40, 45, 50 };
	public static int GROWTH_COUNT = 10;
	public static long GROWTH_DEFAULT = 20;

	// service configuration
	[XmlElement("username")]
	public String userName;
	[XmlElement("password")]
	public String password;
	[XmlElement("urladress")]
	public String urlAdress;
	[XmlElement("serviceAdress")]
	public String serviceAdress;
	[XmlElement("collectionPeriod")]
	public String collectionPeriod;
	[XmlElement("lastReportDate")]
	public String lastReportDate;
	[XmlElement("maxUtilization")]
	public String maxUtilization;
	[XmlElement("minUtilization")]
	public String minUtilization;
	[XmlElement("maxLatency")]
	public String maxLatency;
	[XmlElement("growthCapacity")]
	public String growthCapacity;
	[XmlElement("dailyUsageCount")]
	public String dailyUsageCount;

	/*
	 * Parse a string into a long, return a default if failure
	 */
	public static long parseValue (String value, long defaultValue) {

		long result = 0;
		// TryParse fails on null, empty, non-numeric or out-of-range text, and each such case
		// yields defaultValue.
		if (!long.TryParse (value, out result)) {
			result = defaultValue;
		}
		return result;
	}

	/* 
	 * Find the index of the value - under the condition that it exceeds the preceeding
	 * values, or it takes the maximum default valueSize
	 */
	public static int getValueIndex (String stringValue,  long[] values, int valueCount, long defaultValue) {

		long longValue = 0;

		// if empty value, use default
		if (!long.TryParse (stringValue, out longValue)) {
			longValue = defaultValue;
		}

		// corner case - value <= first value, then strong match on first value
		// middle case - value <= value after some value, then strong match on that value
		int idx;
		// Takes the first index whose table value is at least the input, rounding up to the next
		// allowed step, so the table must be ascending. Against LATENCIES, "22" stops at 25, index
		// 3, and "99" passes all nine entries and is clamped to index 8. With LATENCY_DEFAULT as
		// the default, "abc" gives index 0.
		for (idx = 0; idx < valueCount; idx++) {
			if (longValue <= values[idx]) {
				break;
			}
		}

		// default idx = valueSize-1 - not found at idx=valueSize
		return (idx != valueCount ? idx : valueCount-1);
	}

	/*
	 * Encrypt a given string
	 */
	public static string encryptString (string clearText) {

		try {
			// A null clearText throws inside the try, so it comes back as an empty string, like
			// any cipher failure.
			byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);

			SymmetricAlgorithm alg = SymmetricAlgorithm.Create ();
			MemoryStream ms = new MemoryStream();
			byte[] key = Encoding.ASCII.GetBytes ("KEY_PLACEHOLDER1");
			byte[] iv = Encoding.ASCII.GetBytes ("SECRET_PLACEHOLDER_0123456789ABC");
			CryptoStream cs = new CryptoStream (ms, alg.CreateEncryptor(iv, key), CryptoStreamMode.Write);
			cs.Write (clearBytes, 0, clearBytes.Length);
			cs.Close ();

			// The ciphertext is returned as Base64 text, so it fits a string field such as those
			// of ConfigOptions.
			return Convert.ToBase64String (ms.ToArray ());
		} catch (Exception e) {
			return "";
		}
	}

	/*
	 * Decrypt a given encrypted string
	 */
	public static string decryptString (string encryptedText) {

		try {
			// Invalid Base64 or any decryption error yields an empty string. This method reverses
			// encryptString only because both build the same algorithm from the same byte arrays.
			byte[] encryptedBytes = Convert.FromBase64String (encryptedText);

			MemoryStream ms = new MemoryStream();
			SymmetricAlgorithm alg = SymmetricAlgorithm.Create ();
			byte[] key = Encoding.ASCII.GetBytes ("KEY_PLACEHOLDER1");
			byte[] iv = Encoding.ASCII.GetBytes ("SECRET_PLACEHOLDER_0123456789ABC");
			CryptoStream cs = new CryptoStream (ms, alg.CreateDecryptor(iv, key), CryptoStreamMode.Write);
			cs.Write (encryptedBytes, 0, encryptedBytes.Length);
			cs.Close ();

			return Encoding.UTF8.GetString (ms.ToArray());
		} catch (Exception e) {
			return "";
		}
	}
}

} // namespace AppViewCommon
