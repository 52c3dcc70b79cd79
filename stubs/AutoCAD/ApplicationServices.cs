// Stand-in for the CAD host's .NET API (not the real host): the one open drawing.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        public Database Database { get; } = new Database();
        public Editor Editor { get; } = new Editor();
        public TransactionManager TransactionManager { get { return Database.TransactionManager; } }
    }

    public class DocumentCollection
    {
        // Null while no drawing is open, as when the host loads plug-ins at its start (tests set it).
        public Document MdiActiveDocument { get; internal set; } = new Document();
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}
