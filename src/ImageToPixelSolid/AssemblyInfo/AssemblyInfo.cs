using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using ImageToPixelSolid.ToolMain;
using acMain;


namespace ImageToPixelSolid.AssemblyInfo
{
    class AssemblyInfo : acMain.acMain
    {// KOOP00070 für Code's, die für AutoCAD benötigt werden
     //Hier werden die Daten der Assembly ermittelt, damit ein Automatischer Start erfolgen kann.

        public AssemblyInfo()   //Konstruktor für acMain
        {
            //---Assembly soll als erstes bestimmt werden
            Assembly _CurAssembly = Assembly.GetExecutingAssembly();
            // The assembly name becomes the application name under which the registry entry is
            // created and later deleted.
            mInitialize.ApplicationName = _CurAssembly.GetName().Name;
            //den Assemblyort extrahieren
            string _FilenamePath = _CurAssembly.Location;
            FileInfo _fi = new FileInfo(_FilenamePath);
            mInitialize.ApplicationLocation = _fi.DirectoryName;
            // The folder must end with a backslash, because the loader path is built by plain
            // concatenation with the file name.
            if (!mInitialize.ApplicationLocation.EndsWith(@"\"))
                mInitialize.ApplicationLocation += @"\";
            // For "Tool.dll" the base name is "Tool": the length of the extension, including the
            // dot, is cut off the end.
            mInitialize.ApplicationFilenBaseName = _fi.Name.Substring(0, _fi.Name.Length - _fi.Extension.Length);
            // Initialize my global vars using late creation
            // because of static
            mInitialize.CommandsGlobal = new List<string>();
            mInitialize.CommandsLocal = new List<string>();
            mInitialize.CommandGroups = new List<string>();
            // --alle Kommandos ermitteln
            // for each module in the assembly
            Module[] _Modules = _CurAssembly.GetModules(true);
            foreach (Module _Module in _Modules)
            {
                //get all the types
                Type[] _Types = _Module.GetTypes();

                // for each type
                foreach (Type _Type in _Types)
                {
                    // create a locpizable resource manager for each
                    // class since they probably have separate localizable resources
                    ResourceManager _rm = new ResourceManager(_Type.FullName, _CurAssembly);
                    // With IgnoreCase set the localized name id is found regardless of its case in
                    // the resources.
                    _rm.IgnoreCase = true;
                    //get all the methods
                    MethodInfo[] _Methods = _Type.GetMethods();
                    foreach (MethodInfo _Method in _Methods)
                    {
                        // go through the CommandMethod attributes                    
                        object[] _Attributes = _Method.GetCustomAttributes(typeof(CommandMethodAttribute), true);
                        foreach (object _Attribute in _Attributes)
                        {
                            CommandMethodAttribute _CmdAttr = _Attribute as CommandMethodAttribute;
                            if (_CmdAttr != null)
                            {
                                String _gCmdName = _CmdAttr.GlobalName;
                                String _lCmdName = _gCmdName;
                                String _lCmdNameId = _CmdAttr.LocalizedNameId;
                                // Without a localized name id the local name stays equal to the
                                // global name.
                                if (_lCmdNameId != null)
                                {
                                    try
                                    {
                                        // lookup the non-English command names
                                        _lCmdName = _rm.GetString(_lCmdNameId);
                                    }
                                    catch
                                    {
                                    }
                                }
                                // Duplicates are skipped, but each list is deduplicated on its
                                // own, so the global and local lists can end up with different
                                // lengths.
                                if (!mInitialize.CommandsGlobal.Contains(_gCmdName))
                                    mInitialize.CommandsGlobal.Add(_gCmdName);

                                //add the local name to list
                                if (!mInitialize.CommandsLocal.Contains(_lCmdName))
                                    mInitialize.CommandsLocal.Add(_lCmdName);
                                // and add the group if there is one
                                if (_CmdAttr.GroupName != null && !(mInitialize.CommandGroups.Contains(_CmdAttr.GroupName)))
                                    mInitialize.CommandGroups.Add(_CmdAttr.GroupName);
                            }// end of CommandMethodAttribute check
                        } // end of attribute loop
                    } // end of method loop
                } // end of type loop
            } // end of module loop
        }  // end of constructor
    } // end AssemblyInfoClass
}
