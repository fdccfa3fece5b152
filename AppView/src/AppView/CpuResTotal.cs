/*
 * Fills a status control for CPU usage. It sets the fix button, the verdict text and its colour
 * from the reading's state, and writes a usage percentage over the vCPU count.
 */
using System;

namespace AppView
{
    public class CpuResTotal : ITotalFormer
    {
        public void CheckResTotal(IRes res, ucResStatus ctl)
        {
            IResCount cpu = (IResCount)res;
            ctl.SetFixBtn(cpu.ResState);
            ctl.SetVmText(String.Format(Utils.GetStateTemplate(cpu.ResState), "CPU", "is"));
            ctl.SetVmTextColor(Utils.GetLabelColor(cpu.ResState));
            // The reading must implement both IResCount and IResTotal, or the casts throw. The
            // percent is truncated, so a Value of 750 with a Total of 1000 gives 75. A Total of 0
            // shows 0 instead of dividing.
            ctl.SetResText(String.Format("- Utilizing {0}% of the {1} vCPUs Allocated", (((IResTotal)cpu).Total == 0) ? 0 : (long)(100.0 * cpu.Value / ((IResTotal)cpu).Total), cpu.ItemCount));
        }
    }
}
