/*
 * Declares two state scales: a per-VM resource verdict and a three-level severity.
 */
namespace AppView
{
    public enum VmAppViewState { Unknown = 0, OK = 1, PerfAlarm = 2, WasteAlarm = 3 }

    public enum states { NORMAL = 0, WARNING = 1, ALARM = 2 }
}
