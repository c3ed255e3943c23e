// Stand-in for the Unity engine: UnityEngine.Rect (x, y is the lower left corner).
using System;

namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) : this()
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public Vector2 position { get { return new Vector2(x, y); } }
        public Vector2 size { get { return new Vector2(width, height); } }
        /// <summary>
        /// Read-only and internal in this stub, while Unity's xMin, yMin, xMax and yMax are public
        /// and can be set.
        /// </summary>
        internal float xMin { get { return x; } }
        internal float yMin { get { return y; } }
        internal float xMax { get { return x + width; } }
        internal float yMax { get { return y + height; } }

        public bool Contains(Vector2 point) { return point.x >= x && point.x < xMax && point.y >= y && point.y < yMax; }

        public override string ToString() { return FormattableString.Invariant($"(x {x}, y {y}, {width} by {height})"); }
    }
}
