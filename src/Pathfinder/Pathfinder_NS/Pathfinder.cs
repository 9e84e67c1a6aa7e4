/*
 * Finds a route from a start point to a goal around rectangular obstacles and turns it into
 * one-unit moves. After construction, SetupList builds one linked list of nodes: the start,
 * candidate points just outside rectangle corners, and the goal. Solve is then called repeatedly
 * until it returns true; it runs a best-first search over that list, kept ordered by distance so
 * far plus straight-line distance to the goal, with TestPath and LinesIntersect deciding which
 * points see each other. Step is then called with the mover's position each tick and follows the
 * route waypoint by waypoint.
 */
using System;

namespace Pathfinder_NS
{
    public class Pathfinder
    {
        /// <summary>
        /// ActiveStart heads the single node list; ActiveCurrent is the node Solve expands next
        /// and, later, the waypoint Step is heading for; ActiveGoal is the goal node, somewhere in
        /// the same list.
        /// </summary>
        public PathNode ActiveStart, ActiveCurrent, ActiveGoal;

        /// <summary>
        /// bAnalysisComplete turns true once Solve stops; bFoundSolution then tells whether the
        /// goal was reached.
        /// </summary>
        public bool bFoundSolution, bAnalysisComplete;

        /// <summary>
        /// Every node coordinate lies on a grid of spacing lStepLength, shifted so the start point
        /// is on it; lOffsetX and lOffsetY are the start's non-negative remainders.
        /// </summary>
        public long lStepLength, lOffsetX, lOffsetY;
        public long lStartX, lStartY, lGoalX, lGoalY;

        public Location GotoLocation;

        /// <summary>
        /// Step's state: iMajorDir is the code returned most of the time, iMinorDir the diagonal
        /// mixed in, fStepInterval the share of minor moves, and fStepTally the running sum that
        /// decides when one is due.
        /// </summary>
        public int iMajorDir, iMinorDir;
        public float fStepTally, fStepInterval;

        /// <summary>
        /// Heads of the NextR and NextB chains; TestPath's early skipping only holds if they stay
        /// ordered by iRight and iBottom as CollisionRectList.AddRect keeps them.
        /// </summary>
        public CollisionRect StartR, StartB;

        public Pathfinder(long stx, long sty, long endx, long endy, CollisionRect str, CollisionRect stb, Location gotoloc, long sl)
        {
            lStepLength = sl;

            lStartX = stx; lStartY = sty;
            // Adding sl before the second modulo keeps the remainder in 0..sl-1 for negative
            // coordinates: start x -3 with sl 8 gives -3, then 5, so the offset is 5. sl must be
            // positive, since a zero modulus throws DivideByZeroException.
            lOffsetX = ((lStartX % sl) + sl) % sl;
            lOffsetY = ((lStartY % sl) + sl) % sl;

            // Only the goal is snapped; the start lies on the grid by the way the offsets are
            // defined.
            lGoalX = RoundXDown(endx); lGoalY = RoundYDown(endy);

            GotoLocation = gotoloc;

            ActiveStart = ActiveCurrent = ActiveGoal = null;
            bFoundSolution = false;

            StartR = str; StartB = stb;

            iMajorDir = iMinorDir = 0;
            fStepTally = fStepInterval = 0;

            bFoundSolution = bAnalysisComplete = false;
        }

