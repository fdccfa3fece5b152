/*
 * Holds one virtual machine's identity, power state and list of per-date data. The id and name are
 * fixed at construction, while the power state and the date list can be replaced later.
 */
using System;
using System.Collections.Generic;

namespace AppView
{
    public sealed class VmData
    {
        private String id;
        private String name;

        public Boolean PoweredOn { get; set; }

        public String Id
        {
            get { return id; }
        }
        public String Name
        {
            get { return name; }
        }

        private List<VmDateData> dateStates;
        public List<VmDateData> DateStates
        {
            set
            {
                dateStates = value;
            }
            get
            {
                return dateStates;
            }
        }

        public VmData(String id, String name, Boolean poweredOn, List<VmDateData> states)
        {
            this.id = id;
            this.name = name;
            dateStates = states;
            PoweredOn = poweredOn;
        }

        /// <summary>
        /// Returning the name lets list and combo box controls display the VM by its name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
