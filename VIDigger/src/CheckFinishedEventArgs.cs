using System;

namespace VIDigger
{
    /// <summary>
    /// Carries only the finished check's name, not the check object, unlike CheckAddedEventArgs.
    /// </summary>
    class CheckFinishedEventArgs : EventArgs 
    {
        private string _checkName;

        /// <summary>
        /// Initialize the CheckFinishedEventArgs with the name of the check that finished
        /// </summary>
        /// <param name="checkName">Name of the check</param>
        public CheckFinishedEventArgs(string checkName)
        {
            _checkName = checkName;
        }

        /// <summary>
        /// Returns the name of the check that finished
        /// </summary>
        public string CheckName
        {
            get { return _checkName; }
        }
    }
}