        /// <summary>
        /// Must run once before Solve. Builds the list as start, corner candidates, goal; every
        /// node but the start keeps the 999999 defaults meaning not reached, so the list begins
        /// ordered by iCombinedDistance.
        /// </summary>
        public void SetupList()
        {
            ActiveStart = new PathNode();
            ActiveStart.iX = lStartX; ActiveStart.iY = lStartY;
            ActiveStart.lDistance = 0;
            // The start's combined value equals its straight distance to the goal because its
            // distance so far is 0.
            ActiveStart.iBestDistanceToGoal = ActiveStart.iCombinedDistance = CalcDistance(lStartX, lStartY, lGoalX, lGoalY);
            ActiveStart.ActiveNext = null;

            PathNode curnode = ActiveStart, newnode;
            CollisionRect rect, rect2;

            long lX, lY, lY2;

            rect = StartR;
            while (rect != null)
            {
                // Corner candidates sit at least one unit outside the rectangle and are snapped
                // outward to the grid: left and top round down here, bottom and right round up
                // below.
                lX = RoundXDown(rect.iLeft - 1);
                lY = RoundYDown(rect.iTop - 1);

                // Points equal to the start or goal are skipped because those nodes are added
                // separately; candidates are not checked against earlier ones, so two rectangles
                // sharing a corner can add the same point twice.
                if (lX != lStartX || lY != lStartY)
                {
                    if (lX != lGoalX || lY != lGoalY)
                    {
                        // A candidate inside or on the edge of any rectangle, gateway ones
                        // included, is dropped; this scan runs over every rectangle for each of
                        // the four corners.
                        for (rect2 = StartR; rect2 != null; rect2 = rect2.NextR)
                        {
                            if (lX >= rect2.iLeft && lX <= rect2.iRight
                                && lY >= rect2.iTop && lY <= rect2.iBottom)
                                break;
                        }

                        if (rect2 == null)
                        {
                            newnode = new PathNode();
                            newnode.iX = lX; newnode.iY = lY;
                            newnode.iBestDistanceToGoal = CalcDistance(lX, lY, lGoalX, lGoalY);
                            curnode.ActiveNext = newnode;
                            curnode = newnode;
                        }
                    }
                }

                lY2 = RoundYUp(rect.iBottom + 1);

                if (lX != lStartX || lY2 != lStartY)
                {
                    if (lX != lGoalX || lY2 != lGoalY)
                    {
                        for (rect2 = StartR; rect2 != null; rect2 = rect2.NextR)
                        {
                            if (lX >= rect2.iLeft && lX <= rect2.iRight
                                && lY2 >= rect2.iTop && lY2 <= rect2.iBottom)
                                break;
                        }

                        if (rect2 == null)
                        {
                            newnode = new PathNode();
                            newnode.iX = lX; newnode.iY = lY2;
                            newnode.iBestDistanceToGoal = CalcDistance(lX, lY2, lGoalX, lGoalY);
                            curnode.ActiveNext = newnode;
                            curnode = newnode;
                        }
                    }
                }

                lX = RoundXUp(rect.iRight + 1);

                if (lX != lStartX || lY != lStartY)
                {
                    if (lX != lGoalX || lY != lGoalY)
                    {
                        for (rect2 = StartR; rect2 != null; rect2 = rect2.NextR)
                        {
                            if (lX >= rect2.iLeft && lX <= rect2.iRight
                                && lY >= rect2.iTop && lY <= rect2.iBottom)
                                break;
                        }

                        if (rect2 == null)
                        {
                            newnode = new PathNode();
                            newnode.iX = lX; newnode.iY = lY;
                            newnode.iBestDistanceToGoal = CalcDistance(lX, lY, lGoalX, lGoalY);
                            curnode.ActiveNext = newnode;
                            curnode = newnode;
                        }
                    }
                }

                if (lX != lStartX || lY2 != lStartY)
                {
                    if (lX != lGoalX || lY2 != lGoalY)
                    {
                        for (rect2 = StartR; rect2 != null; rect2 = rect2.NextR)
                        {
                            if (lX >= rect2.iLeft && lX <= rect2.iRight
                                && lY2 >= rect2.iTop && lY2 <= rect2.iBottom)
                                break;
                        }

                        if (rect2 == null)
                        {
                            newnode = new PathNode();
                            newnode.iX = lX; newnode.iY = lY2;
                            newnode.iBestDistanceToGoal = CalcDistance(lX, lY2, lGoalX, lGoalY);
                            curnode.ActiveNext = newnode;
                            curnode = newnode;
                        }
                    }
                }

                rect = rect.NextR;
            }

            // The goal goes last with default distances, so it ranks behind every reached node
            // until Solve finds a clear line to it.
            curnode.ActiveNext = new PathNode();
            curnode = curnode.ActiveNext;
            ActiveGoal = curnode;
            curnode.iX = lGoalX; curnode.iY = lGoalY;
            ActiveCurrent = ActiveStart;
        }

