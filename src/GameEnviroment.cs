/*
 * Runs one game screen. Each frame, update() reads the mouse and keyboard and handles the
 * on-screen buttons. While the game is neither paused nor over, it advances the Jar. It then ticks
 * bomb countdowns, recomputes the level and refreshes the Scores display. The jar, the scoreboard
 * and any BombBlind overlays all sit on GameEnviromentCanvas, so bombBlind entries must leave both
 * the canvas and the list. Level settings come from a ten-entry LevelInfo table indexed by
 * curLevel - 1. The int that update() returns is a request code for the caller, and it stays set
 * until reset() clears it.
 */
namespace TestApp2
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Linq;
    using TestApp2.Keyboard;


    public partial class GameEnviroment : UserControl
    {
        public Jar jar;
        private Scores scoreboard;
        /// <summary>
        /// Level in the range 1..10. It indexes levelInfo as curLevel - 1, so every path that
        /// changes it keeps it inside that range.
        /// </summary>
        public short curLevel = 1;
        /// <summary>
        /// When true, the level follows periodic evaluations and an expired timer ends the game.
        /// When false, the level follows the count of sweets collected.
        /// </summary>
        public bool adaptive;
        /// <summary>
        /// Code handed back from update(): 1 from the lower-right button, 2 from the top button at
        /// x 100, 3 from Space after game over, and 0 after reset().
        /// </summary>
        public int toReturn;
        /// <summary>
        /// One LevelInfo per level. Entries 5..9 (levels 6-10) are built with true and the rest
        /// with false.
        /// </summary>
        private LevelInfo[] levelInfo;
        /// <summary>
        /// Counts update_level calls in adaptive mode; an evaluation runs when the count reaches
        /// 1800.
        /// </summary>
        private int lastupdated;
        /// <summary>
        /// Latched by a button press so that a held mouse button acts once; it is cleared only
        /// after the button is released.
        /// </summary>
        private bool mouseClicked;
        private bool paused;


        public GameEnviroment()
        {
            InitializeComponent();
            jar = new Jar();
            GameEnviromentCanvas.Children.Add(jar);
            scoreboard = new Scores();
            GameEnviromentCanvas.Children.Add(scoreboard);
            levelInfo = new LevelInfo[10];
            levelInfo[0] = new LevelInfo(false);
            levelInfo[1] = new LevelInfo(false);
            levelInfo[2] = new LevelInfo(false);
            levelInfo[3] = new LevelInfo(false);
            levelInfo[4] = new LevelInfo(false);
            levelInfo[5] = new LevelInfo(true);
            levelInfo[6] = new LevelInfo(true);
            levelInfo[7] = new LevelInfo(true);
            levelInfo[8] = new LevelInfo(true);
            levelInfo[9] = new LevelInfo(true);

        }

        /// <summary>
        /// Returns everything to a fresh game, including all ten LevelInfo entries and the pause
        /// image.
        /// </summary>
        public void reset()
        {
            toReturn = 0;
            paused = false;
            this.pauseButton.Source = new BitmapImage(new Uri("content/buttons/pauseOff.png", UriKind.Relative));
            lastupdated = 0;
            jar.reset_jar();
            scoreboard.reset();
            curLevel = 1;
            for (int i = 0; i < 10; i++)
            {
                levelInfo[i].reset_level();
            }
            // Blinds are taken off the canvas before the list is cleared; clearing the list alone
            // would leave them drawn.
            for (int i = 0; i < jar.bombBlind.Count(); i++)
            {
                GameEnviromentCanvas.Children.Remove(jar.bombBlind[i]);
            }
            jar.bombBlind.Clear();
        }
        /// <summary>
        /// Hit-tests fixed rectangles in canvas coordinates. A press counts only on a frame where
        /// the button is down and mouseClicked is clear.
        /// </summary>
        public void check_button_click(Point MousePoint, bool MouseDown, KeyHandler keyHandler)
        {
            if (mouseClicked && !MouseDown)
            {
                mouseClicked = false;
            }
            // A 95-pixel square at (700, 480): it requests code 1 and also pauses.
            if (MousePoint.X >= 700 && MousePoint.X <= 700 + 95 && MousePoint.Y >= 480 && MousePoint.Y <= 480 + 95)
            {
                if (MouseDown && !mouseClicked)
                {
                    toReturn = 1;
                    mouseClicked = true;
                    paused = true;
                    this.pauseButton.Source = new BitmapImage(new Uri("content/buttons/pauseOn.png", UriKind.Relative));
                }
            }

            // An 80-pixel square at (10, 20) toggles pause, which stops or restarts the jar timer
            // and swaps the button image.
            if (MousePoint.X >= 10 && MousePoint.X <= 10 + 80 && MousePoint.Y >= 20 && MousePoint.Y <= 20 + 80)
            {
                if (MouseDown && !mouseClicked)
                {
                    if (paused)
                    {
                        paused = false;
                        jar.timeractive = true;
                        this.pauseButton.Source = new BitmapImage(new Uri("content/buttons/pauseOff.png", UriKind.Relative));

                    }
                    else
                    {
                        paused = true;
                        jar.timeractive = false;
                        this.pauseButton.Source = new BitmapImage(new Uri("content/buttons/pauseOn.png", UriKind.Relative));
                    }
                    mouseClicked = true;
                }
            }

            // An 80-pixel square at (100, 20) sets code 2 but does not set mouseClicked.
            if (MousePoint.X >= 100 && MousePoint.X <= 100 + 80 && MousePoint.Y >= 20 && MousePoint.Y <= 20 + 80)
            {
                if (MouseDown && !mouseClicked)
                {
                    toReturn = 2;
                }
            }
            // Space is checked only once the scoreboard reports game over.
            if (scoreboard.gameover && keyHandler.IsKeyPressed(Key.Space))
            {
                toReturn = 3;
            }
        }

        public int update(Point mousePoint, bool mouseDown, KeyHandler keyHandler)
        {
            // Buttons are handled first so that a pause toggled this frame already keeps the jar
            // from advancing.
            check_button_click(mousePoint, mouseDown, keyHandler);

            if (!scoreboard.gameover && !paused)
            {
                jar.timeractive = true;
                // The game ends when update_jar returns true, or in adaptive mode when timeleft
                // has reached zero.
                if (jar.update_jar(curLevel, levelInfo[curLevel - 1], mousePoint, mouseDown) || (adaptive && jar.timeleft <= 0))
                {
                    scoreboard.gameover = true;
                }
            }
            else
            {
                jar.timeractive = false;
            }
            // While paused, bombs, level and scoreboard are frozen. After game over they still
            // run, so the scoreboard keeps animating.
            if (!paused)
            {
                update_bomb();
                update_level();
                scoreboard.update(jar.score, curLevel, jar.timeleft, adaptive);
            }
            return toReturn;
        }
        public void update_bomb()
        {
            if (!scoreboard.gameover)
            {
                // Each live bomb (sweet_type != -1) counts calls in bombLastUpdate. About every 61
                // calls its bombtimeleft drops by one, and it explodes when that goes below zero.
                // For example, bombtimeleft 2 explodes on its third decrement.
                for (int i = 0; i < jar.sweets.Count(); i++)
                {

                    for (int j = 0; j < jar.sweets[i].Count(); j++)
                    {
                        if (jar.sweets[i][j].isBomb && jar.sweets[i][j].sweet_type != -1)
                        {
                            if (jar.sweets[i][j].bombLastUpdate >= 60)
                            {
                                jar.sweets[i][j].bombLastUpdate = 0;
                                jar.sweets[i][j].bombtimeleft--;

                                if (jar.sweets[i][j].bombtimeleft < 0)
                                {
                                    // The blind is placed horizontally centred on the sweet at its
                                    // top edge, in canvas coordinates: jar origin plus sweet
                                    // origin plus the sweet's width and height offsets.
                                    BombBlind tempBlind = new BombBlind(500, new Point((float)(jar.startPoint.X + jar.sweets[i][j].startPoint.X + jar.sweets[i][j].widthDiff + jar.sweets[i][j].sideSize / 2), (float)(jar.startPoint.Y + jar.sweets[i][j].startPoint.Y + jar.sweets[i][j].heightDiff)), jar.sweets[i][j].sideSize);
                                    jar.bombBlind.Add(tempBlind);
                                    GameEnviromentCanvas.Children.Add(tempBlind);
                                    // The bomb cell is reset, and the explosion is counted both in
                                    // the jar total and in the current level's info.
                                    jar.sweets[i][j].reset_sweet();
                                    jar.totalBombsExploded++;
                                    jar.curLevelInfo.bombsBlown++;
                                }
                            }
                            else
                            {
                                jar.sweets[i][j].bombLastUpdate++;
                            }
                        }
                    }
                }
            }
            // Blinds keep ageing even after game over.
            update_bombblind();

        }

        public void update_bombblind()
        {
            for (int i = 0; i < jar.bombBlind.Count(); i++)
            {
                // A true result from BombBlind.update() marks it finished. The i-- makes up for
                // the shift after Remove, so the next blind is not skipped.
                if (jar.bombBlind[i].update())
                {
                    GameEnviromentCanvas.Children.Remove(jar.bombBlind[i]);
                    jar.bombBlind.Remove(jar.bombBlind[i]);
                    i--;
                }
            }
        }
        public void update_level()
        {
            if (adaptive)
            {
                lastupdated++;
                // Every 1800 calls, the current level's LevelInfo judges the stats gathered by the
                // jar.
                if (lastupdated >= 30 * 60)
                {
                    lastupdated = 0;
                    int judge = levelInfo[curLevel - 1].evaluate_level(jar.collect_level_info());
                    // Levels 1-5 drop at judge <= -50 and rise at >= 0; levels 6-10 drop at <= -25
                    // and rise only at >= 10. For example, level 3 with judge -60 goes to 2, while
                    // level 7 with judge 5 stays put.
                    if (curLevel <= 5)
                    {
                        if (judge <= -50 && curLevel != 1)
                        {
                            curLevel--;
                        }

                        else if (judge >= 0 && curLevel != 10)
                        {
                            curLevel++;
                        }
                    }
                    else
                    {
                        if (judge <= -25 && curLevel != 1)
                        {
                            curLevel--;
                        }

                        else if (judge >= 10 && curLevel != 10)
                        {
                            curLevel++;
                        }
                    }
                }
            }
            else
            {
                // Without adaptive mode, the level comes from cumulative sweetsCollected bands.
                // For example, 500 sweets gives level 5 and 2000 or more gives level 10.
                if (jar.sweetsCollected < 50)
                {
                    curLevel = 1;
                }
                else if (jar.sweetsCollected >= 50 && jar.sweetsCollected < 150)
                {
                    curLevel = 2;
                }
                else if (jar.sweetsCollected >= 150 && jar.sweetsCollected < 300)
                {
                    curLevel = 3;
                }
                else if (jar.sweetsCollected >= 300 && jar.sweetsCollected < 450)
                {
                    curLevel = 4;
                }
                else if (jar.sweetsCollected >= 450 && jar.sweetsCollected < 550)
                {
                    curLevel = 5;
                }
                else if (jar.sweetsCollected >= 550 && jar.sweetsCollected < 800)
                {
                    curLevel = 6;
                }
                else if (jar.sweetsCollected >= 800 && jar.sweetsCollected < 1100)
                {
                    curLevel = 7;
                }
                else if (jar.sweetsCollected >= 1100 && jar.sweetsCollected < 1450)
                {
                    curLevel = 8;
                }
                else if (jar.sweetsCollected >= 1450 && jar.sweetsCollected < 2000)
                {
                    curLevel = 9;
                }
                else if (jar.sweetsCollected >= 2000)
                {
                    curLevel = 10;
                }
            }
        }
    }
}
