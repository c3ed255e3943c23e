using System.Collections.Generic;

namespace org.poly2tri
{
    public class EarTriangle
    {
        /// <summary>
        /// The three corners, counter-clockwise, as the same EarPoint objects the polygon was given.
        /// </summary>
        public List<EarPoint> points = new List<EarPoint>(3);

        public EarTriangle(EarPoint a, EarPoint b, EarPoint c)
        {
            points.Add(a);
            points.Add(b);
            points.Add(c);
        }
    }
}
