// Stand-in for the VMware VIM web-service proxy (VimApi): the data types that the project's code
// uses, with the members it reads or sets. The real proxy is generated from an ESX/vCenter WSDL.
namespace VimApi
{
    /// <summary>
    /// Empty in this stub, whereas the vSphere DynamicData type carries dynamicType and
    /// dynamicProperty.
    /// </summary>
    public class DynamicData { }

    public class ManagedObjectReference
    {
        public string type;
        public string Value;
    }

    public class DynamicProperty
    {
        public string name;
        public object val;
    }

    public class ObjectContent : DynamicData
    {
        public ManagedObjectReference obj;
        public DynamicProperty[] propSet;
    }

    public class SelectionSpec : DynamicData
    {
        public string name;
    }

    public class TraversalSpec : SelectionSpec
    {
        public string type;
        public string path;
        public bool skip;
        public SelectionSpec[] selectSet;
    }

    public class ObjectSpec : DynamicData
    {
        public ManagedObjectReference obj;
        public bool skip;
        public SelectionSpec[] selectSet;
    }

    public class PropertySpec : DynamicData
    {
        public string type;
        public bool all;
        public bool allSpecified;
        public string[] pathSet;
    }

    public class PropertyFilterSpec : DynamicData
    {
        public PropertySpec[] propSet;
        public ObjectSpec[] objectSet;
    }

    public class PropertyFilterUpdate : DynamicData { }

    public class UpdateSet : DynamicData { }

    public class ServiceContent : DynamicData
    {
        public ManagedObjectReference rootFolder;
        public ManagedObjectReference propertyCollector;
        public ManagedObjectReference sessionManager;
        public ManagedObjectReference perfManager;
    }

    /// <summary>
    /// UserSession, like the other empty classes here, holds no fields in this stub, while the
    /// vSphere types of the same names carry data.
    /// </summary>
    public class UserSession : DynamicData { }

    public class AboutInfo : DynamicData
    {
        public string version;
    }

    public class Description : DynamicData
    {
        public string label;
        public string summary;
    }

    public class ElementDescription : Description
    {
        public string key;
    }

    // Datastore

    public class DatastoreSummary : DynamicData
    {
        public string name;
        public string type;
        public long capacity;
        public long freeSpace;
    }

    // Host

    public class HostCpuInfo : DynamicData
    {
        public long hz;
        public short numCpuCores;
        public short numCpuPackages;
    }

    public class HostHardwareInfo : DynamicData
    {
        public HostCpuInfo cpuInfo;
        public long memorySize;
    }

    public class HostConfigSummary : DynamicData
    {
        public string name;
    }

    public class HostListSummary : DynamicData
    {
        public HostConfigSummary config;
    }

    public class HostConfigInfo : DynamicData
    {
        public AboutInfo product;
        public HostNetworkInfo network;
        public HostFirewallInfo firewall;
    }

    public class HostNetworkInfo : DynamicData
    {
        public HostVirtualNic[] consoleVnic;
        public HostPortGroup[] portgroup;
        public HostVirtualSwitch[] vswitch;
    }

    public class HostNetworkSecurityPolicy : DynamicData
    {
        public bool allowPromiscuous;
        public bool allowPromiscuousSpecified;
        public bool macChanges;
        public bool macChangesSpecified;
        public bool forgedTransmits;
        public bool forgedTransmitsSpecified;
    }

    public class HostNetworkPolicy : DynamicData
    {
        public HostNetworkSecurityPolicy security;
    }

    public class HostPortGroupSpec : DynamicData
    {
        public string name;
        public int vlanId;
    }

    public class HostPortGroup : DynamicData
    {
        public string key;
        public HostPortGroupSpec spec;
        public string vswitch;
    }

    public class HostVirtualNic : DynamicData
    {
        public string portgroup;
    }

    public class HostVirtualSwitchSpec : DynamicData
    {
        public HostNetworkPolicy policy;
    }

    public class HostVirtualSwitch : DynamicData
    {
        public string key;
        public string name;
        public string[] portgroup;
        public HostVirtualSwitchSpec spec;
    }

    public class HostFirewallDefaultPolicy : DynamicData
    {
        public bool incomingBlocked;
        public bool incomingBlockedSpecified;
        public bool outgoingBlocked;
        public bool outgoingBlockedSpecified;
    }

