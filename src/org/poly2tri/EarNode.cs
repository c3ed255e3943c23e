using System;

namespace org.poly2tri
{
    public class EarNode
    {
        public EarPoint point;
        public EarTriangle triangle;
        public EarNode prev, next;
        public float value;

        /// <summary>
        /// point must be non-null, because point.x is read here. value is not refreshed if point
        /// changes later.
        /// </summary>
        public EarNode(EarPoint point = null, EarTriangle triangle = null)
        {
            this.point = point;
            this.triangle = triangle;
            this.value = point.x;
        }

        /// <summary>
        /// Needs both neighbours. Gives the signed angle from the next edge to the prev edge, in
        /// the range -π to π.
        /// </summary>
        public float holeAngle
        {
            /* Complex plane
             * ab = cosA +i*sinA
             * ab = (ax + ay*i)(bx + by*i) = (ax*bx + ay*by) + i(ax*by-ay*bx)
             * atan2(y,x) computes the principal value of the argument function
             * applied to the complex number x+iy
             * Where x = ax*bx + ay*by
             *       y = ax*by - ay*bx
             */
            get
            {
                float ax = next.point.x - point.x;
                float ay = next.point.y - point.y;
                float bx = prev.point.x - point.x;
                float by = prev.point.y - point.y;
                return (float)Math.Atan2((double)(ax * by - ay * bx), (double)(ax * bx + ay * by));
            }
        }
        public float basinAngle
        {
            get
            {
                // Needs two following nodes; this is the direction from next.next back to this
                // point.
                return (float)Math.Atan2((double)(point.y - next.next.point.y),  (double)(point.x - next.next.point.x));
            }
        }
    }
}
