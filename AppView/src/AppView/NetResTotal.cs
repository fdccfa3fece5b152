/*
 * Fills a status control for network usage. It sets the verdict text, colour and fix button, then
 * shows the share of the allocation used.
 */
using System;

namespace AppView
{
    public class NetResTotal : ITotalFormer
    {
        public void CheckResTotal(IRes res, ucResStatus ctl)
        {
            IResTotal network = (IResTotal)res;
            ctl.SetFixBtn(network.ResState);
            ctl.SetVmText(String.Format(Utils.GetStateTemplate(network.ResState), "Network", "is"));
            ctl.SetVmTextColor(Utils.GetLabelColor(network.ResState));
            // The percent is truncated, and a Total of 0 shows 0. The total is formatted with the
            // same GetMemString helper used for memory.
            ctl.SetResText(String.Format("- Utilizing {0}% of the {1} Allocation", (network.Total == 0) ? 0 : (long)(100.0 * network.Value / network.Total), Utils.GetMemString(network.Total)));
        }
    }
}
