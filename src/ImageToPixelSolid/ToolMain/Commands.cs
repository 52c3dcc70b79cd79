/*
 * Registers the drawing commands, and each handler only forwards a file-extension argument to
 * Tool. Undashed names call RunTool and dash-prefixed names call _RunTool, with "*" for the
 * generic command and bmp, gif, tif, png or jpg for the others.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using frmsExtensions;
using AcObjectExtensions;

namespace ImageToPixelSolid.ToolMain
{
    /// <summary>
    /// AssemblyInfo reflects over public methods carrying CommandMethodAttribute, so every command
    /// added here also ends up in the registry entry.
    /// </summary>
    public class Commands
    {
        //CommandLine disabled
        [CommandMethod("FENLAVIA-ImageToPixelSolid-Unregister")]
        public void UNREGISTER()
        {//Disable AutoReloading Applications
            // Initialize writes the entry again on every load, so this removal lasts only until
            // the assembly is next loaded.
            RegistryUpdate.UnregisterForDemandLoading();
        }

        #region TOOLs
        [CommandMethod("FENLAVIA-ImageToPixelSolid")]
        public void cmdImageToPixelSolid() { Tool.RunTool("*"); }
        [CommandMethod("BMPIN")]
        public void cmdBmpIn() { Tool.RunTool("bmp"); }
        [CommandMethod("GIFIN")]
        public void cmdGifIn() { Tool.RunTool("gif"); }
        [CommandMethod("TIFFIN")]
        public void cmdTiffIn() { Tool.RunTool("tif"); }
        [CommandMethod("PNGIN")]
        public void cmdPngIn() { Tool.RunTool("png"); }
        [CommandMethod("JPGIN")]
        public void cmdJpgIn() { Tool.RunTool("jpg"); }

        //ohne Dialog
        [CommandMethod("-FENLAVIA-ImageToPixelSolid")]
        public void _cmdImageToPixelSolid() { Tool._RunTool("*"); }
        [CommandMethod("-BMPIN")]
        public void _cmdBmpIn() { Tool._RunTool("bmp"); }
        [CommandMethod("-GIFIN")]
        public void _cmdGifIn() { Tool._RunTool("gif"); }
        [CommandMethod("-TIFFIN")]
        public void _cmdTiffIn() { Tool._RunTool("tif"); }
        [CommandMethod("-PNGIN")]
        public void _cmdPngIn() { Tool._RunTool("png"); }
        [CommandMethod("-JPGIN")]
        public void _cmdJpgIn() { Tool._RunTool("jpg"); }
        #endregion
    }
}
