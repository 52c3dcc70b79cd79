/*
 * Writes and removes a registry key that describes this assembly to the host, under the host's
 * product root key. CreateDemandLoadingEntries builds Applications\<name> with a description, load
 * flags, the loader path and a managed marker, plus optional Commands and Groups subkeys.
 * UnregisterForDemandLoading deletes that whole key for the current user, taking the name from
 * mInitialize.ApplicationName. Both methods find the product root key by reading a property of
 * HostApplicationServices.Current through reflection.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Microsoft.Win32;


namespace ImageToPixelSolid
{
    class RegistryUpdate : acMain.acMain
    {

        /// <summary>
        /// Passing true limits removal to the current user's hive; an entry under the local machine
        /// is left in place.
        /// </summary>
        public static void UnregisterForDemandLoading()
        {
            RemoveDemandLoadingEntries(true);
        }
        /// <summary>
        /// Command pairs are written only when both lists have the same, non-zero length.
        /// AssemblyInfo removes duplicates from each list separately, so if two commands share one
        /// localized name the counts differ and no Commands key is written.
        /// </summary>
        public static void CreateDemandLoadingEntries(
            string name,
            string path,
            List<string> globCmds, List<string> locCmds, List<string> groups,
            int flags, bool currentUser)
        {
            RegistryKey baseKey = currentUser ? Registry.CurrentUser : Registry.LocalMachine;

            string sProdKey = string.Empty;

            // The property is looked up by name: RegistryProductRootKey if the host type has it,
            // otherwise MachineRegistryProductRootKey.
            if (HostApplicationServices.Current.GetType().GetProperty("RegistryProductRootKey") != null)
                sProdKey = (HostApplicationServices.Current.GetType().GetProperty("RegistryProductRootKey").GetValue(HostApplicationServices.Current, null)).ToString();
            else
                sProdKey = (HostApplicationServices.Current.GetType().GetProperty("MachineRegistryProductRootKey").GetValue(HostApplicationServices.Current, null)).ToString();

            // If the product key does not exist, OpenSubKey returns null and the next call throws.
            // Nothing in this method catches that, so the exception reaches Initialize.
            RegistryKey baseKey2 = baseKey.OpenSubKey(sProdKey, true);
            using (baseKey2)
            {
                // CreateSubKey opens a key that already exists, so each load overwrites the same
                // values and does not fail.
                RegistryKey appsKey = baseKey2.CreateSubKey("Applications");
                using (appsKey)
                {
                    // The app's entry
                    RegistryKey thisAppKey = appsKey.CreateSubKey(name);
                    using (thisAppKey)
                    {
                        thisAppKey.SetValue("DESCRIPTION", name, RegistryValueKind.String);
                        // The flags value is stored unchanged as a DWORD; Initialize passes 2.
                        thisAppKey.SetValue("LOADCTRLS", flags, RegistryValueKind.DWord);
                        thisAppKey.SetValue("LOADER", path, RegistryValueKind.String);
                        thisAppKey.SetValue("MANAGED", 1, RegistryValueKind.DWord);

                        // Add each global/local command pair
                        if ((globCmds.Count == locCmds.Count) && (globCmds.Count > 0))
                        {
                            RegistryKey cmdNameKey = thisAppKey.CreateSubKey("Commands");
                            using (cmdNameKey)
                            {
                                // Entries are paired by index, so globCmds[i] becomes the value
                                // name and locCmds[i] its data, for example BMPIN = BMPIN.
                                for (int i = 0; i < globCmds.Count; i++)
                                    cmdNameKey.SetValue(
                                        globCmds[i], locCmds[i], RegistryValueKind.String
                                    );

                            }
                        }
                        // Add the command groups
                        if (groups.Count > 0)
                        {
                            RegistryKey cmdGroupKey = thisAppKey.CreateSubKey("Groups");
                            using (cmdGroupKey)
                            {
                                // Each group name is both the value name and its data, so a
                                // repeated name overwrites its own value.
                                foreach (string s in groups)
                                    cmdGroupKey.SetValue(s, s, RegistryValueKind.String);
                            }
                        }
                    }
               }
            }
        }
        /// <summary>
        /// Every failure is swallowed, including a missing Applications key or application key, so
        /// unregistering twice stays silent.
        /// </summary>
        private static void RemoveDemandLoadingEntries(bool currentUser)
        {
            try
            {
                Microsoft.Win32.RegistryKey baseKey = currentUser ? Microsoft.Win32.Registry.CurrentUser : Microsoft.Win32.Registry.LocalMachine;
                string sProdKey = string.Empty;
                if (HostApplicationServices.Current.GetType().GetProperty("RegistryProductRootKey") != null)
                    sProdKey = (HostApplicationServices.Current.GetType().GetProperty("RegistryProductRootKey").GetValue(HostApplicationServices.Current, null)).ToString();
                else
                    sProdKey = (HostApplicationServices.Current.GetType().GetProperty("MachineRegistryProductRootKey").GetValue(HostApplicationServices.Current, null)).ToString();

                Microsoft.Win32.RegistryKey baseKey2 = baseKey.OpenSubKey(sProdKey, true);
                using (baseKey2)
                {
                    Microsoft.Win32.RegistryKey appsKey = baseKey2.OpenSubKey("Applications", true);
                    using (appsKey)
                    {
                        appsKey.DeleteSubKeyTree(ImageToPixelSolid.ToolMain.mInitialize.ApplicationName);
                    }
                }
            }
            catch { }
        }
    }
}
