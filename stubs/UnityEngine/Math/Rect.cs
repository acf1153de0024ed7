// Stand-in for the Unity engine: UnityEngine.Rect (2D rectangle: position x/y and width/height, with min/max edges and Contains).
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Rect source) { x = source.x; y = source.y; width = source.width; height = source.height; }

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
        {
            return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
        }

        public void Set(float left, float top, float newWidth, float newHeight) { x = left; y = top; width = newWidth; height = newHeight; }

        // The edges move independently: setting xMin keeps xMax where it was.
        [XmlIgnore] public float xMin { get { return x; } set { float oldMax = xMax; x = value; width = oldMax - x; } }
        [XmlIgnore] public float yMin { get { return y; } set { float oldMax = yMax; y = value; height = oldMax - y; } }
        [XmlIgnore] public float xMax { get { return x + width; } set { width = value - x; } }
        [XmlIgnore] public float yMax { get { return y + height; } set { height = value - y; } }

        [XmlIgnore] public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
        [XmlIgnore] public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
        [XmlIgnore] public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } set { x = value.x - width / 2f; y = value.y - height / 2f; } }
        [XmlIgnore] public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
        [XmlIgnore] public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }

        public bool Overlaps(Rect other)
        {
            return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
        }

        public static bool operator ==(Rect lhs, Rect rhs)
        {
            return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
        }

        public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

        public bool Equals(Rect other) { return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height); }
        public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
        public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
