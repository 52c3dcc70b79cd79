// Stand-in for the CAD host's .NET API (not the real host): one drawing held in memory, its
// symbol tables, entities and transactions, with only the members that the plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Microsoft.Win32;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }

    /// <summary>Names an object of the drawing; Null until the object joins the drawing.</summary>
    public struct ObjectId
    {
        internal DBObject Target;
        public static readonly ObjectId Null = new ObjectId();
        public static bool operator ==(ObjectId a, ObjectId b) { return ReferenceEquals(a.Target, b.Target); }
        public static bool operator !=(ObjectId a, ObjectId b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is ObjectId && this == (ObjectId)obj; }
        public override int GetHashCode() { return Target == null ? 0 : Target.GetHashCode(); }
    }

    public abstract class DBObject : IDisposable
    {
        public ObjectId ObjectId { get; private set; }
        internal ObjectId Join() { ObjectId = new ObjectId { Target = this }; return ObjectId; }
        // Closing or disposing an object leaves it in the drawing.
        public void Close() { }
        public void Dispose() { }
    }

    public abstract class Entity : DBObject
    {
        public ObjectId LayerId { get; set; }
        public Colors.Color Color { get; set; }
    }

    public class Solid : Entity
    {
        private readonly Point3d[] _points;
        public Solid(Point3d point1, Point3d point2, Point3d point3, Point3d point4)
        {
            _points = new[] { point1, point2, point3, point4 };
        }
        public void SetPointAt(int index, Point3d value) { _points[index] = value; }
        public Point3d GetPointAt(int index) { return _points[index]; }
    }

    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
            ScaleFactors = new Scale3d(1, 1, 1);
        }
        public Point3d Position { get; set; }
        /// <summary>Radians.</summary>
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; }
        public ObjectId BlockTableRecord { get; private set; }
    }

    public class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class LayerTableRecord : SymbolTableRecord { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> _entities = new List<ObjectId>();
        public ObjectId AppendEntity(Entity entity)
        {
            _entities.Add(entity.Join());
            return entity.ObjectId;
        }
        public IEnumerator<ObjectId> GetEnumerator() { return _entities.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SymbolTable : DBObject
    {
        private readonly Dictionary<string, SymbolTableRecord> _records =
            new Dictionary<string, SymbolTableRecord>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Throws for a name that the table doesn't hold.</summary>
        public ObjectId this[string key] { get { return _records[key].ObjectId; } }

        public virtual ObjectId Add(SymbolTableRecord value)
        {
            _records.Add(value.Name, value);
            return value.Join();
        }
    }

    public class LayerTable : SymbolTable { }

    public class BlockTable : SymbolTable
    {
        private int _anonymous;
        /// <summary>A record named "*U" gets a unique anonymous name: *U1, *U2, ...</summary>
        public override ObjectId Add(SymbolTableRecord value)
        {
            if (value.Name == "*U") value.Name = "*U" + ++_anonymous;
            return base.Add(value);
        }
    }

    public class Transaction : IDisposable
    {
        /// <summary>
        /// Ignores the open mode and returns the object the id names, or null for ObjectId.Null;
        /// AutoCAD opens the object under the transaction and throws for a null id.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode) { return id.Target; }
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        public void Commit() { }
        /// <summary>
        /// Changes are live as soon as they are made, and disposing without Commit keeps them;
        /// AutoCAD aborts an uncommitted transaction on dispose and undoes its changes.
        /// </summary>
        public void Dispose() { }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction() { return new Transaction(); }
        /// <summary>There is no screen to redraw.</summary>
        public void QueueForGraphicsFlush() { }
    }

    public class Database
    {
        public Database()
        {
            LayerTableId = new LayerTable().Join();
            BlockTableId = new BlockTable().Join();
            TextStyleTableId = new SymbolTable().Join();
            LinetypeTableId = new SymbolTable().Join();
            RegAppTableId = new SymbolTable().Join();
            DimStyleTableId = new SymbolTable().Join();
            ViewportTableId = new SymbolTable().Join();
            ViewTableId = new SymbolTable().Join();
            UcsTableId = new SymbolTable().Join();
            Clayer = ((SymbolTable)LayerTableId.Target).Add(new LayerTableRecord { Name = "0" });
            CurrentSpaceId = ((SymbolTable)BlockTableId.Target).Add(new BlockTableRecord { Name = "*Model_Space" });
        }
        public TransactionManager TransactionManager { get; } = new TransactionManager();
        public ObjectId LayerTableId { get; private set; }
        public ObjectId BlockTableId { get; private set; }
        public ObjectId TextStyleTableId { get; private set; }
        public ObjectId LinetypeTableId { get; private set; }
        public ObjectId RegAppTableId { get; private set; }
        public ObjectId DimStyleTableId { get; private set; }
        public ObjectId ViewportTableId { get; private set; }
        public ObjectId ViewTableId { get; private set; }
        public ObjectId UcsTableId { get; private set; }
        public ObjectId CurrentSpaceId { get; private set; }
        public ObjectId Clayer { get; set; }
    }

    public class HostApplicationServices
    {
        public static HostApplicationServices Current { get; } = new HostApplicationServices();
        public static Database WorkingDatabase { get { return ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database; } }

        /// <summary>The host's key under HKEY_CURRENT_USER; it exists whenever it is asked for.</summary>
        public string RegistryProductRootKey
        {
            get
            {
                const string key = @"Software\HostStandIn\R1";
                Registry.CurrentUser.CreateSubKey(key).Dispose();
                return key;
            }
        }
    }
}
