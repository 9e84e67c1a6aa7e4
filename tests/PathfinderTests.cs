/*
 * Builds collision fields from rectangles and tests Pathfinder on them: sorted rectangle chains,
 * gateway walls, an enclosed goal, agent stepping and segment intersection. Solved passes both
 * chain heads to the constructor, calls SetupList once, then calls Solve until it returns true.
 */
using Pathfinder_NS;
using Xunit;

public class PathfinderTests
{
    /// <summary>
    /// Each rectangle is left, top, right, bottom, as the containment check in the step test reads
    /// them, and all share one gateway.
    /// </summary>
    static CollisionRectList Field(Location gateway, params long[][] rects)
    {
        CollisionRectList list = new CollisionRectList();
        foreach (long[] r in rects)
            list.AddRect(r[0], r[1], r[2], r[3], gateway, 0, 0);
        return list;
    }

    static Pathfinder Solved(CollisionRectList list, long stx, long sty, long endx, long endy, Location gotoloc, long sl)
    {
        Pathfinder p = new Pathfinder(stx, sty, endx, endy, list.StartR, list.StartB, gotoloc, sl);
        p.SetupList();
        // The 10000-call cap makes a search that never finishes fail instead of hanging.
        for (int i = 0; !p.Solve(); i++)
            Assert.True(i < 10000, "Solve never completed");
        return p;
    }

    [Fact]
    public void AddRectKeepsBothChainsSorted()
    {
        CollisionRectList list = Field(null,
            new long[] { 50, 300, 90, 310 }, new long[] { 0, 0, 200, 20 },
            new long[] { 10, 100, 60, 400 }, new long[] { 70, 50, 80, 200 });

        // The rectangles are added out of order, with right edges 90, 200, 60, 80, so each chain
        // must come back nondecreasing (60, 80, 90, 200) and still hold all four.
        long last = long.MinValue; int count = 0;
        for (CollisionRect r = list.StartR; r != null; r = r.NextR, count++)
        {
            Assert.True(r.iRight >= last);
            last = r.iRight;
        }
        Assert.Equal(4, count);

        last = long.MinValue; count = 0;
        for (CollisionRect r = list.StartB; r != null; r = r.NextB, count++)
        {
            Assert.True(r.iBottom >= last);
            last = r.iBottom;
        }
        Assert.Equal(4, count);
    }

    [Fact]
    public void GatewayWallBlocksOnlyOtherLocations()
    {
        Location door = new Location(), elsewhere = new Location();
        // The wall spans x 200 to 220 and y -100 to 200, crossing the straight line y=20. Toward
        // the door the line tests clear, but toward another location it is blocked, so the goal's
        // parent is an intermediate node and the length exceeds 380.
        CollisionRectList list = Field(door, new long[] { 200, -100, 220, 200 });

        Pathfinder through = new Pathfinder(20, 20, 400, 20, list.StartR, list.StartB, door, 5);
        Assert.True(through.TestPath(20, 20, 400, 20));

        Pathfinder round = Solved(list, 20, 20, 400, 20, elsewhere, 5);
        Assert.False(round.TestPath(20, 20, 400, 20));
        Assert.True(round.bFoundSolution);
        Assert.NotSame(round.ActiveStart, round.ActiveGoal.Parent);
        Assert.True(round.ActiveGoal.lDistance > 380);
    }

    [Fact]
    public void WalledInGoalIsNotFound()
    {
        // Four walls close a box from 400 to 600 around the goal at (500, 500).
        CollisionRectList list = Field(null,
            new long[] { 400, 400, 600, 420 }, new long[] { 400, 580, 600, 600 },
            new long[] { 400, 400, 420, 600 }, new long[] { 580, 400, 600, 600 });

        Pathfinder p = Solved(list, 20, 20, 500, 500, new Location(), 5);

        Assert.True(p.bAnalysisComplete);
        Assert.False(p.bFoundSolution);
    }

    [Fact]
    public void StepWalksTheAgentToTheGoalAroundObstacles()
    {
        long[][] rects = {
            new long[] { 100, 100, 200, 300 }, new long[] { 250, 0, 300, 200 },
            new long[] { 300, 300, 450, 350 }, new long[] { 40, 400, 380, 430 } };
        Pathfinder p = Solved(Field(null, rects), 6, 6, 516, 516, new Location(), 7);
        Assert.True(p.bFoundSolution);

        long x = p.lStartX, y = p.lStartY;
        int dir, steps = 0;
        // Step returns 255 at the goal; otherwise bits 1, 4, 2 and 8 move left, right, up and
        // down, and they combine, so 9 moves to x-1, y+1. Every visited point is checked against
        // each rectangle with inclusive edges.
        while ((dir = p.Step(x, y)) != 255)
        {
            Assert.True(++steps < 5000, "the agent never reached the goal");
            if ((dir & 1) != 0) x--;
            if ((dir & 4) != 0) x++;
            if ((dir & 2) != 0) y--;
            if ((dir & 8) != 0) y++;
            foreach (long[] r in rects)
                Assert.False(x >= r[0] && x <= r[2] && y >= r[1] && y <= r[3], "the agent entered an obstacle");
        }
        Assert.Equal(p.lGoalX, x);
        Assert.Equal(p.lGoalY, y);
    }

    [Fact]
    public void LinesIntersectCrossingApartAndTouching()
    {
        // The cases are crossing diagonals, disjoint segments, a segment ending before the
        // crossing point (5, 5) in both argument orders, and segments sharing the endpoint (10,
        // 10), which counts as intersecting.
        Pathfinder p = new Pathfinder(0, 0, 10, 10, null, null, null, 1);

        Assert.True(p.LinesIntersect(0, 0, 10, 10, 0, 10, 10, 0));
        Assert.False(p.LinesIntersect(0, 0, 10, 10, 20, 0, 30, 10));
        Assert.False(p.LinesIntersect(0, 0, 4, 4, 0, 10, 10, 0));
        Assert.False(p.LinesIntersect(0, 10, 10, 0, 0, 0, 4, 4));
        Assert.True(p.LinesIntersect(0, 0, 10, 10, 10, 10, 20, 0));
    }
}
