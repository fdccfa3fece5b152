/*
 * Gives checks that talk to a VMware VIM web service a shared toolkit. InitVIMCheck fetches the
 * ServiceContent, and the Build methods assemble a PropertyFilterSpec that starts at the root
 * folder and walks datacenters, folders, compute resources and resource pools. GetOcaryForProp
 * sends that filter to the property collector, and the two OCary helpers pick managed object
 * references or data objects out of the returned ObjectContent array. The service must be set and
 * InitVIMCheck called before any Build or Get method, since they read _sic for the root folder and
 * the property collector.
 */
using System;
using System.Collections.Generic;
using BitFactory.Logging;

namespace VIDigger.Checks
{
    public class VIMCheck : Check
    {
        /// <summary>
        /// Supplied by the constructor or the Service setter; every server call in this class goes
        /// through it.
        /// </summary>
        protected VimApi.VimService _service = null;
        /// <summary>
        /// Null until InitVIMCheck runs. It holds the root folder and property collector references
        /// that the filter builders and GetOcaryForProp use.
        /// </summary>
        protected VimApi.ServiceContent _sic = null;
        /// <summary>
        /// Reused by each InitVIMCheck call, which points it at the ServiceInstance object.
        /// </summary>
        protected VimApi.ManagedObjectReference _svcRef = new VimApi.ManagedObjectReference();

        public VIMCheck() {}

        public VIMCheck(VimApi.VimService service)
        {
            _service = service;
        }

        //get/set
        public VimApi.VimService Service
        {
            get
            {
                return _service;
            }
            set
            {
                _service = value;
            }
        }

        ///////////////////
        //Client/server retrieval methods for ocarys and moses
        //////////////////

        protected List<VimApi.ManagedObjectReference> GitMOSFromOCary(VimApi.ObjectContent[] ocary, string objType)
        {
            // Walks every property of every ObjectContent and collects managed object references.
            // For an array value, an element is kept when its runtime type name contains
            // ManagedObjectReference and its type equals objType. A single value is added when its
            // ToString text equals VimApi.ManagedObjectReference. For example, with objType
            // VirtualMachine, a childEntity array holding two VirtualMachine references and one
            // Folder reference yields the two VirtualMachine entries.
            VimApi.ObjectContent oc = null;
            VimApi.ManagedObjectReference moref = null;
            VimApi.DynamicProperty[] objContProps = null;
            VimApi.DynamicProperty objProp = null;

            //retVal
            List<VimApi.ManagedObjectReference> mosReturn = new List<VimApi.ManagedObjectReference>();

            for (int i = 0; i < ocary.Length; i++)
            {
                oc = ocary[i];
                moref = oc.obj;
                objContProps = oc.propSet;

                if (objContProps != null)
                {
                    for (int j = 0; j < objContProps.Length; j++)
                    {
                        objProp = objContProps[j];
                        
                        if (objProp != null)
                        {
                            // Multi-valued properties arrive as arrays, so each element is
                            // inspected on its own.
                            if (objProp.val.GetType().IsArray)
                            {
                                Array objPropArray = (Array)objProp.val;
                                for (int k = 0; k < objPropArray.Length; k++)
                                {
                                    object refDataObj = objPropArray.GetValue(k);
                                    if (refDataObj.GetType().Name.IndexOf("ManagedObjectReference") >= 0 )
                                    {
                                        VimApi.ManagedObjectReference mo = (VimApi.ManagedObjectReference)refDataObj;

                                        if (mo.type.CompareTo(objType) == 0)
                                        {
                                            mosReturn.Add(mo);
                                        }
                                    }
                                    
                                }
                            }
                            else
                            {
                                if (objProp.val.ToString().CompareTo("VimApi.ManagedObjectReference") == 0)
                                {
                                    mosReturn.Add((VimApi.ManagedObjectReference)objProp.val);
                                }
                            }
                        }
                    }
                }
            }

            return mosReturn;
        }

