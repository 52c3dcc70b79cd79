/*
 * ErrorHandler shows an exception message on the active command line, or in a message box when no
 * document is open. acMain derives from mInitialize only so that subclasses such as AssemblyInfo
 * and RegistryUpdate can reach its protected statics. _myInit refreshes _db, _doc and _ed from the
 * current drawing.
 */
using System;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace acMain
{
    internal static class ErrorHandler
    {
        public static void PrintError(Exception _error)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Without an active document there is no command line, so the message goes to a box.
            if (doc == null) { System.Windows.Forms.MessageBox.Show("ABBRUCH: " + _error.Message); return; }
            Editor ed = doc.Editor;
            ed.WriteMessage("\nABBRUCH: " + _error.Message);
        }
    }

    /// <summary>
    /// Sits between mInitialize and its subclasses so that they can use its protected static
    /// fields.
    /// </summary>
    internal class acMain : ImageToPixelSolid.ToolMain.mInitialize
    {
        //Datenbank, Dokument und Editor der aktuellen Zeichnung ermitteln
        internal static void _myInit()
        {
            ImageToPixelSolid.ToolMain.mInitialize._db = HostApplicationServices.WorkingDatabase;
            ImageToPixelSolid.ToolMain.mInitialize._doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // This line needs an active document: with none, _doc is null and reading Editor
            // throws.
            ImageToPixelSolid.ToolMain.mInitialize._ed = ImageToPixelSolid.ToolMain.mInitialize._doc.Editor;
        }

        public acMain()
        {
        }
    }
}
