/*
 * Runs the image import commands end to end on the shared drawing: each test writes a small bitmap
 * to the temp folder, feeds answer lines through Host.Run, and checks the one block reference
 * added to model space and the solids in its block. The file path is the first answer; the
 * insertion point and the rotation in degrees are the last two.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ImageToPixelSolid.ToolMain;
using Xunit;

namespace ImageToPixelSolid.Tests
{
    public class ImportTests
    {
        private static string MakeImage(int width, int height, PixelFormat format, ImageFormat type, Func<int, int, Color> pixel)
        {
            // The name comes from size and format only, so a later image of the same size and type
            // overwrites the file.
            string path = Path.Combine(Path.GetTempPath(), "ImageToPixelSolid-" + width + "x" + height + "." + type.ToString().ToLower());
            using (Bitmap bmp = new Bitmap(width, height, format))
            {
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                        bmp.SetPixel(x, y, pixel(x, y));
                bmp.Save(path, type);
            }
            return path;
        }

        private static string Image3x3()
        {
            // Columns top to bottom: red red white | white green green | blue blue red.
            Color[,] px = { { Color.Red, Color.Red, Color.White }, { Color.White, Color.Lime, Color.Lime }, { Color.Blue, Color.Blue, Color.Red } };
            return MakeImage(3, 3, PixelFormat.Format24bppRgb, ImageFormat.Png, (x, y) => px[x, y]);
        }

        private static BlockReference Placed(ObjectId[] before)
        {
            // The command must have added exactly one entity to model space; Assert.Single fails
            // otherwise.
            ObjectId[] added = Host.ModelSpace().Except(before).ToArray();
            Assert.Single(added);
            return Host.Open<BlockReference>(added[0]);
        }

        private static Solid[] Solids(BlockReference br)
        {
            return Host.Open<BlockTableRecord>(br.BlockTableRecord).Select(Host.Open<Solid>).ToArray();
        }

        [Fact]
        public void PngInPlacesMergedSolidsAndSkipsWhite()
        {
            ObjectId[] before = Host.ModelSpace();
            Host.Run(new Commands()._cmdPngIn, Image3x3(), "", "10,20", "90");

            BlockReference br = Placed(before);
            Assert.Equal(new Point3d(10, 20, 0), br.Position);
            // The answer 90 degrees comes back as π/2 radians, compared to nine decimal places.
            Assert.Equal(Math.PI / 2, br.Rotation, 9);
            Assert.Equal(1.0, br.ScaleFactors.X);
            Assert.Equal(Host.Db.Clayer, br.LayerId);
            Assert.StartsWith("*U", Host.Open<BlockTableRecord>(br.BlockTableRecord).Name);

            Solid[] solids = Solids(br);
            // Column 0 gives one red solid for its two top pixels, column 1 one green solid for
            // its two bottom pixels, and column 2 a blue and a red solid; the white pixels give
            // none, so 4 in all.
            Assert.Equal(4, solids.Length);
            // Column x spans x-0.5 to x+0.5 and image row r spans 2.5-r to 3.5-r, so the top row
            // lies highest; corners run lower left, lower right, upper left, upper right.
            Assert.Equal(new[] { new Point3d(-0.5, 1.5, 0), new Point3d(0.5, 1.5, 0), new Point3d(-0.5, 3.5, 0), new Point3d(0.5, 3.5, 0) },
                Enumerable.Range(0, 4).Select(solids[0].GetPointAt));
            Assert.Equal("255,0,0", solids[0].Color.ToString());
            Assert.Equal(new Point3d(0.5, 0.5, 0), solids[1].GetPointAt(0));
            Assert.Equal(new Point3d(1.5, 2.5, 0), solids[1].GetPointAt(3));
            Assert.Equal("0,255,0", solids[1].Color.ToString());
            Assert.Equal("0,0,255", solids[2].Color.ToString());
            Assert.Equal("255,0,0", solids[3].Color.ToString());
        }

        [Fact]
        public void MissingFileDrawsNothing()
        {
            ObjectId[] before = Host.ModelSpace();
            string output = Host.Run(new Commands()._cmdImageToPixelSolid, "/no/such/file.png");
            Assert.Contains("Datei nicht gefunden!", output);
            Assert.Equal(before, Host.ModelSpace());
        }

        [Fact]
        public void LargeImageIsReducedWhenTheUserAgrees()
        {
            ObjectId[] before = Host.ModelSpace();
            string path = MakeImage(600, 500, PixelFormat.Format24bppRgb, ImageFormat.Bmp, (x, y) => Color.Navy);
            string output = Host.Run(new Commands()._cmdBmpIn, path, "Ja", "", "0,0", "");

            // The output names the 300000 pixels of the 600 x 500 image.
            Assert.Contains("300000", output);
            Solid[] solids = Solids(Placed(before));
            // 600 x 500 is reduced to 540 x 450: one solid a column.
            Assert.Equal(540, solids.Length);
            // The last column, index 539, spans x 538.5 to 539.5 and all 450 rows, y 0.5 to 450.5.
            Assert.Equal(new Point3d(538.5, 0.5, 0), solids[539].GetPointAt(0));
            Assert.Equal(new Point3d(539.5, 450.5, 0), solids[539].GetPointAt(3));

            // A GIF loads with indexed colours and is reduced the same way.
            before = Host.ModelSpace();
            path = MakeImage(600, 500, PixelFormat.Format24bppRgb, ImageFormat.Gif, (x, y) => Color.Navy);
            Host.Run(new Commands()._cmdGifIn, path, "Ja", "", "0,0", "");
            Assert.Equal(540, Solids(Placed(before)).Length);
        }

        [Fact]
        public void CancelledFirstPickIsAskedOnceMore()
        {
            ObjectId[] before = Host.ModelSpace();
            // The second answer fills the same prompt as in the first test; the third, empty,
            // cancels the first pick, which is asked again and takes 5,6; the last empty line
            // takes the default rotation, 0.
            Host.Run(new Commands()._cmdPngIn, Image3x3(), "", "", "5,6", "");
            BlockReference br = Placed(before);
            Assert.Equal(new Point3d(5, 6, 0), br.Position);
            Assert.Equal(0.0, br.Rotation);
        }

        [Fact]
        public void GetExtensionFiltersByType()
        {
            // All five types come back for *, in this order; a type matches in any case, and an
            // unknown one gives an empty result.
            Assert.Equal(new[] { "bmp", "jpg", "png", "gif", "tif" }, Tool.GetExtension("*").Select(e => e.Extension));
            Assert.Equal("TIF-Grafik", Tool.GetExtension("Tif").Single().Description);
            Assert.Empty(Tool.GetExtension("xls"));
        }
    }
}
