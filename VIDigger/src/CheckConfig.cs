using System.Collections.Generic;

namespace VIDigger
{
    /// <summary>
    /// Which checks run: those named, or all of them when none is named.
    /// </summary>
    public class CheckConfig
    {
        private List<string> _checkNames;

        public CheckConfig(IEnumerable<string> checkNames)
        {
            _checkNames = new List<string>(checkNames);
        }

        public bool CheckEnabled(string checkName)
        {
            return _checkNames.Count == 0 || _checkNames.Contains(checkName);
        }
    }
}
