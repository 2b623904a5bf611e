/*
 * A screen showing two high-score tables of ten rows each, one loaded as board 1 (level-based) and
 * one as board 2 (adaptive), each through its own highscoredata object. reset() starts both
 * fetches and blanks all forty name and score fields. The caller then polls update() each tick. On
 * each tick, each table shows its loading text while its fetch is running, and otherwise copies
 * that object's first ten names and scores into its rows. update() returns 1 when Escape is
 * pressed and 0 otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TestApp2.Keyboard;
using TestApp2.highscores;

namespace TestApp2
{
    public partial class highscoresDisplay : UserControl
    {
        /// <summary>
        /// Two separate objects let the two fetches run and report progress independently;
        /// levelBased always requests board 1 and adaptive board 2.
        /// </summary>
        highscoredata levelBased = new highscoredata();
        highscoredata adaptive = new highscoredata();

        public highscoresDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call before polling update(), so both tables are requested again and no rows from an
        /// earlier visit stay on screen.
        /// </summary>
        public void reset()
        {
            levelBased.get_highscores(1);
            adaptive.get_highscores(2);

            // Ten names and ten scores per table, forty fields in all, are set to empty strings.
            levelScoresName1.Text = "";
            levelScoresName2.Text = "";
            levelScoresName3.Text = "";
            levelScoresName4.Text = "";
            levelScoresName5.Text = "";
            levelScoresName6.Text = "";
            levelScoresName7.Text = "";
            levelScoresName8.Text = "";
            levelScoresName9.Text = "";
            levelScoresName10.Text = "";

            levelScoresScore1.Text = "";
            levelScoresScore2.Text = "";
            levelScoresScore3.Text = "";
            levelScoresScore4.Text = "";
            levelScoresScore5.Text = "";
            levelScoresScore6.Text = "";
            levelScoresScore7.Text = "";
            levelScoresScore8.Text = "";
            levelScoresScore9.Text = "";
            levelScoresScore10.Text = "";

            adaptiveScoresName1.Text = "";
            adaptiveScoresName2.Text = "";
            adaptiveScoresName3.Text = "";
            adaptiveScoresName4.Text = "";
            adaptiveScoresName5.Text = "";
            adaptiveScoresName6.Text = "";
            adaptiveScoresName7.Text = "";
            adaptiveScoresName8.Text = "";
            adaptiveScoresName9.Text = "";
            adaptiveScoresName10.Text = "";

            adaptiveScoresScore1.Text = "";
            adaptiveScoresScore2.Text = "";
            adaptiveScoresScore3.Text = "";
            adaptiveScoresScore4.Text = "";
            adaptiveScoresScore5.Text = "";
            adaptiveScoresScore6.Text = "";
            adaptiveScoresScore7.Text = "";
            adaptiveScoresScore8.Text = "";
            adaptiveScoresScore9.Text = "";
            adaptiveScoresScore10.Text = "";
        }

        /// <summary>
        /// Returns 1 to ask the caller to leave and 0 to stay. Escape returns at once, so no fields
        /// are refreshed on that tick.
        /// </summary>
        public short update(KeyHandler keyHandler)
        {
            if (keyHandler.IsKeyPressed(Key.Escape))
            {
                return 1;
            }

            // While the level-based fetch is running only its loading text is shown; the rows keep
            // whatever they last held.
            if (levelBased.gettingHighscores)
            {
                levelLoadingText.Opacity = 1;
            }
            else
            {
                // Once the fetch is not running, the rows are copied again on every tick. This
                // needs Names and Score to hold at least ten entries each, indexed 0 to 9 from the
                // top row down.
                levelLoadingText.Opacity = 0;
                levelScoresName1.Text = levelBased.Names[0];
                levelScoresName2.Text = levelBased.Names[1];
                levelScoresName3.Text = levelBased.Names[2];
                levelScoresName4.Text = levelBased.Names[3];
                levelScoresName5.Text = levelBased.Names[4];
                levelScoresName6.Text = levelBased.Names[5];
                levelScoresName7.Text = levelBased.Names[6];
                levelScoresName8.Text = levelBased.Names[7];
                levelScoresName9.Text = levelBased.Names[8];
                levelScoresName10.Text = levelBased.Names[9];
 
                // Scores are assigned straight to Text, so they appear as highscoredata holds
                // them, with no comma grouping here.
                levelScoresScore1.Text = levelBased.Score[0];
                levelScoresScore2.Text = levelBased.Score[1];
                levelScoresScore3.Text = levelBased.Score[2];
                levelScoresScore4.Text = levelBased.Score[3];
                levelScoresScore5.Text = levelBased.Score[4];
                levelScoresScore6.Text = levelBased.Score[5];
                levelScoresScore7.Text = levelBased.Score[6];
                levelScoresScore8.Text = levelBased.Score[7];
                levelScoresScore9.Text = levelBased.Score[8];
                levelScoresScore10.Text = levelBased.Score[9];
            }

            // The adaptive table follows the same rules, driven only by its own gettingHighscores
            // flag, so either table can finish loading first.
            if (adaptive.gettingHighscores)
            {
                adaptiveLoadingText.Opacity = 1;
            }
            else
            {
                adaptiveLoadingText.Opacity = 0;
                adaptiveScoresName1.Text = adaptive.Names[0];
                adaptiveScoresName2.Text = adaptive.Names[1];
                adaptiveScoresName3.Text = adaptive.Names[2];
                adaptiveScoresName4.Text = adaptive.Names[3];
                adaptiveScoresName5.Text = adaptive.Names[4];
                adaptiveScoresName6.Text = adaptive.Names[5];
                adaptiveScoresName7.Text = adaptive.Names[6];
                adaptiveScoresName8.Text = adaptive.Names[7];
                adaptiveScoresName9.Text = adaptive.Names[8];
                adaptiveScoresName10.Text = adaptive.Names[9];

                // As above, Score needs at least ten entries here before these rows are filled.
                adaptiveScoresScore1.Text = adaptive.Score[0];
                adaptiveScoresScore2.Text = adaptive.Score[1];
                adaptiveScoresScore3.Text = adaptive.Score[2];
                adaptiveScoresScore4.Text = adaptive.Score[3];
                adaptiveScoresScore5.Text = adaptive.Score[4];
                adaptiveScoresScore6.Text = adaptive.Score[5];
                adaptiveScoresScore7.Text = adaptive.Score[6];
                adaptiveScoresScore8.Text = adaptive.Score[7];
                adaptiveScoresScore9.Text = adaptive.Score[8];
                adaptiveScoresScore10.Text = adaptive.Score[9];
            }

            // Reached on every tick without Escape, including while either table is still loading.
            return 0;
        }
    }
}
