/*
 * Fills a status control for memory. It sets the verdict text, colour and fix button, then shows
 * the share of the allocation used.
 */
using System;

namespace AppView
{
    public class MemResTotal : ITotalFormer
    {
        public void CheckResTotal(IRes res, ucResStatus ctl)
        {
            IResTotal memory = (IResTotal)res;
            ctl.SetFixBtn(memory.ResState);
            ctl.SetVmText(String.Format(Utils.GetStateTemplate(memory.ResState), "Memory", "is"));
            ctl.SetVmTextColor(Utils.GetLabelColor(memory.ResState));
            // The percent is truncated, so a Value of 3 with a Total of 8 gives 37. A Total of 0
            // shows 0. The allocation is formatted through Utils.GetMemString.
            ctl.SetResText(String.Format("- Utilizing {0}% of the {1} Allocation", (memory.Total == 0) ? 0 : (long)(100.0 * memory.Value / memory.Total), Utils.GetMemString(memory.Total)));
        }
    }
}