        protected List<VimApi.DynamicData> GetPropsFromOCary(VimApi.ObjectContent[] ocary, string propName)
        {
          
            // Collects the values of properties named propName, in the order the server sent them.
            // A value that is not a DynamicData is logged and left out instead of ending the scan,
            // and a null ocary yields an empty list.
            VimApi.ObjectContent oc = null;
            VimApi.ManagedObjectReference moref = null;
            VimApi.DynamicProperty[] objContProps = null;
            VimApi.DynamicProperty objProp = null;

            //retVal
            List<VimApi.DynamicData> dataReturn = new List<VimApi.DynamicData>();

            // A query that matches nothing returns no array.
            for (int i = 0; ocary != null && i < ocary.Length; i++)
            {
                oc = ocary[i];
                moref = oc.obj;
                objContProps = oc.propSet;

                if (objContProps != null)
                {
                    for (int j = 0; j < objContProps.Length; j++)
                    {
                        objProp = objContProps[j];

                        if (objProp != null)
                        {
                            // Only single values are returned; a property whose value is an array
                            // is passed over even when its name matches.
                            if (!objProp.val.GetType().IsArray)
                            {
                                // The name comparison is case-sensitive, so propName must match
                                // the server's spelling exactly.
                                if (objProp.name.CompareTo(propName) == 0)
                                {
                                    try
                                    {
                                        dataReturn.Add((VimApi.DynamicData)objProp.val);
                                    }
                                    catch (InvalidCastException ice)
                                    {
                                        ViLog.Instance.Log("Attempted invalid cast getting properties from an object content array", BitFactory.Logging.LogSeverity.Error);
                                        ViLog.Instance.Log(ice.ToString());
                                        ViLog.Instance.Log(ice.StackTrace.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return dataReturn;

        }


        /////////////////////
        //Client/server vimAPI retrieval
        /////////////////////

        protected VimApi.SelectionSpec BuildSS(string name)
        {
			// A SelectionSpec carrying only a name refers back to the TraversalSpec with that
			// name. This is how the specs below point at each other and recurse.
			VimApi.SelectionSpec ss = new VimApi.SelectionSpec();
			ss.name = name;
			return ss;
		}
        
        /// <summary>
        /// Builds seven named traversal specs that together reach the inventory under the root.
        /// Folder.childEntity leads into folders, datacenters and compute resources, and
        /// Datacenter.hostFolder and vmFolder lead back into folders. ComputeResource.resourcePool
        /// enters pools, which recurse through nested pools and their vm lists.
        /// ComputeResource.host and ResourcePool.vm have no selectSet, so the walk ends at hosts
        /// and VMs.
        /// </summary>
        protected VimApi.TraversalSpec[] BuildGenRecursiveSpec()
        {
           
			//--- Folders
            VimApi.TraversalSpec dataCenterTravSpec = new VimApi.TraversalSpec();
			dataCenterTravSpec.type = "Datacenter";
			dataCenterTravSpec.name = "TraverseDC1";
			dataCenterTravSpec.path = "hostFolder";
			dataCenterTravSpec.skip = false;

			VimApi.TraversalSpec dataCenterTravSpec2 = new VimApi.TraversalSpec();
			dataCenterTravSpec2.type = "Datacenter";
			dataCenterTravSpec2.name = "TraverseDC2";
			dataCenterTravSpec2.path = "vmFolder";
			dataCenterTravSpec2.skip = false;

			VimApi.TraversalSpec computeTravSpec1 = new VimApi.TraversalSpec();
			computeTravSpec1.type = "ComputeResource";
			computeTravSpec1.name = "TraverseCR1";
			computeTravSpec1.path = "resourcePool";
			computeTravSpec1.skip = false;

            VimApi.TraversalSpec computeTravSpec2 = new VimApi.TraversalSpec();
            computeTravSpec2.type = "ComputeResource";
            computeTravSpec2.name = "TraverseCR2";
            computeTravSpec2.path = "host";
            computeTravSpec2.skip = false;

			VimApi.TraversalSpec folderTravSpec = new VimApi.TraversalSpec();
            folderTravSpec.type = "Folder";
            folderTravSpec.name = "TraverseFolder";
            folderTravSpec.path = "childEntity";
            folderTravSpec.skip = false;

			//For the resource pool
            VimApi.TraversalSpec resPoolTravSpec = new VimApi.TraversalSpec();
            resPoolTravSpec.type = "ResourcePool";
            resPoolTravSpec.name = "TraverseRP1";
			resPoolTravSpec.path = "resourcePool";
			resPoolTravSpec.skip = false;

			//Get the VMs from the resource pool
			VimApi.TraversalSpec resPoolTravSpec2 = new VimApi.TraversalSpec();
			resPoolTravSpec2.type = "ResourcePool";
            resPoolTravSpec2.name = "TraverseRP2";
			resPoolTravSpec2.path = "vm";
			resPoolTravSpec2.skip = false;
            
            // Listing TraverseFolder in its own selectSet is what lets nested folders be walked to
            // any depth.
            folderTravSpec.selectSet = new VimApi.SelectionSpec[] { 
											BuildSS("TraverseFolder"),
											BuildSS("TraverseDC1"),
											BuildSS("TraverseDC2"),
											BuildSS("TraverseCR1"),
                                            BuildSS("TraverseCR2"),
            };

			dataCenterTravSpec.selectSet = new VimApi.SelectionSpec[] {BuildSS("TraverseFolder")};
			dataCenterTravSpec2.selectSet = new VimApi.SelectionSpec[] {BuildSS("TraverseFolder")};
			computeTravSpec1.selectSet = new VimApi.SelectionSpec[] { BuildSS("TraverseRP1"), BuildSS("TraverseRP2") };
			// A pool lists itself so that nested pools at any depth are visited, and TraverseRP2
			// then yields the VMs of each pool.
			resPoolTravSpec.selectSet = new VimApi.SelectionSpec[] { BuildSS("TraverseRP1"), BuildSS("TraverseRP2") };


            // All seven must be returned together, because every name used in a selectSet above
            // refers to one of these specs.
            return  new VimApi.TraversalSpec[] { 
                                                    dataCenterTravSpec, 
                                                    dataCenterTravSpec2,
                                                    folderTravSpec, 
                                                    computeTravSpec1,
                                                    computeTravSpec2,
                                                    resPoolTravSpec, 
                                                    resPoolTravSpec2,
            };
        }

        /// <summary>
        /// Wraps the given property specs in a filter with a single ObjectSpec. That ObjectSpec
        /// starts at the root folder and follows the recursive traversal, so the properties are
        /// gathered from every matching object reached. _sic must already be set by InitVIMCheck.
        /// </summary>
        protected VimApi.PropertyFilterSpec BuildGenPropSpecFilter(VimApi.PropertySpec[] propspecary)
        {
			//Now create Filter
			VimApi.PropertyFilterSpec spec = new VimApi.PropertyFilterSpec();

			//Add the property specs to the spec
            spec.propSet = propspecary;

            //Add traversal specs to our object spec
            spec.objectSet = new VimApi.ObjectSpec[1];
            spec.objectSet[0] = new VimApi.ObjectSpec();
            spec.objectSet[0].obj = _sic.rootFolder;
            spec.objectSet[0].skip = false;

            
			spec.objectSet[0].selectSet = BuildGenRecursiveSpec();

			return spec;
		}
        
        protected VimApi.PropertyFilterSpec BuildGetPropertyPropSpec(string type, string[] path)
        {
            VimApi.PropertySpec[] prpSpecArry = new VimApi.PropertySpec[] { new VimApi.PropertySpec() };
			prpSpecArry[0].all = true;
			// With allSpecified false, the generated SOAP proxy leaves the all flag out of the
			// request, so the listed pathSet decides which properties come back.
			prpSpecArry[0].allSpecified = false;
			prpSpecArry[0].pathSet = path;
            prpSpecArry[0].type = type;
            return BuildGenPropSpecFilter(prpSpecArry);
        }

        protected VimApi.PropertyFilterSpec BuildGetPropertyPropSpec(string type, string path)
        {
            return BuildGetPropertyPropSpec(type, new string[] { path });
        }

        protected VimApi.ObjectContent[] GetOcaryForProp(string type, string path)
        {
            return GetOcaryForProp(type, new string[] { path });
        }

        /// <summary>
        /// Sends one filter to the property collector and returns the raw ObjectContent array,
        /// which can be passed to GetPropsFromOCary or GitMOSFromOCary. Web and SOAP exceptions are
        /// not caught here and reach the caller.
        /// </summary>
        protected VimApi.ObjectContent[] GetOcaryForProp(string type, string[] path)
        {
            return _service.RetrieveProperties(_sic.propertyCollector,
                new VimApi.PropertyFilterSpec[]{ 
                    BuildGetPropertyPropSpec(type, path),
                }
            );
        }


        /// <summary>
        /// Must run before any Build or Get method. It fetches the ServiceContent through the
        /// already assigned _service, and a repeated call refreshes _sic.
        /// </summary>
        public void InitVIMCheck()
        {
            _svcRef.type = "ServiceInstance";
            _svcRef.Value = "ServiceInstance";

            _sic = _service.RetrieveServiceContent(_svcRef);
        }
    }
}
