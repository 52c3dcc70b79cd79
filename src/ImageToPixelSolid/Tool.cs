/*
 * Imports a raster image into the AutoCAD drawing as flat Solid entities, one square per drawing
 * unit for each pixel, with vertical runs of equal colour merged into one solid. RunTool(filter)
 * picks the file through an open-file dialog and _RunTool(filter) asks for the path on the command
 * line. Both hand the path to RunTool(filter, file), which loads the bitmap, offers to shrink it
 * below 250000 pixels, asks whether white pixels are drawn, and builds the solids with
 * GetImageSolids. The solids become the content of a new anonymous block. BlockRefJig then drags
 * its reference to an insertion point, BlockJigRotate sets its angle, and the reference is
 * appended to the current space, all using the editor, database and document held by mInitialize
 * after acMain._myInit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using frmsExtensions;
using acMain;
using AcObjectExtensions;
using ImageToPixelSolid.ToolMain;

namespace ImageToPixelSolid
{
    /// <summary>
    /// Holds the static import commands, so callers reach it without creating an instance.
    /// </summary>
    class Tool : acMain.acMain
    {

        /// <summary>
        /// Maps each extension to its dialog description; it is built once and then kept for later
        /// calls.
        /// </summary>
        private static Dictionary<string, string> _ExtensionsForGrafik;

        /// <summary>
        /// The null check makes repeated calls harmless, which matters because every RunTool
        /// overload calls it and Dictionary.Add throws on a duplicate key.
        /// </summary>
        internal static void extendedInit()
        {
            if (_ExtensionsForGrafik == null)
            {
                _ExtensionsForGrafik = new Dictionary<string, string>();

                _ExtensionsForGrafik.Add("bmp", "Bitmaps");
                _ExtensionsForGrafik.Add("jpg", "Jpeg-Bilddatei");
                _ExtensionsForGrafik.Add("png", "PNG-Bild");
                _ExtensionsForGrafik.Add("gif", "GIF-Grafik");
                _ExtensionsForGrafik.Add("tif", "TIF-Grafik");
            }
        }

        /// <summary>
        /// "*" returns all five formats in the order bmp, jpg, png, gif, tif. Any other filter is
        /// matched case-insensitively through ToUpper against one name, and an unknown name gives
        /// an empty list. A null filter fails the "*" test and then throws on ToUpper.
        /// </summary>
        internal static List<FileExtension> GetExtension(string _Filter)
        {

            List<FileExtension> fl = new List<FileExtension>();

            if (_Filter == "*" || _Filter.ToUpper() == "BMP") fl.Add(new FileExtension("bmp", "Bitmaps"));
            if (_Filter == "*" || _Filter.ToUpper() == "JPG") fl.Add(new FileExtension("jpg", "Jpeg-Bilddatei"));
            if (_Filter == "*" || _Filter.ToUpper() == "PNG") fl.Add(new FileExtension("png", "PNG-Bild"));
            if (_Filter == "*" || _Filter.ToUpper() == "GIF") fl.Add(new FileExtension("gif", "GIF-Grafik"));
            if (_Filter == "*" || _Filter.ToUpper() == "TIF") fl.Add(new FileExtension("tif", "TIF-Grafik"));

            return fl;
        }

        public static void RunTool(string _Filter)
        {
            acMain.acMain._myInit();
            extendedInit();

            Assembly myAssembly = Assembly.GetExecutingAssembly();

            List<FileExtension> fl = GetExtension(_Filter);

            // --- Now, prompt the user ---
            string _selectedFile = StandardDialogs.dtOpenFileDialog(myAssembly, fl);

            // An empty string is taken to mean the dialog gave no choice, so the command ends
            // without a message.
            if (_selectedFile == "") return;

            // A path that does not exist also ends the command silently, unlike the command-line
            // variant.
            if (!File.Exists(_selectedFile)) return;

            RunTool(_Filter, _selectedFile);

        }

        /// <summary>
        /// Command-line variant that asks for the path as text instead of showing a dialog.
        /// </summary>
        public static void _RunTool(string _Filter)
        {
            acMain.acMain._myInit();
            extendedInit();

            // ask the user for the file
            PromptStringOptions pso = new PromptStringOptions("\nZu importierende " + _Filter.ToUpper() + "-Datei: ");
            // Spaces are allowed because a space would otherwise end the input and cut Windows
            // paths that contain one.
            pso.AllowSpaces = true;
            PromptResult pr = mInitialize._ed.GetString(pso);
            // Escape or any other non-OK status ends the command without a message.
            if (pr.Status != PromptStatus.OK) return;

            string _selectedFile = pr.StringResult;

            if (!File.Exists(_selectedFile))
            {
                mInitialize._ed.WriteMessage("\nDatei nicht gefunden!");
            }
            else RunTool(_Filter, _selectedFile);
        }

        /// <summary>
        /// Does the actual work. Every exit after loading disposes _Image, because Image.FromFile
        /// keeps the file locked until the image is disposed.
        /// </summary>
        public static void RunTool(string _Filter, string _selectedFile)
        {
            acMain.acMain._myInit();
            extendedInit();

            System.Drawing.Image _Image = System.Drawing.Image.FromFile(_selectedFile);
            Bitmap _bmp = (Bitmap)_Image;

            // --- Check if image size is supported ---

            int _Size = _bmp.Height * _bmp.Width;

            // Each pass removes a tenth of each side by integer division, keeping roughly the
            // aspect ratio until the pixel count is at most 250000. For 1000x1000 the sides go
            // 900, 810, 729, 657, 592, 533, 480, which stops at 230400 pixels.
            int _SizeResized = _Size;
            int _HeightResized = _bmp.Height;
            int _WidthResized = _bmp.Width;

            while (_SizeResized > 250000)
            {
                _HeightResized = _HeightResized - _HeightResized / 10;
                _WidthResized = _WidthResized - _WidthResized / 10;
                _SizeResized = _HeightResized * _WidthResized;
            }



            // The question is asked only when the original exceeds the limit. _Size is the raw
            // pixel count, and smaller images go straight on.
            if (_Size > 250000)
            {
                PromptResult _pr = mInitialize._ed.dtGetYesNo("\nDas Ergebnis umfasst " + _Size + " Solids.\n\nDas Programm reduziert die Auflösung auf " + _SizeResized + " Pixel. Vorgang fortsetzen?", true);
                // Only the exact answer "Ja" resizes; any other result, including a cancel, falls
                // to the abort branch.
                if (_pr.StringResult == "Ja")
                {
                    try
                    {


                        // The new bitmap keeps the source pixel format, except that an indexed
                        // one (GIF, 8-bit BMP) cannot give a Graphics object and becomes 32-bit ARGB.
                        Bitmap ResizedImage = new Bitmap(_WidthResized, _HeightResized, (_bmp.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : _bmp.PixelFormat);

                        // Drawing into the new bitmap through Graphics performs the scaling.
                        Graphics gr = Graphics.FromImage(ResizedImage);
                        Rectangle imageQuadrilatero = new Rectangle(0, 0, ResizedImage.Width, ResizedImage.Height);
                        ImageAttributes Attributes = new ImageAttributes();
                        // TileFlipXY mirrors edge pixels when the filter samples past the border,
                        // so the resized image gets no dark or transparent seam along its edges.
                        Attributes.SetWrapMode(WrapMode.TileFlipXY);

                        //Imposto proprietà per miglior qualità immagine ridotta
                        gr.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        // Half offset aligns pixel centres for the scaling, and SourceCopy writes
                        // source values directly instead of blending them with the empty target.
                        gr.PixelOffsetMode = PixelOffsetMode.Half;
                        gr.CompositingMode = CompositingMode.SourceCopy;

                        //Disegno la nuova immagine
                        gr.DrawImage(_bmp, imageQuadrilatero, 0, 0, _bmp.Width, _bmp.Height, GraphicsUnit.Pixel, Attributes);
                        // Graphics and attributes are released before the resized bitmap is read
                        // pixel by pixel.
                        gr.Dispose();
                        Attributes.Dispose();

                        // From here _bmp is the resized copy, while _Image still holds the loaded
                        // file for disposal.
                        _bmp = ResizedImage;

                    }
                    catch (System.Exception ex)
                    {
                        // Any failure during resizing shows the message, releases the file and
                        // ends without drawing.
                        System.Windows.Forms.MessageBox.Show(ex.Message, "Abbruch", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _Image.Dispose();
                        return;
                    }
                }
                else
                {
                    // A declined resize aborts completely, because oversized images are not drawn
                    // at full size.
                    System.Windows.Forms.MessageBox.Show("Bild wird nicht erzeugt!", "Abbruch", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _Image.Dispose();
                    return;
                }
            }

            // get if the white pixels should be drawn
            PromptResult _prDrawWhitePixel = mInitialize._ed.dtGetYesNo("\nWeiße Pixel Zeichnen?", false);
            // Cancelling this question still releases the file before returning.
            if (_prDrawWhitePixel.Status != PromptStatus.OK) { _Image.Dispose(); return; }

            // Only an explicit "Nein" suppresses white, so the flag is true when white pixels are
            // skipped.
            bool _NoDrawWhitePixel = _prDrawWhitePixel.StringResult == "Nein";

            // The solids themselves go on layer "0"; the block reference later takes the current
            // layer.
            List<Solid> _ImageSolids = GetImageSolids(_bmp, "0", _NoDrawWhitePixel);
            // The pixels are read, so the file is released.
            _Image.Dispose();

            // An empty list, such as an all-white image with white suppressed, creates no block at
            // all.
            if (_ImageSolids.Count > 0)
            {
                // The block definition and the reference share this transaction, so nothing is
                // saved unless Commit is reached.
                using (Transaction myT = mInitialize._db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The block table is opened for write because a new record is added to it.
                        BlockTable bt = (BlockTable)myT.GetObject(mInitialize._db.BlockTableId, OpenMode.ForWrite);
                        BlockTableRecord btr = new BlockTableRecord();
                        // The name "*U" makes the record an anonymous block, and AutoCAD gives it
                        // a numbered *U name.
                        btr.Name = "*U";
                        bt.Add(btr);
                        // Registering the record lets the transaction manage it like the solids
                        // appended after it.
                        myT.AddNewlyCreatedDBObject(btr, true);

                        foreach (Solid _Solid in _ImageSolids)
                        {
                            btr.dtAppendEntity(myT, _Solid);
                        }


                        // The id is read before closing, because the jig needs the record's
                        // ObjectId afterwards.
                        ObjectId _BtrId = btr.ObjectId;

                        bt.Close();
                        btr.Close();


                        //***Create a BlockReference with BlockRefJig***
                        BlockTableRecord space = mInitialize._db.dtGetCurrentSpace(myT);

                        Point3d referencePoint = new Point3d(0.0, 0.0, 0.0);

                        // The reference is not yet in the database; the jigs only preview it until
                        // it is appended.
                        BlockReference br = new BlockReference(referencePoint, _BtrId);

                        BlockRefJig brJig = new BlockRefJig(br);
                        PromptResult pr = mInitialize._ed.Drag(brJig);

                        // A cancelled first drag is retried once. If the second drag is not OK, no
                        // reference is inserted, but the anonymous block definition is still
                        // committed.
                        if (pr.Status == PromptStatus.Cancel)
                        {
                            pr = mInitialize._ed.Drag(brJig);
                        }
                        if (pr.Status == PromptStatus.OK)
                        {
                            //***Turn to BlockReference***

                            BlockJigRotate jig = new BlockJigRotate(br, "\nDrehwinkel: ");
                            PromptResult pr2 = mInitialize._ed.Drag(jig);

                            if (pr2.Status == PromptStatus.OK)
                            {
                                // Adding the block reference to the current space

                                space.AppendEntity(jig.GetEntity());
                                myT.AddNewlyCreatedDBObject(jig.GetEntity(), true);

                                //assign layer
                                using (BlockReference _BlockReferenceRotated = br)
                                {
                                    // Rotation is taken from the last sampled angle, and the scale
                                    // 1 keeps one drawing unit per pixel. These changes are made
                                    // inside the open transaction, so the commit saves them.
                                    br.Rotation = jig.mActualRotation;
                                    br.ScaleFactors = new Scale3d(1, 1, 1);

                                    // Clayer is the drawing's current layer at insertion time.
                                    br.LayerId = mInitialize._db.Clayer;
                                }

                                // Queues a graphics flush so the new reference is shown once the
                                // command finishes.
                                mInitialize._doc.TransactionManager.QueueForGraphicsFlush();
                            }
                        }

                        space.Close();


                        myT.Commit();

                    }
                    finally { }
                }
            }
        }

        /// <summary>
        /// Walks the bitmap column by column, left to right and each column top to bottom, making a
        /// unit square per pixel centred at (x, Height - y). Consecutive pixels of equal colour in
        /// a column are merged into one taller solid. The solids returned are not yet in any
        /// database.
        /// </summary>
        private static List<Solid> GetImageSolids(Bitmap _bmp, string _Layer, bool _NoDrawWhitePixel)
        {
            ObjectId LayerId = ObjectId.Null;

            using (Transaction myT = mInitialize._db.TransactionManager.StartTransaction())
            {
                // The layer id is resolved in its own short transaction so the solids built below
                // can carry it.
                LayerId = mInitialize._db.dtGetLayerTableRecord(myT, _Layer, true);
                myT.Commit();
            }

            List<Solid> _Solids = new List<Solid>();

            // True right after a skipped white pixel, so the next drawn pixel starts a new solid
            // instead of stretching the previous one across the gap.
            bool _LastPixelSkipped = false;

            for (int x = 0; x < _bmp.Width; x++)
            {
                // The inner loop runs over y, which makes neighbouring pixels of a column arrive
                // one after another so they can be merged.
                for (int y = 0; y < _bmp.Height; y++)
                {
                    //*** Get color from pixel ***
                    System.Drawing.Color _Color = _bmp.GetPixel(x, y);

                    // --- Don't draw white pixels if option chosen ---
                    if (_NoDrawWhitePixel && _Color.Name == "ffffffff")
                    {
                        // A white pixel. Don't draw it. 
                        _LastPixelSkipped = true;
                    }
                    else
                    {
                        Autodesk.AutoCAD.Colors.Color _ColorAcad = _Color.dtConvertToAcColor();

                        // Bitmap rows count downward but drawing Y grows upward. The top row y=0
                        // gets the highest value, Height, and the bottom row gets 1.
                        int _RevY = _bmp.Height - y;

                        //******
                        Point3d PSW = new Point3d(x - 0.5, _RevY - 0.5, 0);
                        // The Solid vertices are given as SW, SE, NW, NE because AutoCAD joins the
                        // third and fourth corners crosswise; that order fills the square instead
                        // of drawing a bow-tie. For x=3 in a 10-high image, row y=0 spans x 2.5 to
                        // 3.5 and y 9.5 to 10.5.
                        Point3d PSE = new Point3d(x + 0.5, _RevY - 0.5, 0);
                        Point3d PNE = new Point3d(x + 0.5, _RevY + 0.5, 0);
                        Point3d PNW = new Point3d(x - 0.5, _RevY + 0.5, 0);

                        // *** Create a Solid ***
                        Solid GeneratedSolid = new Solid(PSW, PSE, PNW, PNE);
                        GeneratedSolid.LayerId = LayerId;
                        GeneratedSolid.Color = _ColorAcad;

                        // --- Check if we have to draw the next pixel ---
                        if (y == 0 || _LastPixelSkipped)
                        {
                            // We are in the first row. Add the pixel....
                            _Solids.Add(GeneratedSolid);
                        }
                        else
                        {
                            // The last solid in the list is the pixel just above in the same
                            // column. The y == 0 test keeps a new column from extending the last
                            // solid of the previous one.
                            Solid _Solid = _Solids[_Solids.Count - 1];
                            // --- Compare the colors. If the match, we update the solid ---
                            if (_Solid.Color == _ColorAcad)
                            {
                                // The two solids have the saame color. Update the first and add him again ;-)
                                _Solids.RemoveAt(_Solids.Count - 1);
                                // Points 0 and 1 are the bottom edge, so moving them down to this
                                // pixel's bottom lengthens the solid. Two red pixels at y=0 and
                                // y=1 in a 10-high image give one solid from y 8.5 to 10.5.
                                _Solid.SetPointAt(0, PSW);
                                _Solid.SetPointAt(1, PSE);
                                _Solids.Add(_Solid);
                            }
                            else // Colors are diffentent. We'll add the nex solid
                            {
                                _Solids.Add(GeneratedSolid);
                            }
                        }

                        // --- Set the flag anyway ---
                        _LastPixelSkipped = false;
                    }
                }
            }

            return _Solids;
        }

    }

    // *** Class for position and rotation ***
    public class BlockJigRotate : EntityJig
    {
        /// <summary>
        /// mActualRotation is the latest angle sampled and is read by RunTool after the drag;
        /// mRotation is the angle last applied to the entity.
        /// </summary>
        public double mRotation;
        public double mActualRotation;
        /// <summary>
        /// The default message is used only by the one-argument constructor; the others replace it.
        /// </summary>
        public string mMessage = "\nEnter insert point: ";
        public Transaction _tr;

        /// <summary>
        /// Base point of the rubber-band line for the angle prompt, fixed at construction.
        /// </summary>
        public Point3d _brPosition = new Point3d();

        /// <summary>
        /// Every constructor copies position and rotation at construction time, so the reference
        /// must already be placed before the jig is built.
        /// </summary>
        public BlockJigRotate(BlockReference br) : base(br)
        {
            _brPosition = br.Position;
            mRotation = br.Rotation;
        }

        public BlockJigRotate(BlockReference br, string _message) : base(br)
        {
            _brPosition = br.Position;
            mRotation = br.Rotation;
            mMessage = _message;
        }

        public BlockJigRotate(BlockReference br, string _message, Transaction tr)
            : base(br)
        {
            _tr = tr;
            _brPosition = br.Position;
            mRotation = br.Rotation;
            mMessage = _message;

        }
        //Sampler for prompt
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // The angle is measured from the block's insertion point. The default is 0, and a
            // plain Enter is accepted as a response.
            JigPromptAngleOptions jpr = new JigPromptAngleOptions();
            jpr.BasePoint = _brPosition;
            jpr.UseBasePoint = true;
            jpr.DefaultValue = 0.0;
            jpr.UserInputControls = Autodesk.AutoCAD.EditorInput.UserInputControls.Accept3dCoordinates | Autodesk.AutoCAD.EditorInput.UserInputControls.NullResponseAccepted;
            jpr.Message = mMessage;
            PromptDoubleResult ppr = prompts.AcquireAngle(jpr);

            // Returning NoChange for an unchanged angle avoids redrawing the preview on every
            // mouse event.
            if (mActualRotation == ppr.Value)
            {
                return SamplerStatus.NoChange;
            }
            else
            {
                mActualRotation = ppr.Value;
                return SamplerStatus.OK;
            }
        }
        //Update an entity
        protected override bool Update()
        {
            // Applies the sampled angle to the previewed reference; an exception makes Update
            // report failure to the drag.
            mRotation = mActualRotation;

            try
            {
                ((BlockReference)Entity).Rotation = mRotation;
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        //Get entity from an object outside a class
        public Entity GetEntity()
        {
            // Entity is protected on EntityJig, so this exposes the jigged reference for appending
            // to the drawing.
            return Entity;
        }
    }

    /// <summary>
    /// Jig that moves a block reference's insertion point with the cursor before it is added to the
    /// drawing.
    /// </summary>
    class BlockRefJig : EntityJig
    {
        /// <summary>
        /// mActualPoint starts at the origin, so a first sample at the origin reports no change.
        /// </summary>
        Point3d mPosition;
        Point3d mActualPoint;


        public BlockRefJig(BlockReference br) : base(br) { mPosition = br.Position; }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jpo = new JigPromptPointOptions();
            // 3D coordinates are accepted as input, and the prompt shows the German text for
            // insertion point.
            jpo.UserInputControls = Autodesk.AutoCAD.EditorInput.UserInputControls.Accept3dCoordinates | Autodesk.AutoCAD.EditorInput.UserInputControls.NoNegativeResponseAccepted | Autodesk.AutoCAD.EditorInput.UserInputControls.NoZeroResponseAccepted;
            jpo.Message = "\nEinfügepunkt: ";
            PromptPointResult ppr = prompts.AcquirePoint(jpo);
            // An unchanged cursor point returns NoChange so the preview is not redrawn needlessly.
            if (mActualPoint == ppr.Value)
            {
                return SamplerStatus.NoChange;
            }
            else
            {
                mActualPoint = ppr.Value;
                return SamplerStatus.OK;
            }
        }



        /// <summary>
        /// Moves the previewed reference to the sampled point; any exception reports failure to the
        /// drag.
        /// </summary>
        protected override bool Update()
        {
            // assign values from the sampler()
            mPosition = mActualPoint;

            // update the current entity
            try
            {
                ((BlockReference)Entity).Position = mPosition;
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Exposes the protected Entity, matching the accessor on BlockJigRotate.
        /// </summary>
        public Entity GetEntity()
        {
            return Entity;
        }
    }

}
