// Plain stand-in for Unity's Rect: public x, y, width, height fields with the derived
// xMin/xMax/yMin/yMax.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
        {
            return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
        }

        // Setting a min edge moves that edge and keeps the opposite one in place.
        [JsonIgnore]
        public float xMin
        {
            // In Unity, xMin and yMin always return x and y, and xMax and yMax always return x +
            // width and y + height; in this stub the getters return the smaller and larger edge.
            // With a negative width or height the results differ from Unity, and so do the
            // setters, which read the old max.
            get { return Math.Min(x, x + width); }
            set { float oldMax = xMax; x = value; width = oldMax - x; }
        }

        [JsonIgnore]
        public float yMin
        {
            get { return Math.Min(y, y + height); }
            set { float oldMax = yMax; y = value; height = oldMax - y; }
        }

        [JsonIgnore]
        public float xMax
        {
            get { return Math.Max(x, x + width); }
            set { width = value - x; }
        }

        [JsonIgnore]
        public float yMax
        {
            get { return Math.Max(y, y + height); }
            set { height = value - y; }
        }

        public bool Equals(Rect other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
        }

        public override bool Equals(object other)
        {
            return other is Rect && Equals((Rect)other);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})",
                x, y, width, height);
        }
    }
}
