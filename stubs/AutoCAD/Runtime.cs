// Stand-in for the CAD host's .NET API (not the real host): runtime attributes, geometry and
// colours, with only the members that the plug-in calls.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; private set; }
        public string LocalizedNameId { get; set; }
        public string GroupName { get; set; }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) : this() { X = x; Y = y; Z = z; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
        public static bool operator ==(Point3d a, Point3d b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Point3d a, Point3d b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Point3d && this == (Point3d)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode(); }
        public override string ToString() { return FormattableString.Invariant($"({X},{Y},{Z})"); }
    }

    public struct Scale3d
    {
        public Scale3d(double x, double y, double z) : this() { X = x; Y = y; Z = z; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
        public override string ToString() { return FormattableString.Invariant($"({X},{Y},{Z})"); }
    }
}

namespace Autodesk.AutoCAD.Colors
{
    /// <summary>
    /// Holds only red, green and blue, so every colour here is a true colour; AutoCAD's Color also
    /// carries a colour method such as ByLayer or an index colour.
    /// </summary>
    public sealed class Color
    {
        private Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; private set; }
        public byte Green { get; private set; }
        public byte Blue { get; private set; }

        public static Color FromColor(System.Drawing.Color color) { return new Color(color.R, color.G, color.B); }

        public static bool operator ==(Color a, Color b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
            return a.Red == b.Red && a.Green == b.Green && a.Blue == b.Blue;
        }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj as Color; }
        public override int GetHashCode() { return (Red << 16) | (Green << 8) | Blue; }
        public override string ToString() { return Red + "," + Green + "," + Blue; }
    }
}
