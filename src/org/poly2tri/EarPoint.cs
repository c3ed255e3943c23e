using System.Collections.Generic;

namespace org.poly2tri
{
    public class EarPoint
    {
        public float x;
        public float y;

        /// <summary>
        /// Edges whose upper end (q) is this point; EarEdge registers itself here.
        /// </summary>
        public List<EarEdge> edge_list = new List<EarEdge>();

        public EarPoint(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public bool equals(EarPoint other)
        {
            return other != null && x == other.x && y == other.y;
        }

        /// <summary>
        /// Keeps the first of each run of equal points, in list order.
        /// </summary>
        public static List<EarPoint> getUniqueList(List<EarPoint> points)
        {
            List<EarPoint> unique = new List<EarPoint>();
            foreach (EarPoint point in points)
            {
                if (!unique.Exists(p => p.equals(point)))
                {
                    unique.Add(point);
                }
            }
            return unique;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
