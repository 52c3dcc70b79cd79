// Stand-in for the CAD host program (not the real host): opens one drawing, loads the plug-in
// named on the command line, runs the commands named on standard input and, at the end of input,
// prints what the drawing shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: AutoCAD.exe PLUGIN.dll");
                return 2;
            }
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Type[] types = Assembly.LoadFrom(args[0]).GetExportedTypes();
            IExtensionApplication[] apps = types
                .Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (IExtensionApplication)Activator.CreateInstance(t)).ToArray();
            foreach (IExtensionApplication app in apps) app.Initialize();

            string name;
            while ((name = Application.DocumentManager.MdiActiveDocument.Editor.Ask("\nCommand: ", text => true, true)) != null)
            {
                if (name.Length == 0) continue;
                MethodInfo command = types.SelectMany(t => t.GetMethods())
                    .FirstOrDefault(m => m.GetCustomAttributes<CommandMethodAttribute>()
                        .Any(a => string.Equals(a.GlobalName, name, StringComparison.OrdinalIgnoreCase)));
                if (command == null)
                {
                    Console.Write("\nUnknown command \"" + name + "\".");
                    continue;
                }
                try
                {
                    // Each call of an instance command gets a new object of its class; AutoCAD
                    // keeps one instance per document and reuses it.
                    command.Invoke(command.IsStatic ? null : Activator.CreateInstance(command.DeclaringType), null);
                }
                catch (TargetInvocationException e)
                {
                    Console.Write("\n" + e.InnerException.Message);
                }
            }
            foreach (IExtensionApplication app in apps) app.Terminate();
            List(db);
            return 0;
        }

        private static void List(Database db)
        {
            Transaction tr = db.TransactionManager.StartTransaction();
            Console.WriteLine();
            Console.WriteLine("Model space:");
            foreach (ObjectId id in (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead))
            {
                BlockReference br = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
                BlockTableRecord block = (BlockTableRecord)tr.GetObject(br.BlockTableRecord, OpenMode.ForRead);
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Block reference {0} at {1}, rotation {2:0.###} degrees, scale {3}, layer {4}",
                    block.Name, br.Position, br.Rotation * 180.0 / Math.PI, br.ScaleFactors, ((SymbolTableRecord)tr.GetObject(br.LayerId, OpenMode.ForRead)).Name));
                foreach (ObjectId part in block)
                {
                    Solid solid = (Solid)tr.GetObject(part, OpenMode.ForRead);
                    Console.WriteLine("  Solid " + string.Join(" ", Enumerable.Range(0, 4).Select(i => solid.GetPointAt(i))) + ", colour " + solid.Color);
                }
            }
        }
    }
}
