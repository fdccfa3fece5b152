/*
 * Builds a grid with a date strip on top and one state strip per VM below it, for at most
 * Consts.MaxRows VMs, and tracks one selected state cell. Setting VMs, or constructing with data,
 * runs MakeTable, which reuses, adds or disposes strips so their count matches the rows shown.
 * Strip clicks pass through strip_VmClick, which moves the selection and re-raises VmClick;
 * SelectDefaultState picks a cell in the first strip when none is selected. RefreshData and a
 * double-click run the state checker under the DataSync lock, and its change events are re-raised
 * as VmStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AppView
{
    public class ucVmStateControl : UserControl
    {
        /// <summary>
        /// Full VM list; only its first Consts.MaxRows entries get a strip.
        /// </summary>
        List<VmData> vms;
        /// <summary>
        /// Strips in row order; the list index matches the row and the Tag set when the strip is
        /// created.
        /// </summary>
        List<ucVMStateStrip> strips = new List<ucVMStateStrip>(Consts.MaxRows);
        /// <summary>
        /// VMs currently shown, one per strip, indexed by row; SetVmRow and adjustSelection can
        /// replace entries without touching vms.
        /// </summary>
        List<VmData> selectedVMs;
        /// <summary>
        /// The selected state cell, or null; currentRow holds its row.
        /// </summary>
        ucVMState currentState;
        StateChecker checker;
        ucVMDateStrip dates;

        public event EventHandler VmClick;
        public event EventHandler VmStateChanged;
        public ucVMState CurrentState { get { return currentState; } }


        object dataSync;
        /// <summary>
        /// Lock object for CheckVmStates; it must be set before RefreshData or a double-click,
        /// since locking on null throws.
        /// </summary>
        public object DataSync
        {
            get
            {
                return dataSync;
            }
            set
            {
                dataSync = value;
            }
        }

        /// <summary>
        /// Setting this only stores the value; the table is not rebuilt, so only strips and a date
        /// strip created later use it.
        /// </summary>
        public int ControlDays
        {
            get
            {
                return days;
            }
            set
            {
                days = value;
            }
        }

        /// <summary>
        /// Counts every VM in vms, which can be more than the number of strips shown.
        /// </summary>
        public int ControlRows
        {
            get
            {
                return vms != null ? vms.Count : 0;
            }
        }

        /// <summary>
        /// Assigning rebuilds the table and resets SelectedVMs to the first rows of the new list.
        /// </summary>
        public List<VmData> VMs
        {
            get
            {
                return vms;
            }
            set
            {
                vms = value;
                MakeTable();
            }
        }

        public List<VmData> SelectedVMs
        {
            get
            {
                return selectedVMs;
            }
            set {
                adjustSelection(value);
            }
        }

        /// <summary>
        /// Only this constructor creates the checker and builds the table; the parameterless one
        /// leaves vms null and the checker to CheckVmStates.
        /// </summary>
        public ucVmStateControl(int days, List<VmData> vms)
        {
            InitializeComponent();

            this.days = days;
            this.vms = vms;

            checker = new StateChecker();
            checker.VmStateChanged += new EventHandler(checker_VmStateChanged);

            MakeTable();
        }

        public ucVmStateControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards checker change events with the checker's own sender.
        /// </summary>
        void checker_VmStateChanged(object sender, EventArgs e)
        {
            if (VmStateChanged != null) VmStateChanged(sender, e);
        }

        public IStateChecker Checker
        {
            get
            {
                return checker;
            }
        }

        /// <summary>
        /// Copies the selection and gives its entries, in order, to the strips in child order,
        /// stopping when the selection runs out; a null entry leaves that strip's VM as it was, and
        /// a null selection is ignored.
        /// </summary>
        private void adjustSelection(List<VmData> selection)
        {
            if (selection == null)
                return;

            selectedVMs = new List<VmData>(selection);

            List<VmData>.Enumerator d = selectedVMs.GetEnumerator();

            for (int i = 0; i < Controls.Count; i++)
            {
                if (Controls[i] is ucVMStateStrip)
                {
                    ucVMStateStrip strip = (ucVMStateStrip)Controls[i];
                    if (!d.MoveNext()) break;

                    if (d.Current != null)
                        strip.VM = d.Current;
                }
            }
        }

        /// <param name="force">true to force a VMState to appear</param>
        public void SelectDefaultState(bool force)
        {
            // Only the first strip is examined, since every path inside the if ends in break.
            foreach (Control c in Controls)
            {
                if (c is ucVMStateStrip)
                {
                    ucVMStateStrip strip = (ucVMStateStrip)c;
                    if (strip == null || strip.Controls.Count <= 0) break;

                    // The strip's last child is the default cell; if it is not a ucVMState,
                    // nothing is selected.
                    Control s = strip.Controls[strip.Controls.Count- 1];
                    if (s == null || !(s is ucVMState)) break;

                    // A current state that is no longer Selected is dropped; with force a
                    // still-selected one is deselected, so the selection moves to this cell.
                    if (currentState != null){
                        if (!currentState.Selected)
                            currentState = null;
                    }
                    if (currentState != null){
                        if (force){
                            currentState.Selected = false;
                            currentState = null;
                        }
                    }

                    if (currentState != null) break;

                    ucVMState state = (ucVMState)s;

                    currentState = state;
                    state.Selected = true;

                    // The default cell lies in the first strip, so its row is 0.
                    currentRow = 0;

                    if (VmClick != null) VmClick(state, new EventArgs());
                    break;
                }
            }
        }

        int days = Consts.TimeRange;
        /// <summary>
        /// -1 means no row is selected, so SetVmRow passes no state to any strip.
        /// </summary>
        int currentRow = -1;
        void MakeTable()
        {
            try
            {
                SuspendLayout();

                // Reset to the first rows of vms; if MaxRows were 3 and there were 5 VMs, rows
                // would be 3 and VMs 0 to 2 would be shown.
                if (selectedVMs == null)
                    selectedVMs = new List<VmData>();
                else
                    selectedVMs.Clear();

                int rows = Math.Min(Consts.MaxRows, vms != null ? vms.Count : 0);

                if (rows > 0)
                    selectedVMs.AddRange(vms.GetRange(0, rows));

                // The date strip is added before any state strip, so it is child 0 and row r's
                // strip is child r + 1, which SetVmRow relies on.
                if (dates == null)
                {
                    dates = new ucVMDateStrip(days);
                    Controls.Add(dates);
                }
                else
                    dates.CheckDates();

                dates.Height = Consts.StateShift;

                for (int i = 0; i < rows; i++)
                {
                    ucVMStateStrip a = null;
                    if (i < strips.Count)
                    {
                        a = strips[i];
                        a.VM = selectedVMs[i];
                    }
                    else
                    {
                        a = new ucVMStateStrip(selectedVMs[i], days);
                        strips.Add(a);
                        a.VmClick += new EventHandler(strip_VmClick);
                        a.Tag = i;

                        // Rows stack below the date strip; with days 30, row 2's strip has Top
                        // StateShift + 2 * StateHeight and Width 31 * StateWidth.
                        a.Top = Consts.StateShift + (i * Consts.StateHeight);
                        a.Width = (days + 1) * Consts.StateWidth;
                        a.Height = Consts.StateHeight;
                        a.Left = 0;
                        Controls.Add(a);
                    }
                }

                // Strips past the rows of a shorter list go.
                for (int i = strips.Count - 1; i >= rows; i--)
                {
                    strips[i].Dispose();
                    strips.RemoveAt(i);
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        void strip_VmClick(object sender, EventArgs e)
        {
            // A second click on the already selected cell changes nothing and raises no event.
            if (currentState != null && sender == currentState && currentState.Selected)
                return;

            if (currentState != null)
                currentState.Selected = false;

            // A sender that is not a ucVMState clears the selection, and the event is still
            // forwarded.
            if (sender is ucVMState)
            {
                currentState = (ucVMState)sender;
                // currentRow changes only when the args carry a row.
                if (e is VmClickEventArgs)
                {
                    VmClickEventArgs clicked = (VmClickEventArgs)e;
                    currentRow = clicked.Row;
                }
            }
            else
            {
                currentState = null;
                currentRow = -1;
            }

            if (VmClick != null) VmClick(sender, e);
        }

        void CheckVmStates()
        {
            if (vms == null) return;
            // Created here for instances built with the parameterless constructor.
            if (checker == null)
            {
                checker = new StateChecker();
                checker.VmStateChanged += new EventHandler(checker_VmStateChanged);
            }

            lock (dataSync)
            {
                checker.CheckVms(vms, selectedVMs);
            }
        }

        private void ucVmStateControl_DoubleClick(object sender, EventArgs e)
        {
            CheckVmStates();
        }

        private void RefreshVmData()
        {
        }

        public void RefreshData()
        {
            // RefreshVmData is empty, so this only runs the state check.
            RefreshVmData();
            CheckVmStates();
        }

        public void UpdateDateStrip()
        {
            // Throws if called before the table is built, since dates is created in MakeTable.
            dates.CheckDates();
        }

        /// <summary>
        /// Re-attach a new set of data to one of the states.
        /// This is pretty ugly - it only changes the state data not earlier table VM data
        /// </summary>
        /// <param name="vm">new state data</param>
        /// <param name="row">row  to be changed. Note table data is not changed!</param>
        /// <param name="updateDefault">not used</param>

        public void SetVmRow(VmData vm, int row, bool updateDefault)
        {
            // ControlRows counts all VMs, so the inner check against selectedVMs also skips rows
            // past the shown strips.
            if (row < 0 || row >= ControlRows) return;
            
            try
            {
                SuspendLayout();
                if (row >= 0 && row < selectedVMs.Count)
                {
                    selectedVMs[row] = vm;
                    ucVMStateStrip strip = (ucVMStateStrip)Controls[row + 1];
                    if (strip != null)
                    {
                        // Only the row holding the selection passes currentState to SetVm; every
                        // other row passes null.
                        strip.SetVm(vm, row == currentRow ? currentState : null);
                    }
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only when disposing is true; base.Dispose runs in
            // every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucVmStateControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "ucVmStateControl";
            this.Size = new System.Drawing.Size(534, 150);
            this.DoubleClick += new System.EventHandler(this.ucVmStateControl_DoubleClick);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