        /// <summary>
        /// Does one expansion per call and returns bAnalysisComplete, so a caller can spread the
        /// search over many calls; while ActiveCurrent is null, as before SetupList, it does
        /// nothing and returns false.
        /// </summary>
        public bool Solve()
        {
            if (ActiveCurrent != null)
            {
                // Nodes before ActiveCurrent are finished, and reached nodes are kept ahead of
                // unreached ones, so meeting a node still at the 999999 default means none of the
                // rest can be reached and the search fails.
                if (ActiveCurrent.lDistance == 999999)
                {
                    bFoundSolution = false;
                    bAnalysisComplete = true;
                }
                else if (ActiveCurrent == ActiveGoal)
                {
                    bFoundSolution = true;
                    bAnalysisComplete = true;
                }
                else
                {
                    long lTempLen;

                    PathNode tempnode = null, curnode = null, prevnode = null, scannode = null;

                    // When the goal is directly visible, the current node's straight distance to
                    // it completes this leg, so only the goal is updated and the other nodes are
                    // not relaxed.
                    if (TestPath(ActiveCurrent.iX, ActiveCurrent.iY, lGoalX, lGoalY))
                    {
                        lTempLen = ActiveCurrent.lDistance + ActiveCurrent.iBestDistanceToGoal;
                        if (lTempLen < ActiveGoal.lDistance)
                        {
                            ActiveGoal.lDistance = ActiveGoal.iCombinedDistance = lTempLen;
                            ActiveGoal.Parent = ActiveCurrent;

                            curnode = ActiveCurrent;

                            // Finds the node just before the goal so the goal can be unlinked; the
                            // goal lies after ActiveCurrent here, since reaching it ends the
                            // search.
                            while (curnode.ActiveNext != ActiveGoal)
                                curnode = curnode.ActiveNext;

                            // If the goal's new total is below its predecessor's, the goal is
                            // moved to sit before the first node after ActiveCurrent with a larger
                            // combined value, keeping the list ordered.
                            if (lTempLen < curnode.iCombinedDistance)
                            {
                                prevnode = ActiveCurrent;
                                tempnode = ActiveCurrent.ActiveNext;

                                while (tempnode != null)
                                {
                                    if (tempnode.iCombinedDistance > lTempLen)
                                    {
                                        curnode.ActiveNext = ActiveGoal.ActiveNext;
                                        ActiveGoal.ActiveNext = tempnode;
                                        prevnode.ActiveNext = ActiveGoal;
                                        break;
                                    }

                                    prevnode = tempnode;
                                    tempnode = tempnode.ActiveNext;
                                }
                            }
                        }

                        ActiveCurrent = ActiveCurrent.ActiveNext;
                    }
                    else
                    {
                        // Otherwise every node after the current one is relaxed: its cost through
                        // the current node is compared with its stored total, and the line test is
                        // only paid for when that would improve it.
                        tempnode = ActiveCurrent.ActiveNext;
                        curnode = ActiveCurrent;

                        while (tempnode != null)
                        {
                            // Example: current at distance 10 and tempnode 5 units away with
                            // straight distance 20 to the goal give lTempLen 15 and lCombLen 35,
                            // taken only if 35 is below the stored total, which is 999999 when
                            // unreached.
                            lTempLen = ActiveCurrent.lDistance +
                                CalcDistance(tempnode.iX, tempnode.iY,
                                ActiveCurrent.iX, ActiveCurrent.iY);
                            long lCombLen = lTempLen + tempnode.iBestDistanceToGoal;

                            if (lCombLen < tempnode.iCombinedDistance)
                            {
                                if (TestPath(tempnode.iX, tempnode.iY,
                                    ActiveCurrent.iX, ActiveCurrent.iY))
                                {
                                    tempnode.Parent = ActiveCurrent;
                                    tempnode.lDistance = lTempLen;
                                    tempnode.iCombinedDistance = lCombLen;

                                    // The improved node is moved earlier, before the first node
                                    // after ActiveCurrent with a larger total; insertion never
                                    // goes above ActiveCurrent, so finished nodes stay untouched.
                                    prevnode = ActiveCurrent;
                                    scannode = ActiveCurrent.ActiveNext;

                                    // If no larger total is found, this loop ends without
                                    // advancing tempnode; the outer loop then sees no further
                                    // improvement for the same node and moves on.
                                    while (scannode != null)
                                    {
                                        if (scannode.iCombinedDistance > lCombLen)
                                        {
                                            // When the node before scannode is the improved node
                                            // itself, it is already in place. After a move,
                                            // tempnode becomes whatever followed it and curnode
                                            // remains that node's predecessor.
                                            if (prevnode != tempnode)
                                            {
                                                curnode.ActiveNext = tempnode.ActiveNext;
                                                tempnode.ActiveNext = scannode;
                                                prevnode.ActiveNext = tempnode;
                                                tempnode = curnode.ActiveNext;
                                                break;
                                            }
                                            else
                                            {
                                                curnode = tempnode;
                                                tempnode = tempnode.ActiveNext;
                                                break;
                                            }
                                        }

                                        prevnode = scannode;
                                        scannode = scannode.ActiveNext;
                                    }
                                }
                                else
                                {
                                    curnode = tempnode;
                                    tempnode = tempnode.ActiveNext;
                                }
                            }
                            else
                            {
                                curnode = tempnode;
                                tempnode = tempnode.ActiveNext;
                            }
                        }

                        ActiveCurrent = ActiveCurrent.ActiveNext;
                    }
                }
                // The new current node is checked at once, so completion is reported on the same
                // call that reaches it.
                if (ActiveCurrent.lDistance == 999999)
                {
                    bFoundSolution = false;
                    bAnalysisComplete = true;
                }
                else if (ActiveCurrent == ActiveGoal)
                {
                    bFoundSolution = true;
                    bAnalysisComplete = true;
                }
            }

            return bAnalysisComplete;
        }

