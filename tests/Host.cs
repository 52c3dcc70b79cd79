using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

// The tests share the host's one drawing and the console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageToPixelSolid.Tests
{
    internal static class Host
    {
        public static Database Db { get { return HostApplicationServices.WorkingDatabase; } }

        /// <summary>Runs a command with the given answer lines on standard input; returns what it wrote.</summary>
        public static string Run(Action command, params string[] answers)
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(string.Join("\n", answers) + "\n"));
            Console.SetOut(output);
            try { command(); }
            finally { Console.SetIn(oldIn); Console.SetOut(oldOut); }
            return output.ToString();
        }

        public static T Open<T>(ObjectId id) where T : DBObject
        {
            using (Transaction tr = Db.TransactionManager.StartTransaction())
                return (T)tr.GetObject(id, OpenMode.ForRead);
        }

        public static ObjectId[] ModelSpace() { return Open<BlockTableRecord>(Db.CurrentSpaceId).ToArray(); }
    }
}
