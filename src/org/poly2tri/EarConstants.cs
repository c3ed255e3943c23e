/*
 * Shared numeric constants: EPSILON is the collinearity tolerance used by orient2d, and PI_2 and
 * PI_3div4 hold values named for π/2 and 3π/4.
 */
namespace org.poly2tri
{
    public class EarConstants
    {
        public EarConstants()
        {
        }
        public static float kAlpha = 0.3f;
        public static double EPSILON = 1e-12;
        public static double PI_2 = 1.5707963705062866;
        public static double PI_3div4 = 2.35619455575943;
    }
}
