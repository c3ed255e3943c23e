/*
 * Keeps a doubly linked list of EarNodes from head to tail, ordered by x, with search_node
 * remembering the last hit. Each lookup walks left or right from there, so nearby successive
 * queries stay short.
 */
using System;


namespace org.poly2tri
{
    public class AdvancingFront
    {
        public EarNode head;
        public EarNode tail;
        public EarNode search_node;

        /// <summary>
        /// Searches begin at the head.
        /// </summary>
        public AdvancingFront(EarNode head, EarNode tail)
        {
            search_node = this.head = head;
            this.tail = tail;
        }

        /// <summary>
        /// Returns the node whose value is at most x while the next node's value exceeds x, or null
        /// when x lies beyond either end. A hit also becomes the new starting point.
        /// </summary>
        public EarNode locateNode(float x)
        {
            EarNode node = search_node;

            // Walking left stops at the first node not greater than x; walking right stops at the
            // first node greater than x and returns its predecessor.
            if (x < node.value)
            {
                while ((node = node.prev) != null)
                {
                    if (x >= node.value)
                    {
                        search_node = node;
                        return node;
                    }
                }
            }
            else
            {
                while ((node = node.next) != null)
                {
                    if (x < node.value)
                    {
                        search_node = node.prev;
                        return node.prev;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the node holding exactly this point; null if the walk runs off the list, in which
        /// case search_node is left unchanged.
        /// </summary>
        public EarNode locatePoint(EarPoint point)
        {
            float px = point.x;
            EarNode node = this.search_node;
            float nx = node.point.x;

            // When x matches, only the current node and its two neighbours are checked, assuming
            // that equal-x nodes sit next to each other.
            if (px == nx)
            {
                if (!point.equals(node.point))
                {
                    // We might have two nodes with same x value for a short time
                    if (point.equals(node.prev.point))
                    {
                        node = node.prev;
                    }
                    else if (point.equals(node.next.point))
                    {
                        node = node.next;
                    }
                    else
                    {
                        // Thrown when none of the three nodes with this x holds the point.
                        throw new Exception("Invalid AdvancingFront.locatePoint call!");
                    }
                }
            }
            else if (px < nx)
            {
                while ((node = node.prev) != null)
                {
                    if (point.equals(node.point))
                    {
                        break;
                    }
                }
            }
            else
            {
                while ((node = node.next) != null)
                {
                    if (point.equals(node.point))
                    {
                        break;
                    }
                }
            }

            if (node != null)
            {
                search_node = node;
            }

            return node;
        }
    }
}
