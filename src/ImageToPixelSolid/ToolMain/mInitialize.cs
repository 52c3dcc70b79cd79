/*
 * Load hook that the host calls through IExtensionApplication. Initialize builds an AssemblyInfo,
 * whose constructor fills the static name, location and command lists. It then passes those fields
 * to CreateDemandLoadingEntries and prints a banner to the active document. The protected statics
 * are shared with every acMain subclass, and _db, _doc and _ed stay null until acMain._myInit
 * runs.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using acMain;

namespace ImageToPixelSolid.ToolMain
{
    public class mInitialize : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        // KOOP00030
        // keine Meldungen durch Registierung

        #region Member
        protected const string _Company = "Beispiel Software KG";
        protected const string _ApplicationNameDisplayed = "Pixelbilder importieren - Darstellung als Solid's";
        protected const string _Kennung = "BSK_ImageToPixelSolid";
        /// <summary>
        /// These fields are set by the AssemblyInfo constructor. ApplicationLocation always ends
        /// with a backslash, so the loader path is location + base name + ".dll", for example a
        /// folder path followed by ImageToPixelSolid.dll.
        /// </summary>
        protected static string ApplicationName = "";
        protected static string ApplicationLocation = "";
        protected static string ApplicationFilenBaseName = "";
        /// <summary>
        /// AssemblyInfo replaces these lists with new ones, so they hold only the commands found in
        /// the most recent scan.
        /// </summary>
        protected static List<string> CommandsGlobal = new List<string>();
        protected static List<string> CommandsLocal = new List<string>();
        protected static List<string> CommandGroups = new List<string>();
        private static List<string> _CommandsDisplayed = new List<string>();

        /// <summary>
        /// Set only by acMain._myInit from the working database and the active document.
        /// </summary>
        protected static Database _db = null;
        protected static Document _doc = null;
        protected static Editor _ed = null;
        #endregion

        #region Startup
            /// <summary>
            /// The order matters here: AssemblyInfo must be constructed before the registry call,
            /// or it would read an empty name and empty lists.
            /// </summary>
            public void Initialize()
        {
            //Daten für Autostart ermitteln
            //AssemblyInfo & Registry Section
            AssemblyInfo.AssemblyInfo _ASMInfos = new AssemblyInfo.AssemblyInfo();

            //Registry InitSection
            RegistryUpdate.CreateDemandLoadingEntries(ApplicationName, ApplicationLocation + ApplicationFilenBaseName + ".dll", CommandsGlobal, CommandsLocal, CommandGroups, 2, true);

            //dispayed
            _CommandsDisplayed.Add(@"-> Pixelbild als Solidpixel einfügen: ""FENLAVIA-ImageToPixelSolid""");
            _CommandsDisplayed.Add(@"-> Bitmap als Solidpixel einfügen: ""BMPIN"" (ohne Dialog: ""-BMPIN""");
            _CommandsDisplayed.Add(@"-> GIF-Bild als Solidpixel einfügen: ""GIFIN"" (ohne Dialog: ""-GIFIN""");
            _CommandsDisplayed.Add(@"-> TIF-Bild als Solidpixel einfügen: ""TIFFIN"" (ohne Dialog: ""-TIFFIN""");
            _CommandsDisplayed.Add(@"-> PNG-Bild als Solidpixel einfügen: ""PNGIN"" (ohne Dialog: ""-PNGIN""");
            _CommandsDisplayed.Add(@"-> JPG-Bild als Solidpixel einfügen: ""JPGIN"" (ohne Dialog: ""-JPGIN""");
            _CommandsDisplayed.Add(@"-> Automatisches Laden abschalten: ""FENLAVIA-ImageToPixelSolid-Unregister""");

            // The banner lines are collected before the document check, so _CommandsDisplayed is
            // filled even when nothing is printed.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The banner needs an active document to write to; loading at startup without one
            // skips it, the registry entry above is already written.
            if (doc == null) return;
            Editor ed = doc.Editor;
            ed.WriteMessage("\n-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+");
            ed.WriteMessage("\n" + _Company);
            ed.WriteMessage("\n" + _ApplicationNameDisplayed);
            // Each line starts with a newline, so every command appears on its own line of the
            // command history.
            foreach (string _cmd in _CommandsDisplayed)
            {
                ed.WriteMessage("\n" + _cmd);
            }
            ed.WriteMessage("\n-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+");
        }
        #endregion

        #region Terminate
        /// <summary>
        /// Nothing is undone on unload, and the registry entry stays in place until the unregister
        /// command removes it.
        /// </summary>
        public void Terminate() //ExtensionApp-Function ... defined by Interface and not by Attribute
        {

        }
        #endregion

        #region Constructor
            /// <summary>
            /// The host creates this class through its public parameterless constructor, and acMain
            /// subclasses chain to it.
            /// </summary>
            public mInitialize()    //Default Konstruktor
        {

        }
        #endregion
    }
}
