using System;

namespace AppView
{
    /// <summary>
    /// This object represents a single data point for a VM.
    /// It contains:
    /// VmDate
    /// VmState
    /// VmData data
    /// </summary>
    public sealed class VmDateData
    {
        #region Accessor/Mutator Methods


        /// <summary>
        /// PerformanceData for this VM
        /// </summary>
        private VmPerfData perfData;
        public VmPerfData PerfData
        {
            set { perfData = value; }
            get { return perfData; }
        }//perfData

        private event EventHandler dataChanged;
        /// <summary>
        /// Handlers are wrapped in a new EventHandler on add and remove; removal still matches
        /// because delegates compare by target and method.
        /// </summary>
        public event EventHandler DataChanged
        {
            add
            {
                dataChanged += new System.EventHandler(value);
            }
            remove
            {
                dataChanged -= new System.EventHandler(value);
            }
        }//public event EventHandler DataChanged
        #endregion Accessor/Mutator Methods



        /// <summary>
        /// Let the given checker fill in this data, then raise DataChanged
        /// </summary>
        /// <param name="checker"></param>
        public void CheckState(IStateChecker checker)
        {
            // The checker fills in this data first, so subscribers raised below see the updated
            // values.
            checker.CheckState(this);
            // Raised on every check, whether or not the checker changed anything; with no
            // subscribers nothing is raised.
            if (dataChanged != null)
            {
                dataChanged(this, new EventArgs());
            }
        }//public void CheckState(IStateChecker checker)


        private VmAppViewState state;
        public VmAppViewState State
        {
            set { state = value; }
            get { return state; }
        }

        private VmData vm;
        public VmData Vm
        {
            set { vm = value; }
            get { return vm; }
        }


        private DateTime date;
        public DateTime Date
        {
            set { date = value; }
            get { return date; }
        }


        /// <summary>
        /// VmDateData constructor
        /// </summary>
        /// <param name="state">AppViewState from which the data is retrieved</param>
        /// <param name="vm">VmData about the vm for which this data is recorded</param>
        /// <param name="date">The date when this data was recorded</param>
        public VmDateData(VmAppViewState state, VmData vm, DateTime date)
        {
            this.state = state;
            this.vm = vm;
            this.date = date;
            // Performance data starts null and is only present once a checker or caller sets
            // PerfData.
            this.perfData = null;
        }//VmDateData constructor


    }//class VmDateData
}//ns AppView