        /// <summary>
        /// Returns one move per call toward the next waypoint as a bit code: 1 is -x, 2 is -y, 4 is
        /// +x, 8 is +y, and diagonals OR two bits, so 0xC is +x+y; 255 means the position equals
        /// the goal. The caller passes its current position each time.
        /// </summary>
        public int Step(long x, long y)
        {
            long dx, dy;

            // All three are zero only before the first direction is chosen, since every branch
            // below sets a nonzero iMajorDir; that first call links Child pointers by walking
            // Parent from the goal back to the start, and only when a path was found.
            if (iMajorDir == 0 && iMinorDir == 0 && fStepInterval == 0)
            {
                PathNode node;

                if (bFoundSolution == true)
                {
                    for (node = ActiveGoal; node.Parent != null; node = node.Parent)
                        node.Parent.Child = node;
                }

                ActiveCurrent = ActiveStart;
            }

            // A loop rather than an if, so consecutive waypoints at the same point, such as
            // duplicate corner nodes, are passed in one call.
            while (ActiveCurrent.iX == x && ActiveCurrent.iY == y)
            {
                if (ActiveCurrent == ActiveGoal)
                    return 255;

                ActiveCurrent = ActiveCurrent.Child;

                // The tally starts at 0.5 so the minor moves are spread evenly along the leg.
                fStepTally = 0.5f;

                if (ActiveCurrent.iX == x)
                {
                    if (ActiveCurrent.iY > y) { iMajorDir = 0x8; iMinorDir = 0; fStepInterval = 0; }
                    else { iMajorDir = 0x2; iMinorDir = 0; fStepInterval = 0; }
                }
                else if (ActiveCurrent.iY == y)
                {
                    if (ActiveCurrent.iX > x) { iMajorDir = 0x4; iMinorDir = 0; fStepInterval = 0; }
                    else { iMajorDir = 0x1; iMinorDir = 0; fStepInterval = 0; }
                }
                else
                {
                    // For a slanted leg the longer axis gives the major move, the diagonal is the
                    // minor one, and fStepInterval is shorter over longer, between 0 and 1.
                    dx = Math.Abs(ActiveCurrent.iX - x);
                    dy = Math.Abs(ActiveCurrent.iY - y);
                    if (ActiveCurrent.iX > x)
                    {
                        if (ActiveCurrent.iY > y)
                        {
                            if (dx > dy) { iMajorDir = 0x4; iMinorDir = 0xC; fStepInterval = (float)dy / dx; }
                            else if (dx < dy) { iMajorDir = 0x8; iMinorDir = 0xC; fStepInterval = (float)dx / dy; }
                            else { iMajorDir = 0xC; iMinorDir = 0; fStepInterval = 0; }
                        }
                        else
                        {
                            if (dx > dy) { iMajorDir = 0x4; iMinorDir = 0x6; fStepInterval = (float)dy / dx; }
                            else if (dx < dy) { iMajorDir = 0x2; iMinorDir = 0x6; fStepInterval = (float)dx / dy; }
                            else { iMajorDir = 0x6; iMinorDir = 0; fStepInterval = 0; }
                        }
                    }
                    else
                    {
                        if (ActiveCurrent.iY > y)
                        {
                            if (dx > dy) { iMajorDir = 0x1; iMinorDir = 0x9; fStepInterval = (float)dy / dx; }
                            else if (dx < dy) { iMajorDir = 0x8; iMinorDir = 0x9; fStepInterval = (float)dx / dy; }
                            else { iMajorDir = 0x9; iMinorDir = 0; fStepInterval = 0; }
                        }
                        else
                        {
                            if (dx > dy) { iMajorDir = 0x1; iMinorDir = 0x3; fStepInterval = (float)dy / dx; }
                            else if (dx < dy) { iMajorDir = 0x2; iMinorDir = 0x3; fStepInterval = (float)dx / dy; }
                            else { iMajorDir = 0x3; iMinorDir = 0; fStepInterval = 0; }
                        }
                    }
                }
            }

            // Example: dx 4 and dy 1 give an interval of 0.25; tallies 0.75, 1.0, 1.25 then back
            // to 0.25, and 0.5 return major, major, diagonal, major, that is four x moves and one
            // y move; exactly 1.0 still returns the major move.
            if (fStepInterval != 0)
            {
                fStepTally = fStepTally + fStepInterval;
                if (fStepTally > 1.0f)
                {
                    fStepTally--;
                    return iMinorDir;
                }
                else return iMajorDir;
            }
            else return iMajorDir;
        }

