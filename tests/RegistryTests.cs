/*
 * Checks the plug-in's demand-loading entry under the host's product key in HKEY_CURRENT_USER:
 * loading writes it, also with no drawing open, and the UNREGISTER command removes it. The tests
 * share and change that one registry key.
 */
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using ImageToPixelSolid.ToolMain;
using Microsoft.Win32;
using Xunit;

namespace ImageToPixelSolid.Tests
{
    public class RegistryTests
    {
        private static RegistryKey Entry()
        {
            // Null once the entry is gone.
            return Registry.CurrentUser.OpenSubKey(HostApplicationServices.Current.RegistryProductRootKey + @"\Applications\ImageToPixelSolid");
        }

        [Fact]
        public void LoadingWritesTheDemandLoadingEntry()
        {
            string output = Host.Run(new mInitialize().Initialize);

            Assert.Contains("FENLAVIA-ImageToPixelSolid-Unregister", output);
            using (RegistryKey entry = Entry())
            {
                // These comparisons with ints hold only if the values are stored as numbers, not
                // as text.
                Assert.Equal(2, entry.GetValue("LOADCTRLS"));
                Assert.Equal(1, entry.GetValue("MANAGED"));
                Assert.EndsWith("ImageToPixelSolid.dll", (string)entry.GetValue("LOADER"));
                Assert.StartsWith(Path.GetDirectoryName(typeof(Commands).Assembly.Location), (string)entry.GetValue("LOADER"));
                using (RegistryKey commands = entry.OpenSubKey("Commands"))
                {
                    // Thirteen command values; -JPGIN is both the name and the value of one.
                    Assert.Equal(13, commands.ValueCount);
                    Assert.Equal("-JPGIN", commands.GetValue("-JPGIN"));
                }
            }
        }

        [Fact]
        public void LoadingWithoutADrawingStillWritesTheEntry()
        {
            // Removing the entry first means the entry found afterwards was written by this load,
            // not by an earlier test.
            new Commands().UNREGISTER();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // No open drawing, as at the host's start; it is restored in finally so later tests
            // still have it.
            Application.DocumentManager.MdiActiveDocument = null;
            try { new mInitialize().Initialize(); }
            finally { Application.DocumentManager.MdiActiveDocument = doc; }
            Assert.NotNull(Entry());
        }

        [Fact]
        public void UnregisterRemovesTheEntry()
        {
            Host.Run(new mInitialize().Initialize);
            Assert.NotNull(Entry());
            new Commands().UNREGISTER();
            Assert.Null(Entry());
        }
    }
}
