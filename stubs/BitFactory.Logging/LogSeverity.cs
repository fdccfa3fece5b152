// Stand-in for the BitFactory.Logging library, which no package registry serves: only the
// severity levels that VIDigger logs with.
namespace BitFactory.Logging
{
    public enum LogSeverity
    {
        Info,
        Error,
    }
}
