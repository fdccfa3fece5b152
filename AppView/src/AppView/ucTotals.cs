using System;
using System.Windows.Forms;

namespace AppView
{
    /// <summary>
    /// The totals of the selected day: one ucResStatus a resource.
    /// </summary>
    public class ucTotals : UserControl
    {
        private static readonly ResourceType[] shown = { ResourceType.CPU, ResourceType.Memory, ResourceType.Storage, ResourceType.DiskIO };
        private ucResStatus[] rows = new ucResStatus[Consts.maxStatusControls];

        public ucTotals()
        {
            // Docked rows stack with the last one added on top, so they are added bottom up.
            for (int i = rows.Length - 1; i >= 0; i--)
            {
                rows[i] = new ucResStatus();
                rows[i].Dock = DockStyle.Top;
                rows[i].Visible = false;
                Controls.Add(rows[i]);
            }
        }

        /// <summary>
        /// sender is the clicked ucVMState; with none, or a day without data, the totals are empty.
        /// </summary>
        public void UpdateTotals(object sender, EventArgs e)
        {
            ucVMState state = sender as ucVMState;
            VmPerfData perf = state != null && state.vmDateData != null ? state.vmDateData.PerfData : null;
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].Visible = perf != null && perf.ResUsages.ContainsKey(shown[i]);
                if (rows[i].Visible)
                    new TotalFormer(shown[i], perf.ResUsages[shown[i]]).CreateTotals(rows[i]);
            }
        }
    }
}
