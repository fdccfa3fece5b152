/*
 * Shared constants for the AppView forms: three status colours, layout sizes and counts, two link
 * strings, and format templates for status messages. Everything is static, so any form reads the
 * same values without creating an instance.
 */
using System;
using System.Drawing;

namespace AppView
{
    public class Consts
    {
        /// <summary>
        /// Colours cannot be const, so these are static readonly and are built once when the class
        /// is first used.
        /// </summary>
        public static readonly Color perfAlarmColor = Color.FromArgb(243, 28, 46);
        public static readonly Color wasteAlarmColor = Color.FromArgb(230, 106, 13);
        public static readonly Color okColor = Color.FromArgb(0, 128, 2);

        public const int DateWidth = 25;
        public const int DateHeight = 60;
        public const int MaxRows = 5;
        public const int StateWidth = 25;
        public const int StateHeight = 25;
        public const int StateShift = 45;
        public const int VmCount = 5;

        /// <summary>
        /// These two are mutable static fields rather than const, so any code can reassign them at
        /// run time.
        /// </summary>
        public static string PERFORMANCE_PROBLEMS_URL = "http://www.vendor-site.example/appviewca";
        public static string AVAILABLE_CAPACITY_URL = "http://www.vendor-site.example/appviewop";

        public const int ComboHeight = 23;

        public const int TimeRange = 30;

        /// <summary>
        /// Each status template takes two placeholders; for example,
        /// string.Format(perfAlarmTemplate, CPULabel, isVerb) yields "CPU is Causing Performance
        /// Problems".
        /// </summary>
        public const string perfAlarmTemplate = "{0} {1} Causing Performance Problems";
        public const string wasteAlarmTemplate = "{0} {1} Being Wasted";
        public const string okTemplate = "{0} {1} Configured Properly";

        public const string isVerb = "is";
        public const string areVerb = "are";

        public const string StorageLabel = "Storage Resources";
        public const string DiskIOLabel = "Disk I/O";
        public const string MemLabel = "Memory";
        public const string CPULabel = "CPU";
        public const string NetworkLabel = "Network";

        /// <summary>
        /// cpuUsageTemplate formatted with 40 and 4 gives "- Utilizing 40% of the 4 vCPUs
        /// Allocated".
        /// </summary>
        public const string cpuUsageTemplate = "- Utilizing {0}% of the {1} vCPUs Allocated";
        public const string memUsageTemplate = "- Utilizing {0}% of the {1} Allocation";
        public const string diskIOUsageTemplate = "- Average Latency is {0} ms";
        public const string ValOf = "{0} {1}";
        public const string wastedOtherTemplate = "Wasted Resources on {0} Other VMs";
        public const string perfOtherTemplate = "Performance Problems on {0} Other VMs";

        public const int StatusHeight = 40;

        public const int maxStatusControls = 4;

        public const string poweredOff = " - Powered Off";
    }
}
