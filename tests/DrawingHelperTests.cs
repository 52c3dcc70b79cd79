/*
 * Checks the drawing helper extensions on the host's shared drawing: looking up records by table
 * and name, making a missing layer only when asked, and appending entities without adding one that
 * is already in the drawing.
 */
using System.Collections.Generic;
using AcObjectExtensions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace ImageToPixelSolid.Tests
{
    public class DrawingHelperTests
    {
        [Fact]
        public void MissingNameAnswersNullInEveryTable()
        {
            using (Transaction tr = Host.Db.TransactionManager.StartTransaction())
            {
                foreach (string table in new[] { "LAYER", "block", "STYLE", "LTYP", "APPID", "DIMSTYLE", "VIEWPORT", "VIEW", "UCS" })
                {
                    // For each of the nine table names, written in mixed case, a missing record
                    // gives ObjectId.Null where the last argument is false and null where it is
                    // true.
                    Assert.Equal(ObjectId.Null, (ObjectId)Host.Db.dtGetTableRecord(tr, table, "missing", false));
                    Assert.Null(Host.Db.dtGetTableRecord(tr, table, "missing", true));
                }
                // Record names match in any case: *model_space finds the model space record, and
                // the true argument returns that record opened.
                Assert.Equal(Host.Db.CurrentSpaceId, ((BlockTableRecord)Host.Db.dtGetTableRecord(tr, "BLOCK", "*model_space", true)).ObjectId);
            }
        }

        [Fact]
        public void MissingLayerIsCreatedOnlyWhenAsked()
        {
            using (Transaction tr = Host.Db.TransactionManager.StartTransaction())
            {
                Assert.Equal(ObjectId.Null, Host.Db.dtGetLayerTableRecord(tr, "Pixels", false));
                ObjectId created = Host.Db.dtGetLayerTableRecord(tr, "Pixels", true);
                Assert.NotEqual(ObjectId.Null, created);
                // A later lookup as PIXELS finds the same id, and the layer stays in the shared
                // drawing for later tests.
                Assert.Equal(created, Host.Db.dtGetLayerTableRecord(tr, "PIXELS", false));
            }
        }

        [Fact]
        public void EntityAlreadyInTheDrawingIsNotAppendedTwice()
        {
            using (Transaction tr = Host.Db.TransactionManager.StartTransaction())
            {
                BlockTableRecord space = Host.Db.dtGetCurrentSpace(tr);
                int count = Host.ModelSpace().Length;
                Point3d p = new Point3d();
                Solid first = new Solid(p, p, p, p), second = new Solid(p, p, p, p);
                ObjectId id = space.dtAppendEntity(tr, first);

                // The list holds one new solid and one already appended: ids come back in list
                // order, first keeps its id, and model space grows by two in all.
                List<ObjectId> ids = space.dtAppendEntity(tr, new List<Entity> { second, first });

                Assert.Equal(new[] { second.ObjectId, id }, ids);
                Assert.Equal(count + 2, Host.ModelSpace().Length);
            }
        }
    }
}
