/*
 * Shows one status row: a bold state line above a usage line, with a Fix button kept at the right
 * edge. Callers set the texts and colour directly, and SetFixBtn picks the help link for the state
 * and hides the button when there is none.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppView
{
    /// <summary>
    /// One resource line of the totals: the state text in its colour, the usage text, and a Fix
    /// button that opens the vendor's help for an alarm.
    /// </summary>
    public class ucResStatus : UserControl
    {
        private Label vmText = new Label();
        private Label resText = new Label();
        private Button fixBtn = new Button();
        /// <summary>
        /// Null when the current state has no help link. SetFixBtn writes it and the click handler
        /// reads it.
        /// </summary>
        private string fixUrl;

        public ucResStatus()
        {
            Height = Consts.StatusHeight;
            vmText.AutoSize = true;
            vmText.Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
            vmText.Location = new Point(10, 4);
            resText.AutoSize = true;
            resText.Location = new Point(10, 22);
            fixBtn.Text = "Fix";
            fixBtn.Size = new Size(60, 23);
            fixBtn.Top = 8;
            fixBtn.Click += fixBtn_Click;
            Controls.Add(vmText);
            Controls.Add(resText);
            Controls.Add(fixBtn);
        }

        /// <summary>
        /// The Fix button shows only for an alarm.
        /// </summary>
        public void SetFixBtn(VmAppViewState state)
        {
            // PerfAlarm gives the performance link, WasteAlarm the capacity link, and any other
            // state gives null.
            fixUrl = state == VmAppViewState.PerfAlarm ? Consts.PERFORMANCE_PROBLEMS_URL :
                state == VmAppViewState.WasteAlarm ? Consts.AVAILABLE_CAPACITY_URL : null;
            fixBtn.Visible = fixUrl != null;
        }

        public void SetVmText(string text)
        {
            vmText.Text = text;
        }

        public void SetVmTextColor(Color color)
        {
            vmText.ForeColor = color;
        }

        public void SetResText(string text)
        {
            resText.Text = text;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Keeps the button 10 pixels from the right edge, so a control 300 wide puts it at
            // Left 230.
            fixBtn.Left = Width - fixBtn.Width - 10;
        }

        private void fixBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from opening the link is discarded, so a click never throws out to
                // the form.
                System.Diagnostics.Process.Start(fixUrl);
            }
            catch (Exception)
            {
            }
        }
    }
}
