/*
 * Draws the scoreboard: a row of up to twenty digit cards for the score, either two level cards or
 * four clock cards depending on mode, and a bouncing game-over image. update() is called once per
 * frame. It slides the panels into view, rolls the shown score toward the real one in gap-sized
 * steps, and hands each digit to a scoreCard, which animates its own change. reset() moves the
 * panels back off screen and clears game over.
 */
namespace TestApp2
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Linq;

    public partial class Scores : UserControl
    {
        /// <summary>
        /// Index 19 holds the ones digit; higher digits take lower indices.
        /// </summary>
        scoreCard[] scoreCards;
        scoreCard[] levelCards;
        scoreCard[] timeCards;
        /// <summary>
        /// Score currently displayed, which trails the real score.
        /// </summary>
        long curScore;
        /// <summary>
        /// Score cards refresh only once curDelayUpdate reaches this, which is every fourth call.
        /// </summary>
        int delayUpdate = 3;
        int curDelayUpdate;
        short level = 1;
        /// <summary>
        /// Pixel offsets that count down to 0, one per call, sliding the score panel up and the
        /// level/time panel down into place.
        /// </summary>
        int scoreOffsetY = 100;
        int levelOffsetY = 120;
        public bool gameover;
        /// <summary>
        /// Game-over image position, its speed, and the number of calls between speed increments.
        /// </summary>
        int GO_yOffset = -130;
        int GO_velocity = 1;
        int GO_delay = 10;
        int GO_curDelay;
        int minutes = 14;
        int seconds = 59;
        public Scores()
        {
            InitializeComponent();
            scoreCards = new scoreCard[20];
            for (int i = 0; i < scoreCards.Count(); i++)
            {
                scoreCards[i] = new scoreCard();
                scoreFrameCanvas.Children.Add(scoreCards[i]);
            }
            levelCards = new scoreCard[2];
            for (int i = 0; i < levelCards.Count(); i++)
            {
                levelCards[i] = new scoreCard();
                scoreFrameCanvas.Children.Add(levelCards[i]);
            }
            timeCards = new scoreCard[4];
            for (int i = 0; i < timeCards.Count(); i++)
            {
                timeCards[i] = new scoreCard();
                scoreFrameCanvas.Children.Add(timeCards[i]);
            }
        }

        public void update(long score, short nLevel, long time, bool adaptive)
        {
            if (scoreOffsetY > 0)
            {
                scoreOffsetY--;
            }
            if (levelOffsetY > 0)
            {
                levelOffsetY--;
            }
            if (gameover)
            {
                GO_update();
            }
            else
            {
                gameOverImage.Opacity = 0;
            }
            //update Main Score when update allowed
            if (curDelayUpdate >= delayUpdate)
            {
                // The step grows with the gap. For example, showing 0 against a real 5000 adds 222
                // per refresh, and the clamp below stops any overshoot.
                if (score > curScore)
                {
                    if (score - curScore > 1000000000)
                    {
                        curScore += 124567891;
                    }
                    else if (score - curScore > 100000000)
                    {
                        curScore += 12456789;
                    }
                    else if (score - curScore > 10000000)
                    {
                        curScore += 1245678;
                    }
                    else if (score - curScore > 1000000)
                    {
                        curScore += 124567;
                    }
                    else if (score - curScore > 100000)
                    {
                        curScore += 12456;
                    }
                    else if (score - curScore > 10000)
                    {
                        curScore += 756;
                    }
                    else if (score - curScore > 1000)
                    {
                        curScore += 222;
                    }
                    else if (score - curScore > 100)
                    {
                        curScore += 32;
                    }
                    else if (score - curScore > 50)
                    {
                        curScore += 11;
                    }
                    else
                    {
                        curScore += 1;
                    }
                    if (curScore > score)
                    {
                        curScore = score;
                    }
                }
                else if (score < curScore)
                {
                    // A falling score counts down by 5 per refresh, clamped at the real value.
                    curScore -= 5;
                    if (curScore < score)
                    {
                        curScore = score;
                    }
                }
                long newScore = curScore;

                // At least nine digit slots, so leading zeros show. The 549 pixels are shared
                // among the slots, e.g. nine slots of 61.
                int count = 9;
                if (newScore.ToString().Length > 9)
                {
                    count = newScore.ToString().Length;
                }
                int width = 549 / count;
                for (int i = 19; i >= 0; i--)
                {
                    if (19 - i < count)
                    {
                        // Integer division by 10 peels off the ones digit first.
                        short curNumber = (short)(newScore - (long)Math.Floor((double)(newScore / 10)) * 10);
                        newScore = (long)Math.Floor((double)(newScore / 10));
                        // The row is centred on x 400. With nine slots, card 19 sits at 400 + 274
                        // - 61 = 613 and card 11 at 125.
                        scoreCards[i].update(curNumber, new Point(400 + (count * width / 2) - (20 - i) * width, 520 + scoreOffsetY), new Point(width, 75));
                        scoreCards[i].scoreCardImage.Opacity = 1;
                    }
                    else
                    {
                        scoreCards[i].scoreCardImage.Opacity = 0;
                    }
                }
                curDelayUpdate = 0;
            }
            else
            {
                curDelayUpdate++;
            }


            level = nLevel;
            // Time in seconds is split up, e.g. 125 gives minutes 2 and seconds 5, drawn as 02:05.
            minutes = (int)(time / 60);
            seconds = (int)(time - minutes * 60);
            scoreBackgroundImage.SetValue(Canvas.TopProperty, 511 + ((double)scoreOffsetY));

            levelBackgroundImage.SetValue(Canvas.TopProperty, (double)-levelOffsetY);
            timeBackgroundImage.SetValue(Canvas.TopProperty, (double)-levelOffsetY);
            timeColonImage.SetValue(Canvas.TopProperty, 44 - (double)levelOffsetY);
            // Level mode shows two level cards and hides the clock; adaptive mode does the
            // reverse.
            if (!adaptive)
            {
                // The level is drawn as two digits: 10 shows "1","0" and 7 shows "0","7".
                if (level >= 10)
                {
                    levelCards[0].update(1, new Point(649, 32 - levelOffsetY), new Point(61, 75));
                    levelCards[1].update((short)(level - Math.Floor((double)(level / 10)) * 10), new Point(710, 32 - levelOffsetY), new Point(61, 75));
                }
                else
                {
                    levelCards[0].update(0, new Point(649, 32 - levelOffsetY), new Point(61, 75));
                    levelCards[1].update(level, new Point(710, 32 - levelOffsetY), new Point(61, 75));
                }
                levelCards[0].Opacity = 1;
                levelCards[1].Opacity = 1;
                timeCards[0].Opacity = 0;
                timeCards[1].Opacity = 0;
                timeCards[2].Opacity = 0;
                timeCards[3].Opacity = 0;
                levelBackgroundImage.Opacity = 1;
                timeBackgroundImage.Opacity = 0;
                timeColonImage.Opacity = 0;

            }
            else
            {
                timeCards[0].update((short)Math.Floor((double)(minutes / 10)), new Point(562, 40 - levelOffsetY), new Point(53, 75));
                timeCards[1].update((short)(minutes - Math.Floor((double)(minutes / 10)) * 10), new Point(615, 40 - levelOffsetY), new Point(53, 75));
                timeCards[2].update((short)Math.Floor((double)(seconds / 10)), new Point(683, 40 - levelOffsetY), new Point(53, 75));
                timeCards[3].update((short)(seconds - Math.Floor((double)(seconds / 10)) * 10), new Point(736, 40 - levelOffsetY), new Point(53, 75));
                levelCards[0].Opacity = 0;
                levelCards[1].Opacity = 0;
                timeCards[0].Opacity = 1;
                timeCards[1].Opacity = 1;
                timeCards[2].Opacity = 1;
                timeCards[3].Opacity = 1;
                levelBackgroundImage.Opacity = 0;
                timeBackgroundImage.Opacity = 1;
                timeColonImage.Opacity = 1;

            }
        }

        /// <summary>
        /// The image falls with its speed growing by one every 11 calls. On reaching 240 while
        /// falling, velocity becomes 1 - velocity (e.g. 5 becomes -4), so each bounce is weaker. It
        /// stops once velocity is 0 at 240 or lower.
        /// </summary>
        public void GO_update()
        {
            GO_yOffset += GO_velocity;
            if (GO_yOffset >= 240 && GO_velocity > 0)
            {
                GO_velocity = 1 - GO_velocity;
            }
            if (GO_velocity != 0 || (GO_velocity == 0 && GO_yOffset < 240))
            {
                if (GO_curDelay == GO_delay)
                {
                    GO_curDelay = 0;
                    GO_velocity++;
                }
                else
                {
                    GO_curDelay++;
                }
            }
            gameOverImage.Opacity = 1;
            gameOverImage.SetValue(Canvas.TopProperty, (double)GO_yOffset);
        }
        /// <summary>
        /// Restores the starting positions. Only the score cards are reset here; the level and time
        /// cards keep their state.
        /// </summary>
        public void reset()
        {
            curScore = 0;
            level = 1;
            for (int i = 0; i < scoreCards.Count(); i++)
            {
                scoreCards[i].reset();
            }
            scoreOffsetY = 100;
            levelOffsetY = 120;
            gameover = false;
            GO_yOffset = -120;
            GO_velocity = 1;
            GO_delay = 10;
            GO_curDelay = 0;
            gameOverImage.Opacity = 0;
            gameOverImage.SetValue(Canvas.TopProperty, (double)-130);
            scoreBackgroundImage.SetValue(Canvas.TopProperty, (double)610);
            levelBackgroundImage.SetValue(Canvas.TopProperty, (double)-120);
            timeBackgroundImage.SetValue(Canvas.TopProperty, (double)-120);
        }

    }
}
