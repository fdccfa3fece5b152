/*
 * Fills a status control for storage. It sets the verdict text, colour and fix button, then shows
 * the share of the allocation used.
 */
using System;

namespace AppView
{
    public class StorageResTotal : ITotalFormer
    {
        public void CheckResTotal(IRes res, ucResStatus ctl)
        {
            IResTotal storage = (IResTotal)res;
            ctl.SetFixBtn(storage.ResState);
            // The verb is "are" because the subject is plural.
            ctl.SetVmText(String.Format(Utils.GetStateTemplate(storage.ResState), "Storage Resources", "are"));
            ctl.SetVmTextColor(Utils.GetLabelColor(storage.ResState));
            // The percent is truncated, and a Total of 0 shows 0 instead of dividing.
            ctl.SetResText(String.Format("- Utilizing {0}% of the {1} Allocation", (storage.Total == 0) ? 0 : (long)(100.0 * storage.Value / storage.Total), Utils.GetMemString(storage.Total)));
        }
    }
}
