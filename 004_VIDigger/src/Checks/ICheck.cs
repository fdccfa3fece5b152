namespace VIDigger.Checks
{
    /// <summary>
    /// PerformCheck gathers the data, then ProcessResults turns it into a report package.
    /// </summary>
    interface ICheck
    {
        void PerformCheck();
        DocPackage ProcessResults();
    }
}
