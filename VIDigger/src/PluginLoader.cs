/*
 * Builds check objects from plugin assemblies found in a "plugins" directory relative to the
 * current working directory. LoadSSHPlugins and LoadVIMPlugins follow the same path: they list the
 * directory's files and load each one whose extension is exactly ".dll". They then instantiate
 * every public, non-abstract type whose direct base class is SSHCheck or VIMCheck, passing the SSH
 * manager and reader, or the VIM service, to its constructor. Each method returns an empty list
 * when the directory is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using VIDigger.Checks;

namespace VIDigger
{
    class PluginLoader
    {
        public List<SSHCheck> LoadSSHPlugins(SSHManager manager,SSHReader reader)
        {
            ViLog.Instance.Log("Loading SSH plugins");

            List<SSHCheck> pluginList = new List<SSHCheck>();

            // check dir exists

            if (Directory.Exists("plugins") == false) return pluginList;

            FileInfo dllInfo;

            // Files are handled in the order Directory.GetFiles returns them, and that order
            // becomes the order of the returned list.
            string[] files = Directory.GetFiles("plugins");
            foreach (string path in files)
            {
                dllInfo = new FileInfo(path);
                // Extension is compared ordinally and case-sensitively, so a file named
                // "Check.DLL" is skipped.
                if (dllInfo.Extension.Equals(".dll"))
                {
                    
                    //1. look for dll in plugins dir
                    Assembly dll = Assembly.LoadFrom(dllInfo.FullName);
                    ViLog.Instance.Log("[plugin] Found DLL named: " + dllInfo.FullName);
                    //2. inspect for items derived from SSHCheck

                    Type[] pluginTypes = dll.GetTypes();
                    // GetTypes throws ReflectionTypeLoadException if some type cannot be loaded;
                    // nothing here catches it, so one such DLL ends the whole scan.
                    foreach (Type pluginType in pluginTypes)
                    {
                        if (pluginType.IsPublic == true)
                        {
                            // Filter abstract classes type
                            if (pluginType.IsAbstract == false)
                            {
                                // Only direct subclasses qualify: a class deriving from another
                                // SSHCheck subclass has that subclass as BaseType and is not
                                // loaded.
                                if (pluginType.BaseType == typeof(VIDigger.Checks.SSHCheck))
                                {
                                    // create an array of arguments
                                    object[] args = { manager, reader };

                                    // CreateInstance needs a public constructor taking
                                    // (SSHManager, SSHReader). A plugin without one throws
                                    // MissingMethodException, which is not caught, so the
                                    // exception leaves LoadSSHPlugins.
                                    SSHCheck check = (SSHCheck)Activator.CreateInstance(pluginType,args);

                                    ViLog.Instance.Log("[plugin] instantiated plugin: " + check.Name);

                                    pluginList.Add(check);
                                }
                            }
                        }
                    }

                }
            }

            return pluginList;
        }

        public List<VIMCheck> LoadVIMPlugins(VimApi.VimService service)
        {
            ViLog.Instance.Log("Loading VIM plugins");

            List<VIMCheck> pluginList = new List<VIMCheck>();

            // check dir exists

            if (Directory.Exists("plugins") == false) return pluginList;

            FileInfo dllInfo;

            string[] files = Directory.GetFiles("plugins");
            foreach (string path in files)
            {
                dllInfo = new FileInfo(path);
                if (dllInfo.Extension.Equals(".dll"))
                {
                    
                    //1. look for dll in plugins dir
                    Assembly dll = Assembly.LoadFrom(dllInfo.FullName);
                    ViLog.Instance.Log("[plugin] Found DLL named: " + dllInfo.FullName);
                    //2. inspect for items derived from VIMCheck

                    Type[] pluginTypes = dll.GetTypes();
                    foreach (Type pluginType in pluginTypes)
                    {
                        if (pluginType.IsPublic == true)
                        {
                            // Filter abstract classes type
                            if (pluginType.IsAbstract == false)
                            {
                                // As in LoadSSHPlugins, only types whose immediate base is
                                // VIMCheck are taken.
                                if (pluginType.BaseType == typeof(VIDigger.Checks.VIMCheck))
                                {
                                    // create an array of arguments
                                    object[] args = { service };

                                    // The plugin needs a public constructor taking a single
                                    // VimService; otherwise CreateInstance throws and the
                                    // exception leaves this method.
                                    VIMCheck check = (VIMCheck)Activator.CreateInstance(pluginType,args);

                                    ViLog.Instance.Log("[plugin] instantiated plugin: " + check.Name);

                                    pluginList.Add(check);
                                }
                            }
                        }
                    }

                }
            }

            return pluginList;

        }


    }
}
