using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace AppView
{
    public delegate void VmSelectEventHandler(VmData vm, int row);

    /// <summary>
    /// One combo a tracked row, beside the row's state strip, to choose the VM the row tracks.
    /// A change raises VmSelecting first; when that is cancelled the combo goes back.
    /// </summary>
    public class ucVMCombos : UserControl
    {
        private int vmCount = Consts.VmCount;
        private List<VmData> vms;
        private List<ComboBox> combos = new List<ComboBox>();
        private List<VmData> selectedVMs = new List<VmData>();
        // Set while the combos are refilled, so that raises no events.
        private bool filling;

        public event CancelEventHandler VmSelecting;
        public event VmSelectEventHandler VmSelect;

        public int VmCount
        {
            get { return vmCount; }
            set { vmCount = value; }
        }

        public List<VmData> VMs
        {
            get { return vms; }
            set
            {
                vms = value;
                MakeCombos();
            }
        }

        /// <summary>
        /// Setting it selects each row's VM; rows whose VM changes raise the events.
        /// </summary>
        public List<VmData> SelectedVMs
        {
            get { return selectedVMs; }
            set
            {
                // Each assignment raises SelectedIndexChanged, so each changed row goes through
                // VmSelecting and VmSelect in turn. Extra entries on either side are ignored.
                for (int i = 0; i < combos.Count && i < value.Count; i++)
                {
                    combos[i].SelectedItem = value[i];
                }
            }
        }

        private void MakeCombos()
        {
            // Refilling sets SelectedItem on each combo; with filling set, that raises neither
            // VmSelecting nor VmSelect.
            filling = true;
            try
            {
                // There is one combo per VM, up to vmCount; for example, VmCount 5 with 3 VMs
                // gives 3 combos, and a null list gives none.
                int rows = Math.Min(vmCount, vms != null ? vms.Count : 0);
                while (combos.Count > rows)
                {
                    Controls.Remove(combos[combos.Count - 1]);
                    combos.RemoveAt(combos.Count - 1);
                }
                while (combos.Count < rows)
                {
                    ComboBox combo = new ComboBox();
                    combo.DropDownStyle = ComboBoxStyle.DropDownList;
                    combo.FormattingEnabled = true;
                    // The handler reads the row index back from Tag. Combos are only added or
                    // removed at the end, so each index stays valid.
                    combo.Tag = combos.Count;
                    combo.Top = Consts.StateShift + combos.Count * Consts.StateHeight;
                    combo.Height = Consts.ComboHeight;
                    combo.Width = Width;
                    combo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    combo.Format += combo_Format;
                    combo.SelectedIndexChanged += combo_SelectedIndexChanged;
                    combos.Add(combo);
                    Controls.Add(combo);
                }
                // Selections for rows that no longer exist are dropped.
                if (selectedVMs.Count > rows)
                    selectedVMs.RemoveRange(rows, selectedVMs.Count - rows);
                for (int i = 0; i < rows; i++)
                {
                    combos[i].Items.Clear();
                    combos[i].Items.AddRange(vms.ToArray());
                    // The row keeps its VM when the new list still holds it.
                    VmData kept = i < selectedVMs.Count && selectedVMs[i] != null ? vms.Find(vm => vm.Id == selectedVMs[i].Id) : null;
                    combos[i].SelectedItem = kept;
                    // Only rows already in selectedVMs are updated here; a new row gets an entry
                    // only when the user first picks a VM for it.
                    if (i < selectedVMs.Count)
                        selectedVMs[i] = kept;
                }
            }
            finally
            {
                filling = false;
            }
        }

        void combo_Format(object sender, ListControlConvertEventArgs e)
        {
            VmData vm = (VmData)e.ListItem;
            // Items only ever holds VmData, so this cast holds.
            e.Value = vm.Name + (vm.PoweredOn ? "" : Consts.poweredOff);
        }

        void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (filling) return;
            ComboBox combo = (ComboBox)sender;
            int row = (int)combo.Tag;
            VmData previous = row < selectedVMs.Count ? selectedVMs[row] : null;
            VmData vm = (VmData)combo.SelectedItem;
            // The comparison is by reference; picking the same object again raises nothing.
            if (vm == previous) return;

            CancelEventArgs cancel = new CancelEventArgs();
            if (VmSelecting != null)
                VmSelecting(this, cancel);
            if (cancel.Cancel)
            {
                // Guarded so that restoring the previous item does not run this handler again and
                // raise VmSelecting a second time.
                filling = true;
                combo.SelectedItem = previous;
                filling = false;
                return;
            }

            // Pads with nulls so that a row beyond the current end of the list can be stored.
            while (selectedVMs.Count <= row)
                selectedVMs.Add(null);
            selectedVMs[row] = vm;
            if (VmSelect != null)
                VmSelect(vm, row);
        }
    }
}
