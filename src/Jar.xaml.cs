/*
 * Runs a falling-sweets puzzle in a jar-shaped triangular grid of Sweet controls. The constructor
 * sizes the lattice, centres the control and starts a one-second countdown, and update_jar
 * advances the game one step per call. Each step animates and settles falling sweets and clears
 * expired metal sweets. After a level-dependent delay it spawns sweets into random open top-row
 * cells, returning true for game over if the first has no room. On other calls it flags connected
 * same-type groups of three or more, scores a fresh click on one, and refreshes every sweet. Each
 * sweet's sweetChecked and sweetGrouped flags are scratch state shared by these passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TestApp2
{
    public partial class Jar : UserControl
    {
        /// <summary>
        /// Top-left of the jar on its parent canvas. The constructor centres it in screenSize and
        /// writes it to Canvas.Left/Top, and check_user_click subtracts those values to turn mouse
        /// positions into jar coordinates.
        /// </summary>
        public Point startPoint = new Point(0, 0);
        /// <summary>
        /// Assumed screen size in pixels, used only to centre the jar.
        /// </summary>
        private Point screenSize = new Point(800, 600);
        /// <summary>
        /// update_jar overwrites this on every call. It selects the spawn delay, sweets per spawn,
        /// sweet variety, metal and bomb timing, and the multiplier in the score formula.
        /// </summary>
        public short curLevel = 1;

        /// <summary>
        /// Configured in the constructor to fire once per second; each tick counts timeElapsed up
        /// and timeleft down while timeractive.
        /// </summary>
        private DispatcherTimer dt = new DispatcherTimer();

        /// <summary>
        /// Amount a moving sweet's offset changes per drop_sweets step. Diagonal moves use
        /// sweetspeed/4 vertically and sweetspeed/4*3 horizontally, which integer division makes 1
        /// and 3.
        /// </summary>
        int sweetspeed = 4;
        private bool dropconsweets = true;
        /// <summary>
        /// drop_sweets runs only once cursweetspeeddelay has reached this value. At 0 it runs on
        /// every call, and the counter goes back to 0 each time.
        /// </summary>
        int sweetspeeddelay = 0;
        /// <summary>
        /// Base number of update_jar calls between spawns. Levels 3-4 and 10+ wait 40 calls, levels
        /// 5-6 wait 60.
        /// </summary>
        int sweetdropdelay = 50;
        int cursweetspeeddelay = 0;
        int cursweetdropdelay = 0;

        /// <summary>
        /// From level 4 on, counts spawns; the spawn on which it equals metalDropEvery is forced to
        /// metal (type 5), so every 20th spawn is metal.
        /// </summary>
        int metalCurTimer = 0;
        int metalDropEvery = 20;
        public int totalMetal = 0;

        /// <summary>
        /// From level 6 on, counts non-metal spawns; the spawn on which it equals bombDropEvery
        /// becomes a bomb and the counter restarts.
        /// </summary>
        public int bombCurTimer = 0;
        public int bombDropEvery = 20;
        public int totalBombs = 0;
        public int totalBombsExploded = 0;
        public List<BombBlind> bombBlind = new List<BombBlind>();

        /// <summary>
        /// Floating score labels, each also a child of JarCanvas until update_scoreText removes it.
        /// </summary>
        private List<ScoreText> scoreText = new List<ScoreText>();
        /// <summary>
        /// Statistics object handed in by update_jar; successful clicks and bomb spawns add to its
        /// counters.
        /// </summary>
        public LevelInfo curLevelInfo;

        public Jar()
        {
            InitializeComponent();

            // Lattice geometry with a 30° angle: sweetWidthDiff = 25·sin30 = 12.5 and
            // sweetHeightDiff = 25·cos30 ≈ 21.65.
            sweetSize = 25;

            double angle = System.Math.PI / 6;

            sweetWidthDiff = (System.Math.Sin(angle) * sweetSize);
            sweetHeightDiff = (System.Math.Cos(angle) * sweetSize);

            // Jar side = 6·12.5 + 7·25 = 250, so widthDiff = 125 and heightDiff ≈ 216.5.
            sideSize = sweetWidthDiff * 6 + (sweetSize * 7);
            trueCols = 4;

            widthDiff = (System.Math.Sin(angle) * sideSize);
            heightDiff = (System.Math.Cos(angle) * sideSize);

            // The ratio is 2·250/25 = 20 in exact arithmetic, so rows is 19 unless floating-point
            // rounding leaves the ratio just below 20.
            rows = ((int)System.Math.Floor(heightDiff * 2 / sweetHeightDiff) - 1);

            // Centres the jar: X = (800 - (125·2 + 250))/2 = 150 and Y = (600 - 216·2)/2 - 10 =
            // 74. The int casts truncate heightDiff to 216.
            startPoint = new Point((screenSize.X - ((int)widthDiff * 2 + (int)sideSize)) / 2, (screenSize.Y - (int)heightDiff * 2) / 2 - 10);

            this.SetValue(Canvas.LeftProperty, startPoint.X);
            this.SetValue(Canvas.TopProperty, startPoint.Y);

            // The grid is built once here. setupSweetsGrid appends rows, so a second call would
            // add a second set.
            setupSweetsGrid();

            // The one-second tick drives the countdown independently of how often update_jar is
            // called.
            dt.Interval = new TimeSpan(0, 0, 1);
            dt.Tick += new EventHandler(dt_Tick);
            dt.Start();

        }

        /// <summary>
        /// Empties every cell and zeroes the counters for a new game without rebuilding the grid.
        /// curLevel stays 0 until the next update_jar call supplies the level, and timeractive
        /// restarts the 900-second countdown.
        /// </summary>
        public void reset_jar()
        {

            for (int i = 0; i < sweets.Count; i++)
            {
                for (int j = 0; j < sweets[i].Count; j++)
                {
                    sweets[i][j].reset_sweet();
                }
            }

            score = 0; 
            sweetsCollected = 0;

            curLevel = 0;

            metalCurTimer = 0;
            totalMetal = 0;

            bombCurTimer = 0;
            totalBombs = 0;
            totalBombsExploded = 0;

            timeElapsed = 0;
            timeleft = 900;
            timeractive = true;

            scoreText.Clear();
        }

        /// <summary>
        /// Geometry computed once in the constructor and reused when laying out the grid.
        /// </summary>
        private double sideSize;
        private double widthDiff;
        private double heightDiff;
        private double sweetWidthDiff;
        private double sweetHeightDiff;
        private int sweetSize;

        /// <summary>
        /// Jagged grid indexed as sweets[row][index]. Rows differ in length, so neighbours are
        /// matched by gridLocation rather than by index, and a sweet_type of -1 marks an empty
        /// cell.
        /// </summary>
        public List<List<Sweet>> sweets = new List<List<Sweet>>();
        /// <summary>
        /// Seconds remaining, decremented by dt_Tick while timeractive.
        /// </summary>
        public long timeleft = 900;
        int trueCols;
        int rows;

        public long score = 0;
        public int sweetsCollected = 0;
        public int timeElapsed = 0;

        /// <summary>
        /// Stays true while the mouse is held after a press, so one press acts only once.
        /// </summary>
        bool playerPriorClick = false;
        public bool timeractive = false;

        /// <summary>
        /// This will setup the sweets grid
        /// </summary>
        public void setupSweetsGrid()
        {
            // Row widths follow a repeating +1, -1, +1 cycle above the middle and -1, +1, -1 below
            // it, starting from 3. With 19 rows the widths are
            // 4,3,4,5,4,5,6,5,6,7,6,5,6,5,4,5,4,3,4: a jar that widens to 7 cells at row 9 and
            // narrows again.
            int next_col = trueCols - 1;
            int increment = 1;

            for(int i = 0; i < rows; i++)
            {
                List<Sweet> row = new List<Sweet>();

                if (increment == 1)
                {
                    if (i <= System.Math.Floor((double)(rows / 2)))
                    {
                        next_col++;
                    }
                    else
                    {
                        next_col--;
                    }
                    increment = 2;
                }
                else if (increment == 2)
                {
                    if (i <= System.Math.Floor((double)(rows / 2)))
                    {
                        next_col--;
                    }
                    else
                    {
                        next_col++;
                    }
                    increment = 3;
                }
                else if (increment == 3)
                {
                    if (i <= System.Math.Floor((double)(rows / 2)))
                    {
                        next_col++;
                    }
                    else
                    {
                        next_col--;
                    }
                    increment = 1;
                }

                // On the two middle rows (8 and 9 for 19 rows) the cycle is forced to its third
                // step. This makes row 9 grow to the widest row and row 10 start shrinking.
                if (i <= System.Math.Floor((double)(rows / 2)) && i + 1 >= System.Math.Floor((double)(rows / 2)))
                {
                    increment = 3;
                }

                // Grid X of cell j is (trueCols - next_col) + 2j, so X steps by 2 within a row and
                // alternates parity between rows. Pixel x = 125 + (4 - next_col)·37 + 74j and y =
                // 10 + 21i; row 9, with 7 cells, starts at X = -3 and x = 14.
                for (int j = 0; j < next_col; j ++)
                {
                    Sweet tempSweet = new Sweet(new Point((int)widthDiff + (trueCols - next_col) * ((int)sweetWidthDiff + sweetSize) + ((int)sweetWidthDiff * 2 + (sweetSize * 2)) * j, (10) + (int)sweetHeightDiff * i), sweetSize, new Point((trueCols - next_col + j * 2), i));
                    row.Add(tempSweet);
                }

                sweets.Add(row);
            }

            for (int i = 0; i < sweets.Count; i++)
            {
                for (int j = 0; j < sweets[i].Count; j++)
                {
                    // Cells are never removed from the canvas; emptying and filling happen in
                    // place through reset_sweet and update_sweet.
                    this.JarCanvas.Children.Add(sweets[i][j]);
                }
            }
        }


        /// <summary>
        /// Counts only while timeractive, so a paused game keeps its time.
        /// </summary>
        void dt_Tick(object sender, EventArgs e)
        {
            
            if (timeractive)
            {
                timeElapsed++;
                timeleft--;
                dt.Start();
                
            }
        }

        /// <summary>
        /// Advances the game one step and returns true when the first spawn of a spawn event finds
        /// no room. Sweets move and expired metal is cleared before any spawn. Because the spawn
        /// branch returns early, grouping, clicks, score labels and sweet refresh run only on calls
        /// that do not spawn.
        /// </summary>
        public bool update_jar(short nCurLevel, LevelInfo levelInfo, Point mousePoint, bool mouseDown)
        {
            curLevelInfo = levelInfo;
            curLevel = nCurLevel;
            drop_sweets();
            update_metal();

            // This will initialize a drop of a row of sweets
            if (dropconsweets)
            {

                int numOfDrops = 1;
                int dropdelayrange = 0;
                bool gameover = false;

                // && binds tighter than ||, so this matches levels 3-4 or 10 and above.
                // dropdelayrange is subtracted from sweetdropdelay, giving a wait of 40 calls
                // here, 60 at levels 5-6 and 50 otherwise.
                if (curLevel >= 3 && curLevel <= 4 || curLevel >= 10)
                {
                    dropdelayrange = 10;
                }
                else if (curLevel >= 5 && curLevel <= 6)
                {
                    dropdelayrange = -10;
                }

                // Sweets spawned per spawn event: 1 through level 4, 2 at levels 5-7, 3 at levels
                // 8-9, and 4 from level 10.
                if (curLevel >= 5 && curLevel <= 7)
                {
                    numOfDrops = 2;
                }
                else if (curLevel >= 8 && curLevel <= 9)
                {
                    numOfDrops = 3;
                }
                else if (curLevel >= 10)
                {
                    numOfDrops = 4;
                }

                if (cursweetdropdelay >= sweetdropdelay - dropdelayrange)
                {
                    Random rand = new Random();

                    for (int l = 0; l < numOfDrops; l++)
                    {

                        if (!gameover)
                        {
                            bool actualdrop = false;
                            // Shuffles the column indices 0..trueCols-1 with 100 random swaps, so
                            // the open top-row cell chosen below is random. Only those four
                            // indices of row 0 are used, matching row 0's width of 4.
                            int[] col_array = new int[trueCols];

                            for (int col = 0; col < trueCols; col++)
                            {
                                col_array[col] = col;
                            }

                            int randCountOfRandRuns = 100;

                            for (int z = 0; z < randCountOfRandRuns; z++)
                            {
                                int c1 = rand.Next(trueCols);
                                int c2 = rand.Next(trueCols);

                                int other = col_array[c1];
                                col_array[c1] = col_array[c2];
                                col_array[c2] = other;
                            }

                            // Restarting the wait here means the next spawn event comes a full
                            // delay after this one.
                            cursweetdropdelay = 0;

                            bool topRowFull = true;
                            int nSweetPos = 0;

                            // Takes the first open cell in shuffled order; setting col to trueCols
                            // ends the loop.
                            for (int col = 0; col < trueCols; col++)
                            {
                                if (sweets[0][col_array[col]].sweet_type == -1)
                                {
                                    topRowFull = false;
                                    nSweetPos = col_array[col];
                                    col = trueCols;
                                }
                            }

                            if (!topRowFull)
                            {
                                // Regular types 0-3 are used on level 1, and types 0-4 from level
                                // 2.
                                int randMax = 4;
                                if (curLevel >= 2)
                                {
                                    randMax = 5;
                                }

                                int randSweeetType = rand.Next(randMax);

                                if (curLevel >= 4)
                                {
                                    ++metalCurTimer;
                                    if (metalDropEvery == metalCurTimer)
                                    {
                                        metalCurTimer = 0;

                                        randSweeetType = 5; // metal
                                    }
                                }

                                bool bomb = false;
                                if (curLevel >= 6)
                                {
                                    // A spawn already forced to metal does not advance the bomb
                                    // counter, so one spawn is never both metal and a bomb.
                                    if (randSweeetType != 5) // check for metal conflict
                                    {
                                        ++bombCurTimer;
                                        if (bombDropEvery == bombCurTimer)
                                        {
                                            bombCurTimer = 0;

                                            bomb = true;
                                        }
                                    }
                                }

                                // Countdown values handed to the new sweet. Metal lasts 10, 15 or
                                // 20 units of update_metal's 61-call cycle as the level rises,
                                // while bombTime goes 20, 15, 10.
                                int metalTime = 10;
                                int bombTime = 20;
                                if (curLevel >= 7 && curLevel <= 8)
                                {
                                    metalTime = 15;
                                    bombTime = 15;
                                }
                                else if (curLevel >= 9)
                                {
                                    metalTime = 20;
                                    bombTime = 10;
                                }

                                if (add_single_sweet(randSweeetType, nSweetPos, bomb, bombTime, metalTime))
                                {
                                    actualdrop = false;
                                    if (randSweeetType == 5)
                                    {
                                        ++totalMetal;
                                    }

                                    if (bomb)
                                    {
                                        ++totalBombs;
                                        curLevelInfo.bombs += 1;
                                    }
                                }
                                else
                                {
                                    if (l == 0)
                                    {
                                        actualdrop = true;
                                    }
                                    else
                                    {
                                        actualdrop = false;
                                    }
                                }

                                // gameover is recomputed on each pass, and only a failure on the
                                // first pass sets it. Once it is true, the remaining passes are
                                // skipped; failures on later passes just skip that spawn.
                                gameover = actualdrop;
                            }
                            else
                            {
                                if (l == 0)
                                {
                                    gameover = true;
                                }
                                else
                                {
                                    gameover = false;
                                }
                            }

                        }
                    }

                    // Returning here skips find_groupings, click handling, score labels and
                    // update_all_sweets for this call.
                    return gameover;
                }
                else
                {
                    // Counts calls until the next spawn event.
                    cursweetdropdelay++;
                }
            }

            find_groupings();
            check_user_click(mousePoint, mouseDown);

            update_scoreText();
            update_all_sweets();

            return false;
        }

        /// <summary>
        /// Advances each label and drops it from both the canvas and the list once its opacity
        /// reaches 0. The i-- keeps the loop from skipping the element that slides into the removed
        /// slot.
        /// </summary>
        public void update_scoreText()
        {
            for (int i = 0; i < scoreText.Count; i++)
            {
                scoreText[i].update();

                if (scoreText[i].scoreText.Opacity <= 0)
                {
                    this.JarCanvas.Children.Remove(scoreText[i]);
                    scoreText.Remove(scoreText[i]);
                    i--;
                }
            }

        }

        /// <summary>
        /// Fills an empty top-row cell and returns false if the cell is taken. The offset of minus
        /// twice the cell's heightDiff starts the sweet above its slot, so drop_sweets animates it
        /// falling in. Metal and bomb update counters start at 0, with the given countdowns.
        /// </summary>
        public bool add_single_sweet(int sweet_type, int position, bool bomb, int bombTime, int metalTime)
        {
            if (sweets[0][position].sweet_type == -1)
            {
                sweets[0][position].reset_sweet();
                sweets[0][position].update_sweet(sweet_type, new Point(0, -(sweets[0][position].heightDiff * 2)), 0, metalTime, 0, bombTime, bomb);
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Moves every sweet one step. sweet_loctaion is an offset from the cell's resting spot,
        /// and non-zero offsets shrink toward (0,0). A resting sweet moves to a lower empty cell by
        /// copying its type and timers there, with an offset pointing back to its old cell, and
        /// then emptying the old cell. Later calls show that move as an animation. Rows are scanned
        /// bottom-up, so lower sweets move before those above are judged.
        /// </summary>
        public void drop_sweets()
        {
            if (cursweetspeeddelay >= sweetspeeddelay)
            {

                // Iterate from bot of jar going up
                for (int i = sweets.Count() - 1; i >= 0; i--)
                {
                    for (int j = 0; j < sweets[i].Count(); j++)
                    {

                        // Types 0 to 6 move; empty cells (-1) are skipped.
                        if (sweets[i][j].sweet_type >= 0 && sweets[i][j].sweet_type <= 6)
                        {
                            // A sweets position can only have 3 cases
                            // 1. (X, neg) 2. ( 0, neg ) 3 (neg, 0), X means any other value but 0

                            if (sweets[i][j].sweet_loctaion.Y < 0 && sweets[i][j].sweet_loctaion.X == 0)
                            {
                                // Straight fall: Y rises by sweetspeed per step and is clamped to
                                // 0 instead of overshooting, e.g. -10 → -6 → -2 → 0.
                                if (sweets[i][j].sweet_loctaion.Y + sweetspeed >= 0)
                                {
                                    sweets[i][j].sweet_loctaion.Y = 0;
                                }
                                else
                                {
                                    sweets[i][j].sweet_loctaion.Y += sweetspeed;
                                }
                            }
                            else if (sweets[i][j].sweet_loctaion.Y == 0 && sweets[i][j].sweet_loctaion.X != 0)
                            {
                                // Horizontal slide toward 0 by sweetspeed per step, clamped the
                                // same way.
                                if (sweets[i][j].sweet_loctaion.X > 0)
                                {
                                    if (sweets[i][j].sweet_loctaion.X - sweetspeed <= 0)
                                    {
                                        sweets[i][j].sweet_loctaion.X = 0;
                                    }
                                    else
                                    {
                                        sweets[i][j].sweet_loctaion.X -= sweetspeed;

                                    }
                                }
                                else if (sweets[i][j].sweet_loctaion.X < 0)
                                {
                                    if (sweets[i][j].sweet_loctaion.X + sweetspeed >= 0)
                                    {
                                        sweets[i][j].sweet_loctaion.X = 0;
                                    }
                                    else
                                    {
                                        sweets[i][j].sweet_loctaion.X += sweetspeed;
                                    }
                                }
                            }
                            else if (sweets[i][j].sweet_loctaion.Y < 0 && sweets[i][j].sweet_loctaion.X != 0)
                            {
                                // Diagonal move: Y changes by 1 and X by 3 per step, each clamped
                                // to 0 on its own. When one axis finishes first, the sweet
                                // continues in one of the single-axis cases above.
                                if (sweets[i][j].sweet_loctaion.Y + sweetspeed / 4 >= 0)
                                {
                                    sweets[i][j].sweet_loctaion.Y = 0;
                                }
                                else
                                {
                                    sweets[i][j].sweet_loctaion.Y += sweetspeed / 4;
                                }

                                if (sweets[i][j].sweet_loctaion.X > 0)
                                {
                                    if (sweets[i][j].sweet_loctaion.X - sweetspeed / 4 * 3 <= 0)
                                    {
                                        sweets[i][j].sweet_loctaion.X = 0;
                                    }
                                    else
                                    {
                                        sweets[i][j].sweet_loctaion.X -= sweetspeed / 4 * 3;

                                    }
                                }
                                else if (sweets[i][j].sweet_loctaion.X < 0)
                                {
                                    if (sweets[i][j].sweet_loctaion.X + sweetspeed / 4 * 3 >= 0)
                                    {
                                        sweets[i][j].sweet_loctaion.X = 0;
                                    }
                                    else
                                    {
                                        sweets[i][j].sweet_loctaion.X += sweetspeed / 4 * 3;
                                    }
                                }
                            }
                            else if ((i + 1) < rows) // Has drop been completed
                            {

                                bool fellPerfectly = false;

                                // Find possiblealities to fall perfectly into spot. This should be checked prior to checking the other alogs
                                if ((i + 2) < rows)
                                {
                                    for (int g = (sweets[i + 2].Count - 1); g >= 0; g--)
                                    {
                                        if (sweets[i + 2][g].gridLocation.X == sweets[i][j].gridLocation.X)
                                        {
                                            if (sweets[i + 2][g].sweet_type == -1)
                                            {
                                                bool sideLeft = false;
                                                bool sideRight = false;

                                                // sideRight records a filled cell at X-1 in the row
                                                // between, and sideLeft one at X+1. A cell that does
                                                // not exist leaves its flag false and so counts as
                                                // empty.
                                                for (int k = 0; k < sweets[i + 1].Count(); k++)
                                                {
                                                    if (sweets[i + 1][k].gridLocation.X + 1 == sweets[i][j].gridLocation.X)
                                                    {
                                                        if (sweets[i + 1][k].sweet_type != -1)
                                                        {
                                                            sideRight = true;
                                                        }
                                                    }
                                                    else if (sweets[i + 1][k].gridLocation.X - 1 == sweets[i][j].gridLocation.X)
                                                    {
                                                        if (sweets[i + 1][k].sweet_type != -1)
                                                        {
                                                            sideLeft = true;
                                                        }
                                                    }
                                                }

                                                if (!sideRight || !sideLeft)
                                                {
                                                    // Copies type, timers and bomb flag down and starts
                                                    // the sweet twice the cell's heightDiff above its
                                                    // new cell, so it appears to fall from where it was.
                                                    sweets[i + 2][g].update_sweet(sweets[i][j].sweet_type, new Point(0, (-((int)sweets[i + 2][g].heightDiff * 2))),
                                                                            sweets[i][j].metalLastUpdate, sweets[i][j].metaltimeleft, sweets[i][j].bombLastUpdate,
                                                                            sweets[i][j].bombtimeleft, sweets[i][j].isBomb);
                                                    sweets[i][j].reset_sweet();

                                                    fellPerfectly = true;
                                                }
                                                
                                            }

                                            // Ends the search, since only one cell in a row can
                                            // have this X.
                                            g = 0; // We are done since we found the row it should fit in
                                        }
                                    }
                                }

                                // Fallback: move one row down diagonally. X+1 (right) is tried
                                // first because k runs from the highest index and X grows with
                                // index.
                                if (!fellPerfectly)
                                {
                                    // Find a place to fall under the sweet
                                    for (int k = sweets[i + 1].Count() - 1; k >= 0; k--)
                                    {

                                        if (sweets[i + 1][k].gridLocation.X == sweets[i][j].gridLocation.X + 1)
                                        {
                                            if (sweets[i + 1][k].sweet_type == -1)
                                            {

                                                // A sweet in the row above at X+1 blocks the
                                                // down-right move.
                                                bool supported = false;

                                                if ((i - 1) >= 0)
                                                {
                                                    for (int m = 0; m < sweets[i - 1].Count(); m++)
                                                    {
                                                        if (sweets[i - 1][m].sweet_type != -1)
                                                        {
                                                            if (sweets[i - 1][m].gridLocation.X - 1 == sweets[i][j].gridLocation.X)
                                                            {
                                                                supported = true;
                                                            }
                                                        }
                                                    }
                                                }

                                                if (!supported)
                                                {
                                                    // The offset (-(widthDiff + sideSize), -heightDiff)
                                                    // of the new cell puts the start up and to the left,
                                                    // where the sweet came from.
                                                    sweets[i + 1][k].update_sweet(sweets[i][j].sweet_type, new Point((-(int)sweets[i + 1][k].widthDiff - sweets[i + 1][k].sideSize), -(int)sweets[i + 1][k].heightDiff),
                                                                                    sweets[i][j].metalLastUpdate, sweets[i][j].metaltimeleft, sweets[i][j].bombLastUpdate,
                                                                                    sweets[i][j].bombtimeleft, sweets[i][j].isBomb);
                                                    sweets[i][j].reset_sweet();
                                                }

                                                // The search ends once an empty X+1 cell is found,
                                                // even when the move was blocked, so X-1 is not
                                                // tried then.
                                                k = 0;
                                            }
                                        }
                                        else if (sweets[i + 1][k].gridLocation.X == sweets[i][j].gridLocation.X - 1 && sweets[i + 1][k].sweet_type == -1)
                                        {
                                            bool supported = false;

                                            if ((i - 1) >= 0)
                                            {
                                                for (int m = 0; m < sweets[i - 1].Count(); m++)
                                                {
                                                    if (sweets[i - 1][m].sweet_type != -1)
                                                    {
                                                        if (sweets[i - 1][m].gridLocation.X + 1 == sweets[i][j].gridLocation.X)
                                                        {
                                                            supported = true;
                                                        }
                                                    }
                                                }
                                            }

                                            if (!supported)
                                            {
                                                sweets[i + 1][k].update_sweet(sweets[i][j].sweet_type, new Point((int)sweets[i + 1][k].widthDiff + sweets[i + 1][k].sideSize, -(int)sweets[i + 1][k].heightDiff),
                                                                                sweets[i][j].metalLastUpdate, sweets[i][j].metaltimeleft, sweets[i][j].bombLastUpdate,
                                                                                sweets[i][j].bombtimeleft, sweets[i][j].isBomb);
                                                sweets[i][j].reset_sweet();

                                                k = 0;
                                            }
                                        }

                                    }

                                }
                            }
                        }
                    }
                }

                // Restarts the step gate after a full pass.
                cursweetspeeddelay = 0;
            }
            else
            {
                cursweetspeeddelay++;
            }
        }

        /// <summary>
        /// Counts down every metal sweet and clears expired ones. metalLastUpdate counts calls from
        /// 0 to 60; the call that finds 60 resets it and takes one from metaltimeleft. One unit
        /// therefore lasts 61 calls, and a metalTime of 10 lasts 610. reset_grouped runs first so
        /// that destory_grouped empties only the expired metal marked here.
        /// </summary>
        public void update_metal()
        {
            reset_grouped();

            for (int i = 0; i < sweets.Count; i++)
            {
                for (int j = 0; j < sweets[i].Count; j++)
                {
                    if (sweets[i][j].sweet_type == 5)
                    {
                        if (sweets[i][j].metalLastUpdate >= 60)
                        {
                            sweets[i][j].metalLastUpdate = 0;
                            sweets[i][j].metaltimeleft -= 1;

                            if (sweets[i][j].metaltimeleft <= 0)
                            {
                                sweets[i][j].sweetGrouped = true;
                            }
                        }
                        else
                        {
                            sweets[i][j].metalLastUpdate += 1;
                        }
                    }
                }
            }

            destory_grouped();
        }

        /// <summary>
        /// Resets the sweetChecked property on all of the sweets
        /// </summary>
        public void reset_checked()
        {
            for (int i = 0; i < sweets.Count(); i++)
            {
                for (int j = 0; j < sweets[i].Count(); j++)
                {
                    sweets[i][j].sweetChecked = false;
                }
            }
        }

        /// <summary>
        /// Resets the sweetGrouped property on all of the sweets
        /// </summary>
        public void reset_grouped()
        {
            for (int i = 0; i < sweets.Count(); i++)
            {
                for (int j = 0; j < sweets[i].Count(); j++)
                {
                    sweets[i][j].sweetGrouped = false;
                }
            }
        }

        /// <summary>
        /// Checks all of the sweets to find matching types.
        /// This is the main loop that finds when you get a
        /// couple in a row
        /// </summary>
        public void find_groupings()
        {
            // Rebuilds the group flags from scratch on each call. Scanning bottom-up, each
            // resting, non-empty sweet not already flagged starts a fresh flood fill. A connected
            // same-type set of three or more resting sweets is flagged by create_group, and that
            // flag is what check_user_click requires. Metal sweets can be flagged too.
            reset_grouped();

            for (int i = sweets.Count() - 1; i >= 0; i--)
            {
                for (int j = sweets[i].Count() - 1; j >= 0; j--)
                {
                    if (!sweets[i][j].sweetGrouped)
                    {

                        if (sweets[i][j].sweet_type != -1 && sweets[i][j].sweet_loctaion.X == 0 && sweets[i][j].sweet_loctaion.Y == 0)
                        {
                            // sweetChecked must be cleared before each fill, because
                            // check_grouping uses it as its visited set and create_group then
                            // reads it.
                            reset_checked();

                            int num_grouped = check_grouping(i, j, sweets[i][j].sweet_type);

                            if (num_grouped >= 3)
                            {
                                create_group(sweets[i][j].sweet_type);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Destorys the grouped sweets
        /// </summary>
        public void destory_grouped()
        {
            for (int i = 0; i < sweets.Count(); i++)
            {
                for (int j = 0; j < sweets[i].Count(); j++)
                {
                    if (sweets[i][j].sweetGrouped)
                    {
                        sweets[i][j].reset_sweet();
                    }
                }
            }
        }

        /// <summary>
        /// Will create the group for the given type. This will
        /// set the sweetGrouped variable to true for the sweets
        /// are correct
        /// </summary>
        public void create_group(int type)
        {
            // sweetChecked marks every cell the last fill visited, including neighbours of another
            // type and moving same-type sweets. The type and zero-offset tests narrow it to the
            // connected group.
            for (int i = sweets.Count() - 1; i >= 0; i--)
            {
                for (int j = sweets[i].Count() - 1; j >= 0; j--)
                {
                    if (sweets[i][j].sweetChecked)
                    {
                        if (sweets[i][j].sweet_type == type)
                        {
                            if (sweets[i][j].sweet_loctaion.X == 0 && sweets[i][j].sweet_loctaion.Y == 0)
                            {
                                sweets[i][j].sweetGrouped = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Will check to see if there is another sweet
        /// that has the same type attatched to it. 
        /// </summary>
        /// <param name="row">the current sweet's row</param>
        /// <param name="col">the current sweet's col</param>
        /// <param name="sweet_type">the current sweet's type</param>
        /// <returns>the number of sweets found in a row that are the same</returns>
        public int check_grouping(int row, int col, int sweet_type)
        {
            // Recursive flood fill over six lattice neighbours: same X two rows up or down, and
            // X±1 one row up or down. Each call marks its cell checked before testing it, so no
            // cell is counted twice. Only resting cells of sweet_type count and spread the search,
            // so three touching resting sweets of type 2 return 3.
            int total = 0;

            if (!sweets[row][col].sweetChecked)
            {
                sweets[row][col].sweetChecked = true;

                if (sweets[row][col].sweet_type == sweet_type)
                {
                    if (sweets[row][col].sweet_loctaion.X == 0 && sweets[row][col].sweet_loctaion.Y == 0)
                    {
                        total++;

                        int up, down;

                        // Neighbours lie within two rows, so the scan covers row-2 to row+2,
                        // clamped to the grid with fallbacks at the edges. Row 0 scans rows 1-2,
                        // and the last row scans the two rows above it. Matching uses
                        // gridLocation, whose Y equals the row index.
                        if ((row - 2) >= 0)
                        {
                            up = row - 2;
                        }
                        else if ((row - 1) >= 0) 
                        {
                            up = row - 1;
                        }
                        else if ((row + 1) < sweets.Count())
                        {
                            up = row + 1;
                        }
                        else
                        {
                            up = row;
                        }

                        if ((row + 2) < sweets.Count())
                        {
                            down = row + 2;
                        }
                        else if ((row + 1) < sweets.Count())
                        {
                            down = row + 1;
                        }
                        else if ((row - 1) >= 0)
                        {
                            down = row - 1;
                        }
                        else
                        {
                            down = row;
                        }

                        for (int i = up; i <= down; i++)
                        {
                            for (int j = 0; j < sweets[i].Count(); j++)
                            {
                                if (!sweets[i][j].sweetChecked)
                                {
                                    if (sweets[i][j].gridLocation.Y == sweets[row][col].gridLocation.Y - 2 && sweets[i][j].gridLocation.X == sweets[row][col].gridLocation.X)
                                    {
                                        total += check_grouping(i, j, sweets[row][col].sweet_type);
                                    }
                                    else if (sweets[i][j].gridLocation.Y == sweets[row][col].gridLocation.Y - 1 && sweets[i][j].gridLocation.X == sweets[row][col].gridLocation.X - 1)
                                    {
                                        total += check_grouping(i, j, sweets[row][col].sweet_type);
                                    }
                                    else if (sweets[i][j].gridLocation.Y == sweets[row][col].gridLocation.Y - 1 && sweets[i][j].gridLocation.X == sweets[row][col].gridLocation.X + 1)
                                    {
                                        total += check_grouping(i, j, sweets[row][col].sweet_type);
                                    }
                                    else if (sweets[i][j].gridLocation.Y == sweets[row][col].gridLocation.Y + 1 && sweets[i][j].gridLocation.X == sweets[row][col].gridLocation.X - 1)
                                    {
                                        total += check_grouping(i, j, sweets[row][col].sweet_type);
                                    }
                                    else if (sweets[i][j].gridLocation.Y == sweets[row][col].gridLocation.Y + 1 && sweets[i][j].gridLocation.X == sweets[row][col].gridLocation.X + 1)
                                    {
                                        total += check_grouping(i, j, sweets[row][col].sweet_type);
                                    }
                                    else if (sweets[i][j].gridLocation.Y == sweets[row][col].gridLocation.Y + 2 && sweets[i][j].gridLocation.X == sweets[row][col].gridLocation.X)
                                    {
                                        total += check_grouping(i, j, sweets[row][col].sweet_type);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return total;
        }

        public void update_all_sweets()
        {
            for (int i = 0; i < sweets.Count(); i++)
            {
                for (int j = 0; j < sweets[i].Count(); j++)
                {
                    sweets[i][j].update();
                }
            }
        }

        /// <summary>
        /// Update function that will test to see if the player
        /// clicks on a sweet
        /// </summary>
        public void check_user_click(Point MousePoint, bool mouseDown)
        {
            // Acts only on the press edge. The first call with mouseDown set records
            // playerPriorClick and tests sweets; later calls while the button is held do nothing,
            // and the first call after release clears the flag.
            if (playerPriorClick && !mouseDown)
            {
                playerPriorClick = false;
                return;
            }

            if (mouseDown && !playerPriorClick)
            {
                playerPriorClick = true;

                for (int i = 0; i < sweets.Count(); i++)
                {
                    for (int j = 0; j < sweets[i].Count(); j++)
                    {
                        if (sweets[i][j].sweet_type != -1)
                        {
                            // Only sweets flagged by find_groupings earlier in the same update can
                            // be clicked.
                            if (sweets[i][j].sweetGrouped)
                            {
                                // Hit test against a circle of radius heightDiff, centred
                                // widthDiff + sideSize/2 across and heightDiff down from the
                                // sweet's startPoint. The mouse is shifted into jar coordinates by
                                // the jar's Canvas.Left/Top, which the constructor sets to (150,
                                // 74). The distance is truncated to int before the comparison.
                                Point point = new Point(sweets[i][j].startPoint.X + (int)sweets[i][j].widthDiff + sweets[i][j].sideSize / 2, sweets[i][j].startPoint.Y + (int)sweets[i][j].heightDiff);
                                int rad = (int)sweets[i][j].heightDiff;

                                Point mp = new Point(MousePoint.X - (double)this.GetValue(Canvas.LeftProperty), MousePoint.Y - (double)this.GetValue(Canvas.TopProperty));

                                int d = (int)Math.Sqrt((mp.X - point.X) * (mp.X - point.X) + (mp.Y - point.Y) * (mp.Y - point.Y));

                                if (d < rad)
                                {
                                    // Clears every group flag and rebuilds only the clicked group,
                                    // so other groups stay unflagged until the next
                                    // find_groupings.
                                    reset_grouped();
                                    reset_checked();

                                    int num_grouped = check_grouping(i, j, sweets[i][j].sweet_type);

                                    // Only regular types 0-4 score; clicking a flagged metal group
                                    // just clears the flags.
                                    if (sweets[i][j].sweet_type <= 4)
                                    {
                                        if (num_grouped >= 3)
                                        {
                                            create_group(sweets[i][j].sweet_type);
                                            destory_grouped();

                                            sweetsCollected += num_grouped;
                                            // Score is ((size - 2) · level)³: a group of 3 on
                                            // level 1 gives 1, and a group of 5 on level 2 gives
                                            // (3·2)³ = 216.
                                            long points = (long)(Math.Pow((num_grouped - 2) * curLevel, 3));
                                            score += points;

                                            // The label appears at the click point in jar
                                            // coordinates and fades through update_scoreText.
                                            ScoreText s = new ScoreText(points, 1, 0.003, mp);

                                            scoreText.Add(s);
                                            this.JarCanvas.Children.Add(s);

                                            curLevelInfo.collections += 1;
                                            curLevelInfo.sweets_collected += num_grouped;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts the regular sweets (types 0-4) left in the jar and finds the most common type.
        /// Ties go to the lower type, since only a strictly larger count replaces it. Returns how
        /// many sweets are of any other regular type; counts 3,7,2,0,5 give largest = 1 and a
        /// result of 10. Metal and empty cells are ignored.
        /// </summary>
        public int collect_level_info()
        {
            int[] typeCounts = new int[5];
            int largest = 0;

            for (int i = 0; i < sweets.Count(); i++)
            {
                for (int j = 0; j < sweets[i].Count(); j++)
                {
                    if (sweets[i][j].sweet_type != -1 && sweets[i][j].sweet_type <= 4)
                    {
                        typeCounts[sweets[i][j].sweet_type] += 1;
                    }
                }
            }

            for (int i = 0; i < 5; i++)
            {
                if (typeCounts[i] > typeCounts[largest])
                {
                    largest = i;
                }
            }

            int sweetsInactive = 0;

            for (int i = 0; i < 5; i++)
            {
                if (i != largest)
                {
                    sweetsInactive += typeCounts[i];
                }
            }

            return sweetsInactive;
        }
    }
}
