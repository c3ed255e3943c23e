/*
 * Records the three front nodes that bound a basin, plus its width and whether its left side is
 * higher; clear resets every field so one instance can be reused.
 */
namespace org.poly2tri
{
    public class Basin
    {
        public EarNode left_node;
        public EarNode bottom_node;
        public EarNode right_node;
        public float width;
        public bool left_highest;

        public Basin()
        {
        }

        public void clear()
        {
            left_node = null;
            bottom_node = null;
            right_node = null;
            width = 0.0f;
            left_highest = false;
        }
    }
}
