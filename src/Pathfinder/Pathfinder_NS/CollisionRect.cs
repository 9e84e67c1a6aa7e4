/*
 * Holds axis-aligned obstacle rectangles in two singly linked chains that share the same nodes:
 * the NextR chain is kept in ascending iRight order and the NextB chain in ascending iBottom
 * order. AddRect inserts each new rectangle into both chains, and the two heads are what
 * Pathfinder's line tests walk, skipping ahead along whichever chain matches a segment's main
 * axis.
 */
namespace Pathfinder_NS
{
    public enum Face
    {
        None, Left, Top, Right, Bottom
    }
    public class CollisionRect
    {
        public long iLeft, iTop, iRight, iBottom;
        public CollisionRect NextR, NextB;

        /// <summary>
        /// A rectangle whose Gateway is the same object as the Pathfinder's GotoLocation is passed
        /// through by its line tests; iGatewayDestX and iGatewayDestY are stored here but not read
        /// by the path search.
        /// </summary>
        public Location Gateway;
        public long iGatewayDestX, iGatewayDestY;

        public CollisionRect()
        {
            NextR = NextB = null;

            Gateway = null;
            iGatewayDestX = iGatewayDestY = 0;
        }
    }

    public class CollisionRectList
    {
        public CollisionRect StartR, StartB;

        public CollisionRectList()
        {
            StartR = StartB = null;
        }

        public CollisionRect AddRect(long left, long top, long right, long bottom, 
            Location Gateway, long gatewayx, long gatewayy)
        {
            CollisionRect firstrect, secondrect, newrect = new CollisionRect();

            newrect.iLeft = left; newrect.iTop = top;
            newrect.iRight = right; newrect.iBottom = bottom;

            newrect.Gateway = Gateway;
            newrect.iGatewayDestX = gatewayx; newrect.iGatewayDestY = gatewayy;

            // The new rectangle goes before the first node whose iRight is at least the new right,
            // so it ties ahead of existing equal values; the walk is linear in the chain's length,
            // and the NextB insertion below follows the same rule.
            if (StartR == null)
            {
                StartR = newrect;
            }
            else if (StartR.iRight >= right)
            {
                newrect.NextR = StartR;
                StartR = newrect;
            }
            else
            {
                firstrect = StartR;
                while (firstrect.NextR != null && firstrect.NextR.iRight < right)
                    firstrect = firstrect.NextR;

                newrect.NextR = firstrect.NextR;
                firstrect.NextR = newrect;
            }

            if (StartB == null)
            {
                StartB = newrect;
            }
            else if (StartB.iBottom >= bottom)
            {
                newrect.NextB = StartB;
                StartB = newrect;
            }
            else
            {
                firstrect = StartB;
                while (firstrect.NextB != null && firstrect.NextB.iBottom < bottom)
                    firstrect = firstrect.NextB;

                newrect.NextB = firstrect.NextB;
                firstrect.NextB = newrect;
            }

            return newrect;
        }
    }
}
