/*
 * Drives the PathfinderSimulator window through its named buttons, numeric fields, speed trackbar
 * and picture box, and checks the solver the form holds in its private field p. Each test shows
 * the form first, keeps the solver that loading produced, performs one action, then reads the
 * field again. Comparing the old and new instances shows whether the action built a new field,
 * cleared the solver or left it unchanged.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Pathfinder_NS;
using Xunit;

// WinForms wants one thread: every window test stays in this class.
public class PathfinderSimulatorTests
{
    /// <summary>
    /// Reads the non-public instance field p by reflection; the result is null when the form holds
    /// no solver.
    /// </summary>
    static Pathfinder Solver(PathfinderSimulator form)
    {
        return (Pathfinder)typeof(PathfinderSimulator)
            .GetField("p", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    /// <summary>
    /// PerformClick raises the button's Click handler on this thread, so its effects are visible as
    /// soon as the call returns.
    /// </summary>
    static void Click(PathfinderSimulator form, string name)
    {
        ((Button)form.Controls[name]).PerformClick();
    }

    [Fact]
    public void StartSolvesAField()
    {
        using (PathfinderSimulator form = new PathfinderSimulator())
        {
            // Showing the form is enough to finish an analysis, with no button pressed.
            form.Show();
            Assert.True(Solver(form).bAnalysisComplete);
        }
    }

    [Fact]
    public void SolveFullDrawsThePathThroughTheObstacleFields()
    {
        using (PathfinderSimulator form = new PathfinderSimulator())
        {
            form.Show();
            // Kept so the NotSame check can prove the click built a new solver.
            Pathfinder first = Solver(form);
            ((NumericUpDown)form.Controls["nudObstacleCount"]).Value = 1;
            ((NumericUpDown)form.Controls["nudObstacleSize"]).Value = 1;

            Click(form, "btnSolveFull");

            Pathfinder p = Solver(form);
            Assert.NotSame(first, p);
            // One obstacle of size 1 leaves a single rectangle, 10 units wide, in the right-edge
            // chain.
            Assert.Null(p.StartR.NextR);
            Assert.Equal(10, p.StartR.iRight - p.StartR.iLeft);
            Assert.True(p.bFoundSolution);
            // A found path can never be shorter than the straight-line distance from start to
            // goal.
            Assert.True(p.ActiveGoal.lDistance >= p.CalcDistance(p.lStartX, p.lStartY, p.lGoalX, p.lGoalY));

            PictureBox pic = (PictureBox)form.Controls["picPathfinder"];
            bool blue = false;
            using (Bitmap bmp = new Bitmap(pic.Width, pic.Height))
            {
                // The picture box is rendered into a bitmap, and the scan stops at the first pixel
                // whose ARGB exactly equals Color.Blue.
                pic.DrawToBitmap(bmp, new Rectangle(0, 0, pic.Width, pic.Height));
                for (int x = 0; x < bmp.Width && !blue; x++)
                    for (int y = 0; y < bmp.Height && !blue; y++)
                        blue = bmp.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb();
            }
            Assert.True(blue, "no solution line drawn");
        }
    }

    [Fact]
    public void SolveStepClearsAFinishedTestThenEvaluatesOneNode()
    {
        using (PathfinderSimulator form = new PathfinderSimulator())
        {
            form.Show();
            Thread.Sleep(1100);

            // The first click after a finished solve only clears the solver to null; the second
            // builds a new one and evaluates one node, moving the current node off the start.
            Click(form, "btnSolveStep");
            Assert.Null(Solver(form));

            Click(form, "btnSolveStep");
            Pathfinder p = Solver(form);
            Assert.NotNull(p);
            Assert.NotSame(p.ActiveStart, p.ActiveCurrent);
        }
    }

    [Fact]
    public void SolveAnimateRunsOnTheStepIntervalTimer()
    {
        using (PathfinderSimulator form = new PathfinderSimulator())
        {
            form.Show();
            Pathfinder first = Solver(form);
            TrackBar speed = (TrackBar)form.Controls["trackSpeed"];
            speed.Value = speed.Minimum;

            Click(form, "btnSolveAnimate");

            DateTime deadline = DateTime.Now.AddSeconds(30);
            Pathfinder p = first;
            // DoEvents pumps the message queue so timer ticks can fire on this thread. The loop
            // ends on a new, completed solver or after 30 seconds.
            while (DateTime.Now < deadline && (p == null || p == first || !p.bAnalysisComplete))
            {
                Application.DoEvents();
                p = Solver(form);
            }
            Assert.True(p != null && p != first && p.bAnalysisComplete, "the timer did not solve a new field");
        }
    }
}
