using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppView
{
    /// <summary>
    /// One day of one VM: a square coloured by the day's state. Clicking it selects it and raises
    /// VmClick.
    /// </summary>
    public class ucVMState : UserControl
    {
        private VmDateData dateData;
        private bool selected;

        public event EventHandler VmClick;

        public ucVMState(VmDateData vmDateData)
        {
            Width = Consts.StateWidth;
            Height = Consts.StateHeight;
            // Assigning through the property subscribes to DataChanged; setting the field directly
            // would not.
            this.vmDateData = vmDateData;
        }

        /// <summary>
        /// The day shown; the square repaints whenever a checker updates it.
        /// </summary>
        public VmDateData vmDateData
        {
            get { return dateData; }
            set
            {
                // The square unsubscribes from the old day first, so later changes to that day
                // neither repaint this square nor keep it referenced.
                if (dateData != null)
                    dateData.DataChanged -= dateData_DataChanged;
                dateData = value;
                if (dateData != null)
                    dateData.DataChanged += dateData_DataChanged;
                Invalidate();
            }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Selects the day without raising VmClick.
        /// </summary>
        public void SelectVmState()
        {
            Selected = true;
        }

        void dateData_DataChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Selected is set before VmClick, so handlers already see this square as selected.
            // Other squares are not deselected here.
            Selected = true;
            if (VmClick != null)
                VmClick(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A missing day or an Unknown state is drawn light gray instead of in a label colour.
            using (Brush brush = new SolidBrush(dateData == null || dateData.State == VmAppViewState.Unknown ? Color.LightGray : Utils.GetLabelColor(dateData.State)))
            {
                // The fill is inset by 2 pixels, which leaves room for the 2-pixel selection
                // border drawn from 1.
                e.Graphics.FillRectangle(brush, 2, 2, Width - 4, Height - 4);
            }
            if (selected)
            {
                using (Pen pen = new Pen(Color.Black, 2))
                {
                    e.Graphics.DrawRectangle(pen, 1, 1, Width - 2, Height - 2);
                }
            }
        }
    }
}
