/*
 * Generates random obstacle fields, runs a Pathfinder across each one a step at a time, and draws
 * the search as it goes. Process is the one engine. When p is null it picks opposite corners,
 * builds the obstacles into two linked lists sorted by right and bottom edge, and creates a new
 * Pathfinder. Otherwise it advances the search and records statistics when Solve returns true.
 * After a wall-clock pause it drops the search, so the next call starts a fresh field. The
 * buttons, Load handler and timer decide how often Process runs, and the paint handler draws from
 * the shared fields.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace Pathfinder_NS
{
    public class PathfinderSimulator : System.Windows.Forms.Form
    {
        private System.Windows.Forms.PictureBox picPathfinder;
        private System.Windows.Forms.Timer timerUpdate;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudObstacleCount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown nudObstacleSize;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TrackBar trackSpeed;
        private System.Windows.Forms.Button btnSolveStep;
        private System.Windows.Forms.Button btnSolveAnimate;
        private System.Windows.Forms.Button btnSolveFull;
        private Pathfinder p;
        /// <summary>
        /// World coordinates on a 530-unit square, scaled to the picture box only when painting.
        /// </summary>
        private long lStartX, lStartY;
        private long lEndX, lEndY;
        /// <summary>
        /// Sum of goal distances over solved tests; unsolved tests add to iFailures instead.
        /// </summary>
        private long lTotalDistance;

        /// <summary>
        /// Scratch cursor shared by Process, which builds obstacles with it, and by the paint
        /// handler, which walks the list with it.
        /// </summary>
        private CollisionRect CurrentOb;
        /// <summary>
        /// Heads of the same obstacles linked two ways: through NextR in ascending iRight order and
        /// through NextB in ascending iBottom order.
        /// </summary>
        private CollisionRect StartR, StartB;

        /// <summary>
        /// iEndOfTestTimer doubles as a state flag: 0 means a search is running, nonzero is the
        /// CalcTime second after which the finished test is discarded.
        /// </summary>
        private uint iTotalTests, iTotalCycles, iCycle, iEndOfTestTimer;
        private uint iFailures;

        private int iTimerLength;

        private bool bOutput;

        private Random r;
        private bool bAnimate = false;

        public PathfinderSimulator()
        {
            InitializeComponent();
            // Calling Process here guarantees p exists before Load or any paint runs.
            this.r = new Random((int)DateTime.Now.Ticks);
            this.p = null;
            this.iTotalTests = this.iTotalCycles = this.iEndOfTestTimer = 0;
            this.lTotalDistance = 0;
            this.iTimerLength = 2000;
            this.bOutput = true;

            this.iFailures = 0;
            this.Process();
        }

        private void InitializeComponent() 
        {
            this.components = new System.ComponentModel.Container();
            this.picPathfinder = new System.Windows.Forms.PictureBox();
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.nudObstacleCount = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.nudObstacleSize = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.trackSpeed = new System.Windows.Forms.TrackBar();
            this.btnSolveStep = new System.Windows.Forms.Button();
            this.btnSolveAnimate = new System.Windows.Forms.Button();
            this.btnSolveFull = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudObstacleCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudObstacleSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackSpeed)).BeginInit();
            this.SuspendLayout();
            // 
            // picPathfinder
            // 
            this.picPathfinder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.picPathfinder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picPathfinder.Location = new System.Drawing.Point(6, 8);
            this.picPathfinder.Name = "picPathfinder";
            this.picPathfinder.Size = new System.Drawing.Size(316, 320);
            this.picPathfinder.TabIndex = 0;
            this.picPathfinder.TabStop = false;
            this.picPathfinder.Paint += new System.Windows.Forms.PaintEventHandler(this.picPathfinder_Paint);
            // 
            // timerUpdate
            // 
            this.timerUpdate.Enabled = true;
            this.timerUpdate.Interval = 2000;
            this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(8, 368);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 23);
            this.label1.TabIndex = 5;
            this.label1.Text = "Obstacles:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // nudObstacleCount
            // 
            this.nudObstacleCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.nudObstacleCount.Location = new System.Drawing.Point(152, 368);
            this.nudObstacleCount.Maximum = new decimal(new int[] {
                300,
                0,
                0,
                0});
            this.nudObstacleCount.Minimum = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.nudObstacleCount.Name = "nudObstacleCount";
            this.nudObstacleCount.Size = new System.Drawing.Size(56, 20);
            this.nudObstacleCount.TabIndex = 6;
            this.nudObstacleCount.Value = new decimal(new int[] {
                40,
                0,
                0,
                0});
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.Location = new System.Drawing.Point(96, 368);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 23);
            this.label2.TabIndex = 7;
            this.label2.Text = "Number";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.Location = new System.Drawing.Point(224, 368);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(32, 23);
            this.label3.TabIndex = 9;
            this.label3.Text = "Size";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // nudObstacleSize
            // 
            this.nudObstacleSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.nudObstacleSize.Location = new System.Drawing.Point(264, 368);
            this.nudObstacleSize.Maximum = new decimal(new int[] {
                200,
                0,
                0,
                0});
            this.nudObstacleSize.Minimum = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.nudObstacleSize.Name = "nudObstacleSize";
            this.nudObstacleSize.Size = new System.Drawing.Size(56, 20);
            this.nudObstacleSize.TabIndex = 8;
            this.nudObstacleSize.Value = new decimal(new int[] {
                40,
                0,
                0,
                0});
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.Location = new System.Drawing.Point(8, 392);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(72, 23);
            this.label4.TabIndex = 10;
            this.label4.Text = "Step Interval:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // trackSpeed
            // 
            this.trackSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.trackSpeed.Location = new System.Drawing.Point(80, 392);
            this.trackSpeed.Maximum = 2000;
            this.trackSpeed.Minimum = 1;
            this.trackSpeed.Name = "trackSpeed";
            this.trackSpeed.Size = new System.Drawing.Size(248, 42);
            this.trackSpeed.TabIndex = 11;
            this.trackSpeed.TickFrequency = 100;
            this.trackSpeed.Value = 2000;
            this.trackSpeed.ValueChanged += new System.EventHandler(this.trackSpeed_ValueChanged);
            // 
            // btnSolveStep
            // 
            this.btnSolveStep.Location = new System.Drawing.Point(8, 336);
            this.btnSolveStep.Name = "btnSolveStep";
            this.btnSolveStep.Size = new System.Drawing.Size(96, 23);
            this.btnSolveStep.TabIndex = 12;
            this.btnSolveStep.Text = "Solve (Step)";
            this.btnSolveStep.Click += new System.EventHandler(this.btnSolveStep_Click);
            // 
            // btnSolveAnimate
            // 
            this.btnSolveAnimate.Location = new System.Drawing.Point(116, 336);
            this.btnSolveAnimate.Name = "btnSolveAnimate";
            this.btnSolveAnimate.Size = new System.Drawing.Size(96, 23);
            this.btnSolveAnimate.TabIndex = 13;
            this.btnSolveAnimate.Text = "Solve (Animate)";
            this.btnSolveAnimate.Click += new System.EventHandler(this.btnSolveAnimate_Click);
            // 
            // btnSolveFull
            // 
            this.btnSolveFull.Location = new System.Drawing.Point(224, 336);
            this.btnSolveFull.Name = "btnSolveFull";
            this.btnSolveFull.Size = new System.Drawing.Size(96, 23);
            this.btnSolveFull.TabIndex = 14;
            this.btnSolveFull.Text = "Solve (Full)";
            this.btnSolveFull.Click += new System.EventHandler(this.btnSolveFull_Click);
            // 
            // PathfinderSimulator
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(328, 427);
            this.Controls.Add(this.btnSolveFull);
            this.Controls.Add(this.btnSolveAnimate);
            this.Controls.Add(this.btnSolveStep);
            this.Controls.Add(this.trackSpeed);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.nudObstacleSize);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.nudObstacleCount);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.picPathfinder);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PathfinderSimulator";
            this.Text = "Pathfinder Simulator";
            this.Resize += new System.EventHandler(this.PathfinderSimulator_Resize);
            this.Load += new System.EventHandler(this.PathfinderSimulator_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudObstacleCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudObstacleSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackSpeed)).EndInit();
            this.ResumeLayout(false);
        }
        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        [STAThread]
        static void Main()
        {
            // Single-threaded apartment is required for Windows Forms message handling.
            Application.Run(new PathfinderSimulator());
        }

        private void trackSpeed_ValueChanged(object sender, System.EventArgs e)
        {
            timerUpdate.Stop();
            // The trackbar range 1..2000 sets the tick interval in milliseconds; iTimerLength
            // keeps a copy that Process checks when choosing the post-test pause.
            this.iTimerLength = this.timerUpdate.Interval = trackSpeed.Value;
            timerUpdate.Start();
        }

        private void btnSolveStep_Click(object sender, System.EventArgs e)
        {
            this.bAnimate = false;
            // A single step; because bAnimate is false, a finished test gets a zero-second pause
            // rather than two.
            Process();

            this.picPathfinder.Refresh();
        }

        private void btnSolveFull_Click(object sender, System.EventArgs e)
        {
            this.bAnimate = false;
            // Clearing p forces a new obstacle field, and the loop stops once the analysis
            // completes or the finished test is discarded and p becomes null.
            this.p = null;
            Process();
            while (p != null && !p.bAnalysisComplete)
                Process();
            this.picPathfinder.Refresh();
        }


        private void btnSolveAnimate_Click(object sender, System.EventArgs e)
        {
            // Only sets the flag; timerUpdate_Tick then drives Process at the trackbar interval.
            this.bAnimate = true;
        }

        private void PathfinderSimulator_Load(object sender, System.EventArgs e)
        {
            bAnimate = false;
            this.p = null;
            Process();

            // Runs the first test to completion before the window is shown, repeating Process
            // until the Pathfinder reports bAnalysisComplete.
            while (!p.bAnalysisComplete)
            {
                Process();
            }
            this.picPathfinder.Refresh();
        }

        void picPathfinder_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Painting is skipped entirely when bOutput is false; the constructor sets it true.
            if (bOutput)
            {
                Graphics g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                Pen PathPen = new Pen(Color.Gray, 1.0f),
                    StartCircle = new Pen(Color.FromArgb(255, 100, 100), 1.0f),
                    EndCircle = new Pen(Color.FromArgb(50, 175, 50), 1.0f),
                    SecurityPen = new Pen(Color.FromArgb(40, 100, 128), 1.0f),
                    DeadPen = new Pen(Color.Red, 1.0f),
                    SolutionPen = new Pen(Color.Blue, 3.0f);
                Brush ColorBrush = Brushes.Purple, ActiveBrush = new SolidBrush(Color.Blue),
                    DeadBrush = new SolidBrush(Color.Red);
                Font f1 = new Font("Times New Roman", 10);

                // Scale from world units to pixels; for example, a 316-pixel-wide box gives
                // 316/530 ≈ 0.596, so world x 516 draws near pixel 307.
                float f_x = picPathfinder.Width / 530.0f;
                float f_y = picPathfinder.Height / 530.0f;

                g.FillRectangle(Brushes.BlanchedAlmond, 0, 0, picPathfinder.Width, picPathfinder.Height);

                // Draw start and end
                g.DrawEllipse(StartCircle, (int)((lStartX - 7) * f_x), (int)((lStartY - 7) * f_y), (int)(14 * f_x), (int)(14 * f_y));
                g.DrawEllipse(EndCircle, (int)((lEndX - 7) * f_x), (int)((lEndY - 7) * f_y), (int)(14 * f_x), (int)(14 * f_y));

                // Draw the obstacles
                CurrentOb = StartR;
                while (CurrentOb != null)
                {
                    g.FillRectangle(
                        ColorBrush, (int)(CurrentOb.iLeft * f_x), (int)(CurrentOb.iTop * f_y), (int)((CurrentOb.iRight - CurrentOb.iLeft) * f_x),
                        (int)((CurrentOb.iBottom - CurrentOb.iTop) * f_y)
                    );
                    CurrentOb = CurrentOb.NextR;
                }

                // Draw the pathnodes and stuff
                if (p != null)
                {
                    PathNode pn = p.ActiveStart;
                    // Walks the active list from ActiveStart and stops at the first node whose
                    // lDistance is 999999 or more, so nodes after it are not drawn.
                    while (pn != null && pn.lDistance < 999999)
                    {
                        if (pn.Parent != null)
                        {
                            g.DrawLine(PathPen, (int)(pn.iX * f_x), (int)(pn.iY * f_y), (int)(pn.Parent.iX * f_x), (int)(pn.Parent.iY * f_y));
                            if (pn == p.ActiveCurrent)
                            {
                                // Once a test has finished, the current-node marker is drawn on
                                // the end point instead of on the node.
                                if (iEndOfTestTimer > 0)
                                    g.FillEllipse(DeadBrush, (int)((lEndX - 6) * f_x), (int)((lEndY - 6) * f_y), (int)(12 * f_x), (int)(12 * f_y));
                                else
                                    g.FillEllipse(DeadBrush, (int)((pn.iX - 6) * f_x), (int)((pn.iY - 6) * f_y), (int)(12 * f_x), (int)(12 * f_y));
                            }
                        }
                        pn = pn.ActiveNext;
                    }

                    if (p.bFoundSolution)
                    {
                        pn = p.ActiveGoal;
                        // Follows Parent links back from the goal, drawing the solution path
                        // thickly until reaching a node with no parent.
                        while (pn.Parent != null)
                        {
                            g.DrawLine(SolutionPen, (int)(pn.iX * f_x), (int)(pn.iY * f_y), (int)(pn.Parent.iX * f_x), (int)(pn.Parent.iY * f_y));
                            pn = pn.Parent;
                        }
                    }
                }
            }
        }

        private void timerUpdate_Tick(object sender, System.EventArgs e)
        {
            // The timer always ticks, but it only advances the search in animate mode.
            if (this.bAnimate)
            {
                this.Process();
                this.picPathfinder.Refresh();
            }
        }

        private void PathfinderSimulator_Resize(object sender, System.EventArgs e)
        {
            this.picPathfinder.Refresh();
        }

        public void Process()
        {
            if (this.p == null)
            {
                this.iEndOfTestTimer = 0;
                // r.Next(2) is 0 or 1, so each start coordinate is 6 or 516, and 522 minus it puts
                // the end in the opposite corner; for example, start (6, 516) gives end (516, 6).
                this.lStartX = 510 * r.Next(2) + 6;
                this.lStartY = 510 * r.Next(2) + 6;
                this.lEndX = 522 - this.lStartX;
                this.lEndY = 522 - this.lStartY;

                CollisionRect x;
                CollisionRect start_x = null;
                CollisionRect start_y = null;
                for (int i = 0; i < this.nudObstacleCount.Value; i++)
                {
                    CurrentOb = new CollisionRect();
                    CurrentOb.Gateway = null;

                    // Left and top fall in 10..479. Width and height are 10 plus r.Next(size), so
                    // 10..size+9; with size 1 every obstacle is 10 by 10.
                    CurrentOb.iLeft = 10 + r.Next(470);
                    CurrentOb.iTop = 10 + r.Next(470);
                    CurrentOb.iRight = CurrentOb.iLeft + 10 + r.Next((int)nudObstacleSize.Value);
                    CurrentOb.iBottom = CurrentOb.iTop + 10 + r.Next((int)nudObstacleSize.Value);

                    // Sorted insertion into the NextR list: a new rectangle goes before the first
                    // existing one whose iRight is greater or equal, so ties land ahead of earlier
                    // equal entries.
                    x = start_x;
                    if (x == null)
                        start_x = CurrentOb;
                    else
                        if (x.iRight >= CurrentOb.iRight)
                        {
                            CurrentOb.NextR = start_x;
                            start_x = CurrentOb;
                        }
                        else
                            while (true)
                            {
                                if (x.NextR == null)
                                {
                                    x.NextR = CurrentOb;
                                    break;
                                }
                                else
                                    if (x.NextR.iRight >= CurrentOb.iRight)
                                    {
                                        CurrentOb.NextR = x.NextR;
                                        x.NextR = CurrentOb;
                                        break;
                                    }
                                    else 
                                        x = x.NextR;
                            }


                    // The same insertion into the NextB list, keyed on iBottom.
                    x = start_y;
                    if (x == null)
                        start_y = CurrentOb;
                    else
                        if (x.iBottom >= CurrentOb.iBottom)
                        {
                            CurrentOb.NextB = start_y;
                            start_y = CurrentOb;
                        }
                        else
                            while (true)
                            {
                                if (x.NextB == null)
                                {
                                    x.NextB = CurrentOb;
                                    break;
                                }
                                else
                                    if (x.NextB.iBottom >= CurrentOb.iBottom)
                                    {
                                        CurrentOb.NextB = x.NextB;
                                        x.NextB = CurrentOb;
                                        break;
                                    }
                                    else
                                        x = x.NextB;
                            }
                }

                this.StartR = start_x;
                this.StartB = start_y;

                // The last argument is a random integer from 1 to 8.
                this.p = new Pathfinder(lStartX, lStartY, lEndX, lEndY, start_x, start_y, new Location(), 1 + r.Next(8));
                this.p.SetupList();
                this.iCycle = 0;
            }

            // Every process() call, evaluates the next pathnode.
            if (this.iEndOfTestTimer == 0)
            {
                // A true result ends the test. The pause is 0 seconds for stepping or full runs
                // and 2 seconds when animating, and the cycle count and the distance or failure
                // are recorded once.
                if (this.p.Solve())
                {
                    if (this.iTimerLength == 0 || !this.bAnimate)
                        this.iEndOfTestTimer = this.CalcTime(0);
                    else this.iEndOfTestTimer = this.CalcTime(2); // Wait 2 seconds after completion.
                    iTotalTests++;
                    iTotalCycles += iCycle;
                    if (this.p.bFoundSolution)
                        this.lTotalDistance += p.ActiveGoal.lDistance;
                    else this.iFailures++;
                }
                // iCycle counts steps of the current test; on the finishing call it is added to
                // the total before this increment.
                this.iCycle++;
            }
            else
            {
                // The test is reset only when the current second is strictly greater than the
                // stored one. With offset 0 this happens on the first call in a later second; with
                // offset 2 it takes more than two seconds.
                if (this.CalcTime(0) > this.iEndOfTestTimer)
                {
                    this.iEndOfTestTimer = 0; // Reset Timer
                    // Clearing the heads stops the paint handler drawing the old field, and a null
                    // p makes the next Process call build a new one.
                    StartR = StartB = null;     // Clear old obstacles
                    this.p = null;
                }
            }
        }

        public uint CalcTime(int offset)
        {
            // Seconds counted from the day-of-month value. For example, day 3 at 10:00:05 gives
            // 3·86400 + 36000 + 5 = 295205; offset adds whole seconds.
            return (uint)(DateTime.Now.Day * 86400 + DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second + offset);
        }
    }
}
