/*
 * Shows one virtual machine's daily states as a horizontal row of ucVMState buttons, one per day
 * from dateFrom through dateTo. Setting VM or calling SetVm rebuilds the row through MakeStrip,
 * which reuses child buttons matched by date, fills them from the machine's DateStates, and adds
 * Unknown buttons for days with no stored state. Every button's click is relayed through this
 * control's VmClick event with the row index from Tag. The constructors only store the machine and
 * range; the row is first built when Load fires.
 */
using System;
using System.Windows.Forms;
using AppViewCommon;

namespace AppView
{
    #region ucVMStateStrip UserControl
    /// <summary>
    /// User control representing the color strip showing the virtual
    /// machine states including the status buttons
    /// </summary>
    public class ucVMStateStrip : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Machine whose states are shown; MakeStrip returns at once while it is null.
        /// </summary>
        private VmData vm;
        /// <summary>
        /// Assigning rebuilds the strip with no date selected.
        /// </summary>
        public VmData VM
        {
            get { return vm; }
            set
            {
                vm = value;
                MakeStrip(null);
            }
        }
        public event EventHandler VmClick;

        /// <summary>
        /// Rebuilds for a new machine, keeping the selection: if currentState is selected, its date
        /// is passed on so the same day is reselected and reported again through VmClick.
        /// </summary>
        public void SetVm(VmData vm, ucVMState currentState)
        {
            this.vm = vm;
            VmDateData currentdateData = null;
            if (currentState != null && currentState.Selected)
            {
                currentdateData = currentState.vmDateData;
            }
            MakeStrip(currentdateData);
        }


        #region Construction  
        private System.ComponentModel.IContainer components;

        private System.DateTime dateFrom = DateTime.Now;
        private System.DateTime dateTo = DateTime.Now.AddDays(-Consts.TimeRange);


        /// <summary>
        /// Uses the exact range given; to must fall on or after from's day for MakeStrip's loop to
        /// reach it.
        /// </summary>
        public ucVMStateStrip(VmData vmData, System.DateTime from, System.DateTime to)
        {
            InitializeComponent();

            dateFrom = from;
            dateTo = to;
            vm = vmData;
        }

        /// <summary>
        /// Range ends today and starts days earlier.
        /// </summary>
        public ucVMStateStrip(VmData vmData, int days)
        {
            InitializeComponent();
            dateFrom = DateTime.Now.AddDays(-days);
            dateTo = DateTime.Now;
            vm = vmData;
        }
        #endregion

        #region Methods
        /// <summary>
        /// This function updates or creates new state buttons so that 
        /// we have one for each date specified to show
        /// </summary>
        /// <param name="dateData">date data for which we want to have a selected state</param>
        private void MakeStrip(VmDateData dateData)
        {
            if (vm == null)
            {
                return;
            }

            DateTime d = dateFrom;
            int i = 0;
            do
            {
                ucVMState matchingControl = null;
                VmDateData storedData = null;
                // d is recomputed from dateFrom plus the day index on each pass.
                d = dateFrom.AddDays(i);
                // Only the first DateStates entry for the day is used; the inner loop breaks after
                // it.
                for (int j = 0; j < vm.DateStates.Count; j++)
                {
                    if (VmInfo.dateEquals(vm.DateStates[j].Date, d))
                    {
                        storedData = vm.DateStates[j];
                        // The cast requires every child control to be a ucVMState.
                        foreach (object o in Controls)
                        {
                            ucVMState state = (ucVMState)o;
                            if (state.vmDateData != null && VmInfo.dateEquals(state.vmDateData.Date, d.Date))
                            {
                                matchingControl = state;
                                matchingControl.vmDateData = vm.DateStates[j];
                                break;
                            }
                        }
                        break;
                    }
                }

                // No stored state for this day, so an existing button keeps the data it already
                // holds.
                if (matchingControl == null)
                {
                    foreach (object o in Controls)
                    {
                        ucVMState state = (ucVMState)o;
                        if (state.vmDateData != null && VmInfo.dateEquals(state.vmDateData.Date, d.Date))
                        {
                            matchingControl = state;
                            break;
                        }
                    }
                }

                // Days with no button yet get a new one with the stored state, or else in the
                // Unknown state, with its clicks forwarded through this strip.
                if (matchingControl == null)
                {
                    matchingControl = new ucVMState(storedData != null ? storedData : new VmDateData(VmAppViewState.Unknown, vm, d.Date));
                    Controls.Add(matchingControl);
                    matchingControl.VmClick += new EventHandler(this.ctrlState_VmClick);
                }

                // reset the state if it belongs to another virtual machine
                if (matchingControl.vmDateData.Vm.Id != vm.Id)
                {
                    matchingControl.vmDateData = new VmDateData(VmAppViewState.Unknown, vm, d);
                }

                if (matchingControl.vmDateData == null)
                {
                    matchingControl.vmDateData = new VmDateData(VmAppViewState.Unknown, vm, d);
                }

                // set button layouts
                matchingControl.Top = 0;
                // Buttons sit side by side with no gap: the day at index 2 starts at Left = 2 *
                // StateWidth.
                matchingControl.Width = Consts.StateWidth;
                matchingControl.Height = Consts.StateHeight;
                // The post-increment places this button, then advances the index for the next day.
                matchingControl.Left = (i++) * Consts.StateWidth;

                // Only the calendar day is compared, so a selection keeps matching after a
                // rebuild, whatever the time of day.
                if (dateData != null)
                {
                    DateTime selectedDate = dateData.Date;
                    if (selectedDate.Date == matchingControl.vmDateData.Date.Date)
                    {
                        matchingControl.SelectVmState();
                        // The click is raised as if the user had pressed the button, so listeners
                        // learn of the reselection.
                        ctrlState_VmClick(matchingControl, EventArgs.Empty);
                    }
                }
            } while (!VmInfo.dateEquals(d, dateTo));
            // Repaints once, after all buttons are placed.
            this.Refresh();
        }

        /// <summary>
        /// Forwards a button click, if anyone listens, with the row index held in Tag, or -1 when
        /// Tag is not an int.
        /// </summary>
        private void ctrlState_VmClick(object sender, EventArgs e)
        {
            // With no subscribers the click goes nowhere.
            if (VmClick == null) return;
            if (this.Tag != null && this.Tag is int)
            {
              
                VmClick(sender, new VmClickEventArgs((int)this.Tag));
                return;
            }
            VmClick(sender, new VmClickEventArgs(-1));
        }

        /// <summary>
        /// Builds the strip the first time the control loads, as the constructors do not.
        /// </summary>
        private void ucVMStateStrip_Load(object sender, EventArgs e)
        {
            MakeStrip(null);
        }
        #endregion

        #region Component Code
        /// <summary>
        /// Releases the designer components before the base control's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets a transparent 585 by 18 strip and hooks Load so the buttons are built then.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucVMStateStrip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "ucVMStateStrip";
            this.Size = new System.Drawing.Size(585, 18);
            this.Load += new System.EventHandler(this.ucVMStateStrip_Load);
            this.ResumeLayout(false);

        }
        #endregion

    }
    #endregion
}
