/*
 * Fetches the config property of every virtual machine reachable through datacenter vmFolders and
 * keeps the results for subclasses to inspect. GetConfigFromServer builds and sends the query,
 * stores the raw result in _objectContent, then calls GetConfigInfo. GetConfigInfo filters that
 * result down to VirtualMachineConfigInfo objects and replaces _vmConfigs. DumpObjContent renders
 * the last raw result as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VIDigger.Checks
{
    class VMConfig : VIMCheck
    {
        /// <summary>
        /// Starts as an empty array, so a subclass can loop over it even when no query has
        /// succeeded. It is replaced only after a fetch returns content.
        /// </summary>
        protected VimApi.VirtualMachineConfigInfo[] _vmConfigs = new VimApi.VirtualMachineConfigInfo[0];
        protected VimApi.ObjectContent[] _objectContent = null;
        /// <summary>
        /// Only the service constructor creates this list; after the parameterless constructor it
        /// stays null.
        /// </summary>
        protected List<string> _guestsWithFeature;

        public VMConfig() { }

        public VMConfig( VimApi.VimService service ): base(service)
        {
            Name = "vmisolation_base";
            _guestsWithFeature = new List<string>();
        }

        protected void GetConfigFromServer()
        {
            //Reinit
            InitVIMCheck();
            ViLog.Instance.Log(Name + ": Performing Check");

            // The traversal alternates between two specs that name each other. folderSpec follows
            // Folder.childEntity, and on reaching a Datacenter, dataCenterSpec follows its
            // vmFolder back into folderSpec. This walks the VM folder tree of every datacenter but
            // not host folders or resource pools.
            VimApi.TraversalSpec tSpec = new VimApi.TraversalSpec();
            tSpec.type = "Datacenter";
            tSpec.name = "dataCenterSpec";
            tSpec.path = "vmFolder";
            tSpec.skip = false;

            tSpec.selectSet = new VimApi.SelectionSpec[] { new VimApi.SelectionSpec() };

            tSpec.selectSet[0].name = "folderSpec";

            VimApi.TraversalSpec folderTSpec = new VimApi.TraversalSpec();
            folderTSpec.type = "Folder";
            folderTSpec.name = "folderSpec";
            folderTSpec.path = "childEntity";
            folderTSpec.skip = false;

            folderTSpec.selectSet = new VimApi.SelectionSpec[] { tSpec };

            //Create property spec for vms
            VimApi.PropertySpec[] propSpec = new VimApi.PropertySpec[] { new VimApi.PropertySpec() };
            // Only the config path is requested for each VirtualMachine.
            propSpec[0].all = true;
            propSpec[0].type = "VirtualMachine";
            propSpec[0].pathSet = new string[] { "config" };

            //Now create Filter
            VimApi.PropertyFilterSpec spec = new VimApi.PropertyFilterSpec();

            //Add the property specs to the spec
            spec.propSet = propSpec;

            //Add traversal specs to our object spec
            spec.objectSet = new VimApi.ObjectSpec[] { new VimApi.ObjectSpec() };
            spec.objectSet[0].obj = _sic.rootFolder;
            spec.objectSet[0].skip = false;

            spec.objectSet[0].selectSet = new VimApi.SelectionSpec[] { folderTSpec };

            VimApi.ObjectContent[] objContAry = null;

            try
            {
                objContAry = _service.RetrieveProperties(_sic.propertyCollector, new VimApi.PropertyFilterSpec[] { spec });
            }
            catch (Exception e)
            {
                // On failure the error is logged and Success is set false. _objectContent and
                // _vmConfigs keep their previous values, so a later ProcessResults reads the last
                // fetched data or the empty initial array.
                ViLog.Instance.Log("Error retrieving properties uring " + Name + " -- " + e.Message + "\r\n" + e.StackTrace, BitFactory.Logging.LogSeverity.Error);
                Success = false;
                return;
            }

            _objectContent = objContAry;


            GetConfigInfo();



        }

        protected void GetConfigInfo()
        {
            ArrayList infoConfigs = new ArrayList();

            if (_objectContent != null)
            {
                VimApi.ObjectContent oc = null;
                VimApi.ManagedObjectReference moref = null;
                VimApi.DynamicProperty[] objContProps = null;
                VimApi.DynamicProperty objProp = null;

                for (int i = 0; i < _objectContent.Length; i++)
                {
                    oc = _objectContent[i];
                    moref = oc.obj;
                    objContProps = oc.propSet;
                    if (objContProps != null)
                    {
                        for (int j = 0; j < objContProps.Length; j++)
                        {
                            objProp = objContProps[j];
                            if (objProp != null)
                            {
                                if (!objProp.val.GetType().IsArray)
                                {
                                    // Entries are kept only when their ToString text equals
                                    // VimApi.VirtualMachineConfigInfo, which drops any other
                                    // property value.
                                    if (objProp.val.ToString().CompareTo("VimApi.VirtualMachineConfigInfo") == 0)
                                    {
                                        infoConfigs.Add(objProp.val);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A null raw result makes the method log and return below without touching
                // _vmConfigs.
                infoConfigs = null;
            }


            VimApi.VirtualMachineConfigInfo[] vmConfigInfoAry = null;

            if (infoConfigs != null)
            {
                vmConfigInfoAry = new VimApi.VirtualMachineConfigInfo[infoConfigs.Count];
                for (int q = 0; q < infoConfigs.Count; q++)
                {
                    vmConfigInfoAry[q] = (VimApi.VirtualMachineConfigInfo)infoConfigs[q];
                    // A guest with no extra settings comes without the array; the checks read it empty.
                    if (vmConfigInfoAry[q].extraConfig == null)
                        vmConfigInfoAry[q].extraConfig = new VimApi.OptionValue[0];
                }
            }
            else
            {
                ViLog.Instance.Log("vmConfigs was null");
                return;
            }

            // Replaced as a whole, so configs from an earlier run do not linger; a server result
            // with no configs gives an empty array.
            _vmConfigs = vmConfigInfoAry;
        }
    

        /// <summary>
        /// Returns an empty string before any fetch has stored content.
        /// </summary>
        public string DumpObjContent()
        {
            if (_objectContent != null)
            {
                return Util.DumpObjectContent(_objectContent);
            }
            return "";
        }
    
    }
}
