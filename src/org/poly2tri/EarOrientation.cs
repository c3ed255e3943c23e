/*
 * Classifies three points by the sign of the 2D cross-product determinant.
 */
namespace org.poly2tri
{

    public class EarOrientation
    {
        public static int COLLINEAR = 0;
        public static int CW = 1;
        public static int CCW = -1;

        public EarOrientation()
        {
        }

        /// <summary>
        /// Example: pa = (0,0), pb = (1,0), pc = (0,1) gives detleft = 0 and detright = -1, so val
        /// = 1 → CCW.
        /// </summary>
        public static int orient2d(EarPoint pa, EarPoint pb, EarPoint pc)
        {
            float detleft = (pa.x - pc.x) * (pb.y - pc.y);
            float detright = (pa.y - pc.y) * (pb.x - pc.x);
            float val = detleft - detright;
            // Values within ±EPSILON count as collinear; a positive value maps to CCW (-1) and a
            // negative one to CW (1).
            if (val > -EarConstants.EPSILON && val < EarConstants.EPSILON)
            {
                return EarOrientation.COLLINEAR;
            }
            else if (val > 0)
            {
                return EarOrientation.CCW;
            }
            return EarOrientation.CW;
        }
    }
}
