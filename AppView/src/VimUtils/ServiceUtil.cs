using System;
using VimApi;

namespace VimUtils
{
    /// <summary>
    /// Connects the ClientInfo it is given and reads properties through its connection.
    /// </summary>
    public class ServiceUtil
    {
        private ClientInfo ci;

        /// <summary>
        /// This must be called before any other member; until then ci is null.
        /// </summary>
        public void init(ClientInfo ci)
        {
            this.ci = ci;
        }

        public void clientConnect()
        {
            ci.Connection.Connect(ci.Url, ci.Login, ci.Password);
        }

        public void ClientDisconnect()
        {
            ci.Connection.Disconnect();
        }

        /// <summary>
        /// Returns the value of one property of one managed object, or null when it has none.
        /// </summary>
        public object getDynamicProperty(ManagedObjectReference mor, string prop)
        {
            PropertySpec propSpec = new PropertySpec();
            propSpec.type = mor.type;
            propSpec.pathSet = new string[] { prop };

            ObjectSpec objSpec = new ObjectSpec();
            objSpec.obj = mor;
            objSpec.skip = false;

            // A null collector makes retrieve use the service's property collector.
            ObjectContent[] contents = retrieve(null, new PropertySpec[] { propSpec }, objSpec);
            if (contents != null)
            {
                foreach (ObjectContent oc in contents)
                {
                    if (oc.propSet != null)
                    {
                        foreach (DynamicProperty dp in oc.propSet)
                        {
                            // Names are matched case-sensitively and the first match is returned.
                            // A missing property and a property whose value is null both give
                            // null.
                            if (dp.name.Equals(prop))
                            {
                                return dp.val;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Each row of typeAndProps is a managed object type followed by the property paths to
        /// fetch. A null collector or root means the service's property collector and root folder.
        /// With recurse, the inventory below root is traversed. May return null.
        /// </summary>
        public ObjectContent[] getContentsRecursively(ManagedObjectReference collector, ManagedObjectReference root, string[][] typeAndProps, bool recurse)
        {
            PropertySpec[] propSpecs = new PropertySpec[typeAndProps.Length];
            for (int i = 0; i < typeAndProps.Length; i++)
            {
                propSpecs[i] = new PropertySpec();
                propSpecs[i].type = typeAndProps[i][0];
                // The path set is the row without its type; for example, {"HostSystem", "name",
                // "config.network"} gives {"name", "config.network"}. A row holding only a type
                // gives an empty path set with all set to true, so every property is fetched. An
                // empty row throws.
                propSpecs[i].pathSet = new string[typeAndProps[i].Length - 1];
                Array.Copy(typeAndProps[i], 1, propSpecs[i].pathSet, 0, propSpecs[i].pathSet.Length);
                propSpecs[i].all = propSpecs[i].pathSet.Length == 0;
                // With the XmlSerializer proxy convention, `all` is only sent when allSpecified is
                // true.
                propSpecs[i].allSpecified = true;
            }

            ObjectSpec objSpec = new ObjectSpec();
            objSpec.obj = root != null ? root : ci.Connection.ServiceContent.rootFolder;
            objSpec.skip = false;
            // Without recurse, selectSet stays null and only root itself is examined.
            if (recurse)
            {
                objSpec.selectSet = new SelectionSpec[]
                {
                    traversal("folderTraversal", "Folder", "childEntity"),
                    traversal("dcHostTraversal", "Datacenter", "hostFolder"),
                    traversal("dcVmTraversal", "Datacenter", "vmFolder"),
                    traversal("crHostTraversal", "ComputeResource", "host"),
                    traversal("crRpTraversal", "ComputeResource", "resourcePool"),
                    traversal("rpRpTraversal", "ResourcePool", "resourcePool"),
                    traversal("rpVmTraversal", "ResourcePool", "vm"),
                };
            }
            return retrieve(collector, propSpecs, objSpec);
        }

        // Every traversal may continue with any of the others, by name.
        private static TraversalSpec traversal(string name, string type, string path)
        {
            // These names must match the names given to the seven traversals above, so renaming
            // one means changing both lists.
            string[] names = { "folderTraversal", "dcHostTraversal", "dcVmTraversal", "crHostTraversal", "crRpTraversal", "rpRpTraversal", "rpVmTraversal" };
            TraversalSpec ts = new TraversalSpec();
            ts.name = name;
            ts.type = type;
            ts.path = path;
            ts.skip = false;
            ts.selectSet = new SelectionSpec[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                ts.selectSet[i] = new SelectionSpec();
                ts.selectSet[i].name = names[i];
            }
            return ts;
        }

        private ObjectContent[] retrieve(ManagedObjectReference collector, PropertySpec[] propSpecs, ObjectSpec objSpec)
        {
            PropertyFilterSpec spec = new PropertyFilterSpec();
            spec.propSet = propSpecs;
            spec.objectSet = new ObjectSpec[] { objSpec };
            // A single filter holds one object spec and all of the property specs.
            return ci.Connection.Service.RetrieveProperties(collector != null ? collector : ci.Connection.ServiceContent.propertyCollector, new PropertyFilterSpec[] { spec });
        }
    }
}
