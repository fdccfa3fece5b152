/*
 * Fills a status control for disk I/O. It sets the verdict text and colour and the fix button, and
 * shows the raw Value as the average latency in milliseconds.
 */
using System;

namespace AppView
{
    public class DiskIOResTotal : ITotalFormer
    {
        public void CheckResTotal(IRes res, ucResStatus ctl)
        {
            IRes diskIO = res;
            ctl.SetFixBtn(diskIO.ResState);
            ctl.SetVmText(String.Format(Utils.GetStateTemplate(diskIO.ResState), "Disk I/O", "is"));
            ctl.SetVmTextColor(Utils.GetLabelColor(diskIO.ResState));
            // No total is involved, so the reading needs no cast.
            ctl.SetResText(String.Format("- Average Latency is {0} ms", diskIO.Value));
        }
    }
}
