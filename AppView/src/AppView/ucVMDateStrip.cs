using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppView
{
    /// <summary>
    /// The day labels above the state strips: one column per day, from days ago through today,
    /// aligned with the strips' state squares.
    /// </summary>
    public class ucVMDateStrip : UserControl
    {
        private int days;
        private DateTime today;

        public ucVMDateStrip(int days)
        {
            this.days = days;
            Width = (days + 1) * Consts.DateWidth;
            Height = Consts.DateHeight;
            CheckDates();
        }

        /// <summary>
        /// Relabels the columns when the date has changed.
        /// </summary>
        public void CheckDates()
        {
            if (today != DateTime.Today)
            {
                today = DateTime.Today;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            StringFormat centered = new StringFormat();
            centered.Alignment = StringAlignment.Center;
            for (int i = 0; i <= days; i++)
            {
                DateTime d = today.AddDays(i - days);
                RectangleF column = new RectangleF(i * Consts.DateWidth, 0, Consts.DateWidth, Height);
                // The month is named over its first day and over the first column.
                string label = (i == 0 || d.Day == 1 ? d.ToString("MMM") : "") + "\n" + d.ToString("ddd").Substring(0, 2) + "\n" + d.Day;
                e.Graphics.DrawString(label, Font, Brushes.Black, column, centered);
            }
        }
    }
}
