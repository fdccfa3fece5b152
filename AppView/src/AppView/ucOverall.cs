using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AppView
{
    /// <summary>
    /// Counts the VMs outside the tracked rows whose latest day is in an alarm.
    /// </summary>
    public class ucOverall : UserControl
    {
        private List<VmData> vms;
        // The VM shown in each tracked row, as the rows were last selected.
        private VmData[] rows = new VmData[Consts.VmCount];
        private Label perfText = new Label();
        private Label wasteText = new Label();

        public ucOverall()
        {
            perfText.AutoSize = true;
            perfText.ForeColor = Consts.perfAlarmColor;
            perfText.Location = new Point(0, 10);
            wasteText.AutoSize = true;
            wasteText.ForeColor = Consts.wasteAlarmColor;
            wasteText.Location = new Point(0, 40);
            Controls.Add(perfText);
            Controls.Add(wasteText);
        }

        public List<VmData> VMs
        {
            get { return vms; }
            set { vms = value; }
        }

        public void UpdateOverallTexts(VmData vm, int row)
        {
            // A row outside the range is ignored, but the counts are still recomputed.
            if (row >= 0 && row < rows.Length)
                rows[row] = vm;
            UpdateOverallTexts();
        }

        public void UpdateOverallTexts()
        {
            int perf = 0, waste = 0;
            if (vms != null)
            {
                foreach (VmData vm in vms)
                {
                    // Rows are matched by Id, not by reference, so a tracked VM is still skipped
                    // after VMs is set to a list of new objects. A VM with no days is skipped as
                    // well, since DateStates[0] would throw.
                    if (Array.Exists(rows, r => r != null && r.Id == vm.Id) || vm.DateStates.Count == 0)
                        continue;
                    // The latest day is the one with the greatest Date, wherever it sits in the
                    // list; on equal dates the earlier entry wins, because the comparison is
                    // strict.
                    VmDateData latest = vm.DateStates[0];
                    foreach (VmDateData d in vm.DateStates)
                        if (d.Date > latest.Date)
                            latest = d;
                    if (latest.State == VmAppViewState.PerfAlarm)
                        perf++;
                    else if (latest.State == VmAppViewState.WasteAlarm)
                        waste++;
                }
            }
            perfText.Text = String.Format(Consts.perfOtherTemplate, perf);
            wasteText.Text = String.Format(Consts.wastedOtherTemplate, waste);
        }
    }
}