    public class HostFirewallInfo : DynamicData
    {
        public HostFirewallDefaultPolicy defaultPolicy;
    }

    // Virtual machine

    public enum VirtualMachinePowerState
    {
        poweredOff,
        poweredOn,
        suspended,
    }

    public class SharesInfo : DynamicData
    {
        public int shares;
    }

    public class ResourceAllocationInfo : DynamicData
    {
        public SharesInfo shares;
    }

    public class OptionValue : DynamicData
    {
        public string key;
        public object value;
    }

    public class VirtualDeviceBackingInfo : DynamicData { }

    public class VirtualDeviceFileBackingInfo : VirtualDeviceBackingInfo
    {
        public string fileName;
    }

    public class VirtualSerialPortFileBackingInfo : VirtualDeviceFileBackingInfo { }

    public class VirtualDiskFlatVer2BackingInfo : VirtualDeviceFileBackingInfo
    {
        public string diskMode;
    }

    public class VirtualDevice : DynamicData
    {
        public Description deviceInfo;
        public VirtualDeviceBackingInfo backing;
    }

    public class VirtualDisk : VirtualDevice
    {
        public long capacityInKB;
    }

    public class VirtualSerialPort : VirtualDevice { }

    public class VirtualParallelPort : VirtualDevice { }

    public class VirtualFloppy : VirtualDevice { }

    public class VirtualHardware : DynamicData
    {
        public int numCPU;
        public int memoryMB;
        public VirtualDevice[] device;
    }

    public class VirtualMachineConfigInfo : DynamicData
    {
        public string name;
        public bool template;
        public string guestId;
        public string guestFullName;
        public string alternateGuestName;
        public VirtualHardware hardware;
        public ResourceAllocationInfo cpuAllocation;
        public ResourceAllocationInfo memoryAllocation;
        public OptionValue[] extraConfig;
    }

    public class VirtualMachineRuntimeInfo : DynamicData
    {
        public ManagedObjectReference host;
        public VirtualMachinePowerState powerState;
    }

    public class VirtualMachineQuickStats : DynamicData { }

    public class VirtualMachineSummary : DynamicData
    {
        public VirtualMachineQuickStats quickStats;
    }

    public class GuestDiskInfo : DynamicData
    {
        public string diskPath;
        public long capacity;
        public bool capacitySpecified;
        public long freeSpace;
        public bool freeSpaceSpecified;
    }

    public class GuestInfo : DynamicData
    {
        public GuestDiskInfo[] disk;
    }

    public class VirtualMachineSnapshotTree : DynamicData { }

    public class VirtualMachineSnapshotInfo : DynamicData
    {
        public VirtualMachineSnapshotTree[] rootSnapshotList;
    }

    // Performance

    public enum PerfStatsType
    {
        /// <summary>
        /// The vSphere PerfStatsType also has a delta value, which this stub lacks.
        /// </summary>
        absolute,
        rate,
    }

    public enum PerfSummaryType
    {
        /// <summary>
        /// average is the only value here, whereas the vSphere PerfSummaryType also has maximum,
        /// minimum, latest, summation and none.
        /// </summary>
        average,
    }

    public class PerfCounterInfo : DynamicData
    {
        public int key;
        public ElementDescription nameInfo;
        public ElementDescription groupInfo;
        public PerfSummaryType rollupType;
        public PerfStatsType statsType;
    }

    public class PerfInterval : DynamicData
    {
        public string name;
        public int length;
        public int samplingPeriod;
    }

    public class PerfMetricId : DynamicData
    {
        public int counterId;
        public string instance;
    }

    public class PerfQuerySpec : DynamicData
    {
        public ManagedObjectReference entity;
        public int maxSample;
        public bool maxSampleSpecified;
        public PerfMetricId[] metricId;
        public int intervalId;
        public bool intervalIdSpecified;
    }

    public class PerfEntityMetricBase : DynamicData { }

    public class PerfMetricSeries : DynamicData
    {
        public PerfMetricId id;
    }

    public class PerfMetricIntSeries : PerfMetricSeries
    {
        public long[] value;
    }

    /// <summary>
    /// This stub has only value, while the vSphere PerfEntityMetric also carries the entity and its
    /// sampleInfo.
    /// </summary>
    public class PerfEntityMetric : PerfEntityMetricBase
    {
        public PerfMetricSeries[] value;
    }
}
