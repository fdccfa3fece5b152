/*
 * Static helpers that walk ObjectContent arrays, each an object reference with a set of dynamic
 * properties. DumpObjectContent turns that structure into CRLF-separated text, and expands
 * array-valued properties element by element. GetConfigInfo makes the same object-then-property
 * traversal. It collects the non-array property values whose string form names
 * VirtualMachineConfigInfo into a typed array.
 */
using System;
using System.Collections;
using VimApi;

namespace VIDigger
    {
    class Util
        {
        /// <summary>
        /// The output starts with a line break and the object count, then type and reference value
        /// for each object. For null input the whole result is only the message, never an empty
        /// string.
        /// </summary>
        public static string DumpObjectContent(ObjectContent[] objContent)
            {
            string content = "";

            if(objContent!=null)
                {
                content += "\r\n"+objContent.Length;
                ObjectContent objA = null;
                ManagedObjectReference objRefA = null;
                DynamicProperty[] dPropA = null;
                DynamicProperty dProp = null;
                for(int i=0; i < objContent.Length; i++)
                    {
                    objA = objContent[i];
                    objRefA = objA.obj;
                    dPropA = objA.propSet;
                    content += "\r\nObject Type : "+objRefA.type;
                    content += "\r\nReference Value : "+objRefA.Value;
                    // An object without a property set adds only its type and reference value
                    // lines.
                    if(dPropA != null)
                        {
                        for(int j=0; j<dPropA.Length; j++)
                            {
                            dProp = dPropA[j];
                            content += "\r\n   Property Name : "+dProp.name;
                            if(dProp != null)
                                {
                                // A non-array value is printed through its own ToString. An array
                                // prints the array's ToString first, then one line per element.
                                if(!dProp.val.GetType().IsArray)
                                    {
                                    content += "\r\n   Property Value : "+dProp.val;
                                    }
                                else
                                    {
                                    System.Array propValArray;
                                    propValArray = (System.Array)dProp.val;
                                    content += "\r\nVal : "+dProp.val;
                                    for(int k=0; k < propValArray.Length; k++)
                                        {
                                        object inner = propValArray.GetValue(k);
                                        // References are recognised by type name rather than by a
                                        // type test. Any element whose type name contains
                                        // ManagedObjectReference is cast and printed as its type
                                        // and Value. Every other element goes through ToString.
                                        if(inner.GetType().Name.IndexOf("ManagedObjectReference") >=0)
                                            {
                                            ManagedObjectReference innerMob = (ManagedObjectReference)inner;
                                            content += "\r\nInner Object Type : "+innerMob.type;
                                            content += "\r\nInner Reference Value : "+innerMob.Value;
                                            }
                                        else
                                            {
                                            content += "\r\nInner Property Value : "+inner;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            else
                {
                content = "DumpObjectContent: ObjectContent was null";
                }
            return content;
            }

        public static VirtualMachineConfigInfo GetFolder(ObjectContent[] objContent, string folderName)
            {
            return null;
            }

        /// <summary>
        /// Returns an empty array rather than null when objContent is null or nothing matches.
        /// Matches keep the input order: by object first, then by property within each object.
        /// </summary>
        public static VirtualMachineConfigInfo[] GetConfigInfo(ObjectContent[] objContent)
            {
            ArrayList machines = new ArrayList();
            if(objContent!=null)
                {
                ObjectContent objA = null;
                ManagedObjectReference objRefA = null;
                DynamicProperty[] dPropA = null;
                DynamicProperty dProp = null;
                for(int i=0; i < objContent.Length; i++)
                    {
                    objA = objContent[i];
                    objRefA = objA.obj;
                    dPropA = objA.propSet;
                    if(dPropA != null)
                        {
                        for(int j=0; j<dPropA.Length; j++)
                            {
                            dProp = dPropA[j];
                            if(dProp != null)
                                {
                                if(!dProp.val.GetType().IsArray)
                                    {
                                    // Selection uses the ToString text instead of a type check. A
                                    // value matches when its ToString equals
                                    // VimApi.VirtualMachineConfigInfo, which is the full type name
                                    // for a class that keeps the default object.ToString.
                                    if(dProp.val.ToString().CompareTo("VimApi.VirtualMachineConfigInfo") == 0)
                                        {
                                        machines.Add(dProp.val);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            else
                {
                return new VirtualMachineConfigInfo[0];
                }
            // Copies the untyped ArrayList into an array sized to the match count, casting each
            // element back to VirtualMachineConfigInfo. Two matching properties give a two-element
            // array.
            VirtualMachineConfigInfo[] quickArray = new VirtualMachineConfigInfo[ machines.Count ];
            for( int z = 0; z < machines.Count; z++ )
                {
                quickArray[ z ] = ( VirtualMachineConfigInfo )machines[ z ];
                }
            return quickArray;
            }
        }
    }
