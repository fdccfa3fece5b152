/*
 * Holds one summary snapshot of the selected inventory: plain counts, capacities in bytes or
 * hertz, counts of VMs in each problem condition, utilization totals and an error message, all
 * filled in by callers through setters. Derived values such as percentages, the per-core ratio,
 * the VM total and the scaled display strings are recomputed from the stored fields on every read,
 * so they stay consistent whatever order the setters run in. Two static helpers convert between
 * raw numbers and short strings like "3.0 GB". A timestamped in-memory log is built with logEvent
 * and written to disk by saveLog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using VC = VimApi;
using System.IO;

namespace AppView
{
    /// <summary>
    /// This class transports summary information about a VC and exposes various utilities
    /// that support easy creation of reports of this summary data.
    /// 
    /// This class contains the solitary summary record that captures the current condition
    /// of the inventory associated with the selected AppView.
    /// </summary>
    public class VCSummary
    {
        /////// Multipliers utilized for formatting
        public static int MULTIPLIER_COUNT = 6;
        /// <summary>
        /// Index i in each multiplier table lines up with MULTIPLIER_NAMES[i]. All three tables
        /// must hold MULTIPLIER_COUNT entries, because formatValue starts its search at that count
        /// minus one. Memory steps by powers of 1024 and frequency by powers of 1000.
        /// </summary>
        public static Int64[] MULTIPLIERS_MEMORY = {1L, 1024L, 1024L * 1024L, 1024L * 1024L * 1024L, 1024L * 1024L * 1024L * 1024L, 1024L * 1024L * 1024L * 1024L * 1024L };
        public static Int64[] MULTIPLIERS_FREQUENCY = { 1L, 1000L, 1000L * 1000, 1000L * 1000 * 1000, 1000L * 1000 * 1000 * 1000, 1000L * 1000 * 1000 * 1000 * 1000 };
        public static String[] MULTIPLIER_NAMES = { "", "K", "M", "G", "T", "P" };
        public static string MEMORY_UNIT = "B";
        public static string FREQUENCY_UNIT = "Hz";

        // CLASS METHOD:
        // convert a long memory or frequency value to a presentation string
        public static string formatValue(Int64 value, string unit)
        {
            // Searches from the largest prefix (index 5) downward and stops at the first
            // multiplier the value strictly exceeds. If none is exceeded, the loop ends at index 0
            // and the value is shown unscaled.
            int idx = MULTIPLIER_COUNT - 1;
            // Any unit other than exactly "B" selects the 1000-based table, so callers must pass
            // MEMORY_UNIT to get binary scaling.
            Int64[] multipliers = unit.Equals(MEMORY_UNIT) ? MULTIPLIERS_MEMORY : MULTIPLIERS_FREQUENCY;
  
            for (; idx > 0 ; --idx)
            {
                // The comparison is strict, so a value exactly equal to a multiplier stays one
                // step lower: 1024 with "B" prints as "1024.0 B", not "1.0 KB". Zero and negative
                // values exceed nothing and are never scaled.
                if (value > multipliers[idx])
                    break;
            }
            double newValue = value;
            // Dividing as a double keeps the fraction. For example, 3221225472 with "B" stops at
            // index 3 (1073741824), giving 3.0 and the string "3.0 GB". The "F01" format rounds to
            // one decimal place in the current culture.
            newValue /= multipliers[idx];
            return string.Format("{0} {1}{2}", newValue.ToString("F01"), MULTIPLIER_NAMES[idx], unit);
        }

        // CLASS METHOD:
        // convert a string abbreviated with letters to a numeric 1000 or 1024-multiplier value
        public static Int64 parseStringValue(string value)
        {
            // Null input, empty input and an unparsable number all return 0, so a 0 result does
            // not tell a real zero apart from bad text.
            if (value == null || value.Length == 0)
            {
                return 0;
            }

            string[] values = value.Split(' ');
            if (values.Length == 0) 
            {
                return 0; 
            }
            // Only the first two space-separated tokens are used, and any later text is ignored.
            // Two spaces in a row yield an empty second token, so no scaling is applied.
            string unit = values.Length > 1 ? values[1].ToUpper() : "";

            double parsedValue = 0;
            // TryParse uses the current culture, the same culture formatValue writes with, so
            // strings produced by formatValue on the same machine parse back.
            if (!double.TryParse(values[0], out parsedValue))
            {
                return 0;
            }

            // A unit containing "B" after uppercasing ("gb" counts) scales by 1024. Anything else,
            // such as "GHz" (which becomes "GHZ"), scales by 1000.
            Int64 multiplier = unit.Contains(MEMORY_UNIT) ? 1024 : 1000;

            if (unit.Length != 0)
            {
                // Only the first letter picks the power, and a unit starting with any other
                // letter, such as a bare "B" or "HZ", leaves the number unscaled. For example,
                // "2.5 GB" gives 2.5 × 1024³ = 2684354560, and "2.4 GHz" gives 2400000000.
                switch (unit[0])
                {
                    case 'P':
                        // The power is computed as an Int64 before the double multiply; 1024 to
                        // the fifth is about 1.13e15, well within range.
                        parsedValue *= multiplier * multiplier * multiplier * multiplier * multiplier;
                    break;
                    case 'T':
                        parsedValue *= multiplier * multiplier * multiplier * multiplier;
                    break;
                    case 'G':
                        parsedValue *= multiplier * multiplier * multiplier;
                    break;
                    case 'M':
                        parsedValue *= multiplier * multiplier;
                    break;
                    case 'K':
                        parsedValue *= multiplier;
                    break;
                }
            }

            // Math.Round with no mode argument rounds exact halves to the nearest even integer.
            return (Int64)Math.Round(parsedValue);
        }

        #region Private_Members
        /// <summary>
        /// Inventory object counts, stored only and set by callers.
        /// </summary>
        private int dataCenters;
        private int clusters;
        private int hosts;
        private int dataStores;
        private int resourcePools;
        private int templates;

        // vm counts and capacities
        private int poweredOnVms;
        private int poweredOffVms;
        /// <summary>
        /// hostCpuCores, hostCpuHz, hostMemory and storageMemory also serve as divisors for the
        /// derived ratio and percent properties below, each of which returns 0 while its divisor is
        /// zero.
        /// </summary>
        private Int64 hostCpuPkgs;
        private Int64 hostCpuCores;
        private Int64 hostCpuHz;
        private Int64 hostMemory;
        private Int64 storageMemory;
        /// <summary>
        /// The virtual figures are the numerators of the matching percent properties.
        /// </summary>
        private Int64 virtualCpuHz;
        private Int64 virtualCpuCount;
        private Int64 virtualMemory;
        private Int64 virtualStorageMemory;

        // vm condition counts
        private int insufficientCpuVms;
        private int insufficientMemoryVms;
        private int insufficientStorageVms;
        private int highIoLatencyVms;
        private int excessiveCpuVms;
        private int excessiveMemoryVms;
        private int excessiveStorageVms;

        // total utilized CPU and memory
        // each host contributes its CPU HZ usage and its memory usage
        private Int64 totalCpuUtilized;
        private Int64 totalMemoryUtilized;
        private Int64 totalStorageUtilized;

        // indication of VMs allocation and actual capacity against
        // theoretical number of VMs plus indication of growth allocation
        private int vmsMayBeAdded;
        private int growthRemaining;

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string errorMessage;
        #endregion

        /// <summary>
        /// Entries in the order logEvent added them. They live only in memory until saveLog writes
        /// them.
        /// </summary>
        List<string> log;

        /// <summary>
        /// Sets every counter and total to zero, the error message to an empty string and the log
        /// to an empty list, so derived properties and saveLog work before anything is set.
        /// </summary>
        public VCSummary()
        {
            dataCenters = 0;
            clusters = 0;
            hosts = 0;
            dataStores = 0;
            resourcePools = 0;
            templates = 0;
            poweredOnVms = 0;
            poweredOffVms = 0;
            hostCpuPkgs = 0;
            hostCpuCores = 0;
            hostCpuHz = 0;
            hostMemory = 0;
            storageMemory = 0;
            virtualCpuHz = 0;
            virtualCpuCount = 0;
            virtualMemory = 0;
            virtualStorageMemory = 0;
            insufficientCpuVms = 0;
            insufficientMemoryVms = 0;
            insufficientStorageVms = 0;
            highIoLatencyVms = 0;
            excessiveCpuVms = 0;
            excessiveMemoryVms = 0;
            excessiveStorageVms = 0;
            totalCpuUtilized = 0L;
            totalMemoryUtilized = 0L;
            totalStorageUtilized = 0L;
            vmsMayBeAdded = 0;
            growthRemaining = 0;
            errorMessage = "";

            log = new List<string>();
        }

        public void logEvent(string message)
        {
            // Uses local time, and the short-date and long-time formats follow the current
            // culture, so the entry prefix varies with regional settings.
            DateTime now = DateTime.Now;
            log.Add(now.ToShortDateString() + " " + now.ToLongTimeString() + " - " + message);
        }

        public void saveLog(string filePath)
        {
            // Any failure while opening or writing, such as a bad path or missing permission, is
            // caught and discarded, so the caller gets no sign that the log was not saved. The
            // in-memory log is left as it was in every case.
            try
            {
                // Passing false overwrites any existing file instead of appending to it.
                StreamWriter sw = new StreamWriter(filePath, false);
                // Iterates a copy taken by ToArray, not the live list.
                foreach (string item in log.ToArray())
                {
                    sw.WriteLine(item);
                }
                sw.Flush();
                sw.Close();
            }
            catch (Exception)
            {
            }
        }

        //////////////// ACCESSORS AND MODIFIERS /////////////////
        public List<string> Log
        {
            // Returns the live list, not a copy, so entries added or removed through it change
            // what saveLog writes.
            get { return log; }
        }

        public int DataCenters
        {
            get { return dataCenters; }
            set { dataCenters = value; }
        }
        public int Clusters
        {
            get { return clusters; }
            set { clusters = value; }
        }
        public int Hosts
        {
            get { return hosts; }
            set { hosts = value; }
        }
        public int DataStores
        {
            get { return dataStores; }
            set { dataStores = value; }
        }
        public int ResourcePools
        {
            get { return resourcePools; }
            set { resourcePools = value; }
        }
        public int Templates
        {
            get { return templates; }
            set { templates = value; }
        }
        public int PoweredOnVms
        {
            get { return poweredOnVms; }
            set { poweredOnVms = value; }
        }

        /// <summary>
        /// For example, 40 powered-on VMs on 16 cores gives 2.5. Returns 0.0 while no core count
        /// has been set.
        /// </summary>
        public double PoweredOnVmsPerCore
        {
            get
            {
                // calculated on the fly
                if (hostCpuCores != 0L)
                {
                    return ((double)poweredOnVms / (double)hostCpuCores);
                }
                return 0.0;
            }
        }

        public int PoweredOffVms
        {
            get { return poweredOffVms; }
            set { poweredOffVms = value; }
        }
        public int TotalVms
        {
            // Computed on each read and has no setter; set PoweredOnVms and PoweredOffVms instead.
            // Templates are not counted.
            get { return poweredOffVms + poweredOnVms; }
        }
        public Int64 HostCpuPkgs
        {
            get { return hostCpuPkgs; }
            set { hostCpuPkgs = value; }
        }
        public Int64 HostCpuCores
        {
            get { return hostCpuCores; }
            set { hostCpuCores = value; }
        }
        public Int64 HostCpuHz
        {
            get { return hostCpuHz; }
            set { hostCpuHz = value; }
        }
        public String HostCpuHzNormalized
        {
            // The normalized properties are read-only display strings rebuilt through formatValue
            // on each read; for example, 2400000000 Hz gives "2.4 GHz".
            get { return formatValue(hostCpuHz, FREQUENCY_UNIT); }
        }
        public Int64 HostMemory
        {
            get { return hostMemory; }
            set { hostMemory = value; }
        }
        public String HostMemoryNormalized
        {
            get { return formatValue(hostMemory, MEMORY_UNIT); }
        }
        public Int64 StorageMemory
        {
            get { return storageMemory; }
            set { storageMemory = value; }
        }
        public String StorageMemoryNormalized
        {
            get { return formatValue(storageMemory, MEMORY_UNIT); }
        }
        public Int64 VirtualCpuHz
        {
            get { return virtualCpuHz; }
            set { virtualCpuHz = value; }
        }
        public String VirtualCpuHzNormalized
        {
            get { return formatValue(virtualCpuHz, FREQUENCY_UNIT); }
        }
        /// <summary>
        /// Multiplies by 100 before the integer division so the percent is not lost to truncation.
        /// For example, 30 GHz of virtual CPU on 40 GHz of host CPU gives 3000000000000 /
        /// 40000000000 = 75. The result is truncated and goes above 100 when virtual allocation
        /// exceeds host capacity.
        /// </summary>
        public Int64 VirtualCpuHzPercent
        {
            get 
            {
                // calculated on the fly
                if (hostCpuHz != 0)
                {
                    return ((virtualCpuHz * 100) / hostCpuHz);
                }
                return 0L;
            }
        }
        public Int64 VirtualCpuCount
        {
            get { return virtualCpuCount; }
            set { virtualCpuCount = value; }
        }
        public Int64 VirtualMemory
        {
            get { return virtualMemory; }
            set { virtualMemory = value; }
        }
        public String VirtualMemoryNormalized
        {
            get { return formatValue(virtualMemory, MEMORY_UNIT); }
        }
        /// <summary>
        /// Same truncating integer percent, relative to hostMemory. For example, 96 GiB of virtual
        /// memory over 128 GiB of host memory gives 75.
        /// </summary>
        public Int64 VirtualMemoryPercent
        {
            get 
            {
                // calculated on the fly
                if (hostMemory != 0)
                {
                    return ((virtualMemory * 100) / hostMemory);
                }
                return 0L;
            }
        }
        public Int64 VirtualStorageMemory
        {
            get { return virtualStorageMemory; }
            set { virtualStorageMemory = value; }
        }
        public String VirtualStorageMemoryNormalized
        {
            get { return formatValue(virtualStorageMemory, MEMORY_UNIT); }
        }
        /// <summary>
        /// Same truncating integer percent, relative to storageMemory.
        /// </summary>
        public Int64 VirtualStorageMemoryPercent
        {
            get
            {
                // calculated on the fly
                if (storageMemory != 0)
                {
                    return ((virtualStorageMemory * 100) / storageMemory);
                }
                return 0L;
            }
        }
        public int InsufficientCpuVms
        {
            get { return insufficientCpuVms; }
            set { insufficientCpuVms = value; }
        }
        public int InsufficientMemoryVms
        {
            get { return insufficientMemoryVms; }
            set { insufficientMemoryVms = value; }
        }
        public int InsufficientStorageVms
        {
            get { return insufficientStorageVms; }
            set { insufficientStorageVms = value; }
        }
        public int HighIoLatencyVms
        {
            get { return highIoLatencyVms; }
            set { highIoLatencyVms = value; }
        }
        public int ExcessiveCpuVms
        {
            get { return excessiveCpuVms; }
            set { excessiveCpuVms = value; }
        }
        public int ExcessiveMemoryVms
        {
            get { return excessiveMemoryVms; }
            set { excessiveMemoryVms = value; }
        }
        public int ExcessiveStorageVms
        {
            get { return excessiveStorageVms; }
            set { excessiveStorageVms = value; }
        }
        /// <summary>
        /// The utilization totals and the growth figures below are stored only. No derived property
        /// in this class reads them.
        /// </summary>
        public Int64 TotalCpuUtilized
        {
            get { return totalCpuUtilized; }
            set { totalCpuUtilized = value; }
        }
        public Int64 TotalMemoryUtilized
        {
            get { return totalMemoryUtilized; }
            set { totalMemoryUtilized = value; }
        }
        public Int64 TotalStorageUtilized
        {
            get { return totalStorageUtilized; }
            set { totalStorageUtilized = value; }
        }
        public int VmsMayBeAdded
        {
            get { return vmsMayBeAdded; }
            set { vmsMayBeAdded = value; }
        }
        public int GrowthRemaining
        {
            get { return growthRemaining; }
            set { growthRemaining = value; }
        }

        /// <summary>
        /// Holds "" until set; the setter accepts null.
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }
}
