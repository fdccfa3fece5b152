using System;
using VIDigger.Checks;

namespace VIDigger
{
    /// <summary>
    /// Carries the check object just added to a check manager, as raised from AddCheck through
    /// OnCheckAdded.
    /// </summary>
    class CheckAddedEventArgs : EventArgs 
    {
        private Check _check;

        /// <summary>
        /// Initialize the CheckAddedEventArgs with the check that was added
        /// </summary>
        /// <param name="check">The check that was added</param>
        public CheckAddedEventArgs(Check check)
        {
            _check = check;
        }

        /// <summary>
        /// Returns the check that was added
        /// </summary>
        public Check Check
        {            
            get { return _check ; }
        }
    }
}