        /// <summary>
        /// Returns true when the segment from (x1,y1) to (x2,y2) crosses no rectangle edge,
        /// touching counting as crossing; rectangles whose Gateway is the same object as
        /// GotoLocation are passed through, and with a null GotoLocation that includes every
        /// rectangle without a gateway.
        /// </summary>
        public bool TestPath(long x1, long y1, long x2, long y2)
        {
            CollisionRect rect = null;

            long lBound;
            Face trackface;

            // A mostly horizontal segment walks the iBottom chain and any other the iRight chain,
            // first skipping rectangles whose bottom or right is below the segment's smaller y or
            // x, which cannot touch it; an empty or exhausted chain means a clear path.
            if (Math.Abs(x1 - x2) > Math.Abs(y1 - y2))
            {
                lBound = Math.Min(y1, y2);
                rect = StartB;
                if (rect == null)
                    return true;
                while (rect.iBottom < lBound)
                {
                    rect = rect.NextB;
                    if (rect == null)
                        return true;
                }
                trackface = Face.Top;
            }
            else
            {
                lBound = Math.Min(x1, x2);
                rect = StartR;
                if (rect == null)
                    return true;
                while (rect.iRight < lBound)
                {
                    rect = rect.NextR;
                    if (rect == null)
                        return true;
                }
                trackface = Face.Left;
            }

            // The chain is followed to its end, since only the lower bound is pruned; trackface
            // only records which link to follow.
            for (; rect != null; rect = (trackface == Face.Left) ? rect.NextR : rect.NextB)
            {
                if (rect.Gateway == GotoLocation)
                    continue;

                // Only edges facing the segment's start are tested: heading toward larger y it
                // must enter through the top edge, toward smaller y through the bottom, and
                // likewise left or right for x; equal y values test no horizontal edge.
                if (y1 < y2)
                {
                    if (LinesIntersect(x1, y1, x2, y2, rect.iLeft, rect.iTop, rect.iRight, rect.iTop)) return false;
                }
                else if (y1 > y2)
                {
                    if (LinesIntersect(x1, y1, x2, y2, rect.iLeft, rect.iBottom, rect.iRight, rect.iBottom)) return false;
                }

                if (x1 < x2)
                {
                    if (LinesIntersect(x1, y1, x2, y2, rect.iLeft, rect.iTop, rect.iLeft, rect.iBottom)) return false;
                }
                else if (x1 > x2)
                {
                    if (LinesIntersect(x1, y1, x2, y2, rect.iRight, rect.iTop, rect.iRight, rect.iBottom)) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tests segment (x1,y1)-(x2,y2) against (x3,y3)-(x4,y4), endpoints included, in integer
        /// arithmetic, so coordinate differences must stay small enough that their products fit in
        /// a long.
        /// </summary>
        public bool LinesIntersect(long x1, long y1, long x2, long y2, long x3, long y3, long x4, long y4)
        {
            long ax = x2 - x1, bx = x3 - x4;
            long cx, ay, by, cy, lNumerator1, lNumerator2, lDenominator, lMinX = 0, lMaxX = 0;

            // Quick rejection: the two x ranges, and then the two y ranges, must overlap.
            if (ax < 0) { lMinX = x2; lMaxX = x1; } else { lMaxX = x2; lMinX = x1; }
            if (bx > 0)
            {
                if (lMaxX < x4 || x3 < lMinX)
                    return false;
            }
            else if (lMaxX < x3 || x4 < lMinX)
                return false;

            ay = y2 - y1; by = y3 - y4;
            long lMinY = 0, lMaxY = 0;

            if (ay < 0) { lMinY = y2; lMaxY = y1; } else { lMaxY = y2; lMinY = y1; }
            if (by > 0)
            {
                if (lMaxY < y4 || y3 < lMinY)
                    return false;
            }
            else if (lMaxY < y3 || y4 < lMinY)
                return false;

            // With a = p2-p1, b = p3-p4 and c = p1-p3, lNumerator1 over lDenominator is the
            // crossing's position along the first segment and lNumerator2 over lDenominator along
            // the second; both must lie in 0..1, with the tests mirrored for a negative
            // denominator. Example: (0,0)-(4,4) against (0,4)-(4,0) gives -16, -16 and -32, so
            // both are 0.5, the midpoint.
            cx = x1 - x3; cy = y1 - y3;
            lNumerator1 = by * cx - bx * cy;
            lDenominator = ay * bx - ax * by; lNumerator2 = ax * cy - ay * cx;
            if (lDenominator > 0)
            {
                if (lNumerator1 < 0 || lNumerator1 > lDenominator)
                    return false;

                if (lNumerator2 < 0 || lNumerator2 > lDenominator)
                    return false;

                return true;
            }

            // A zero denominator means parallel segments, which pass only when both numerators are
            // 0, that is, collinear with overlapping ranges.
            if (lNumerator1 > 0 || lNumerator1 < lDenominator)
                return false;

            if (lNumerator2 > 0 || lNumerator2 < lDenominator)
                return false;

            return true;
        }

        /// <summary>
        /// Euclidean distance truncated toward zero: (0,0) to (3,4) gives 5, but (0,0) to (1,1)
        /// gives 1.
        /// </summary>
        public long CalcDistance(long x1, long y1, long x2, long y2)
        {
            return (long)Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2));
        }

        /// <summary>
        /// Steps one unit at a time, at most lStepLength-1 times, to the nearest grid value at or
        /// above x; with lStepLength 8 and lOffsetX 5, 20 rounds up to 21. The y and downward
        /// versions work the same way.
        /// </summary>
        public long RoundXUp(long x)
        {
            while (((x % lStepLength) + lStepLength) % lStepLength != lOffsetX)
                x++;
            return x;
        }

        public long RoundYUp(long y)
        {
            while (((y % lStepLength) + lStepLength) % lStepLength != lOffsetY)
                y++;
            return y;
        }

        /// <summary>
        /// With lStepLength 8 and lOffsetX 5, 20 rounds down through 19, 18 and so on to 13.
        /// </summary>
        public long RoundXDown(long x)
        {
            while (((x % lStepLength) + lStepLength) % lStepLength != lOffsetX)
                x--;
            return x;
        }

        public long RoundYDown(long y)
        {
            while (((y % lStepLength) + lStepLength) % lStepLength != lOffsetY)
                y--;
            return y;
        }
    }

    /// <summary>
    /// A point in the search list: ActiveNext links the list Solve keeps ordered by
    /// iCombinedDistance, Parent points to the node it is best reached from, and Child is filled in
    /// by Step from those Parent links.
    /// </summary>
    public class PathNode
    {
        public long iX, iY;
        public long lDistance, iBestDistanceToGoal, iCombinedDistance;
        
        public PathNode ActiveNext;
        public PathNode Child, Parent;

        public PathNode()
        {
            iX = 0; iY = 0;
            // 999999 is the not-reached marker Solve tests lDistance against, and it also ranks
            // unreached nodes last.
            lDistance = 999999; iBestDistanceToGoal = 99999; iCombinedDistance = 999999;

            Parent = Child = null;

            ActiveNext = null;
        }
    }
}
