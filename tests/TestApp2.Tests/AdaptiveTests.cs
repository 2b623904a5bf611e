/*
 * Checks the timed adaptive mode and the level judgement behind it. The scenario test drives a
 * Player through frames, reads the rendered screen text and the game's jar state, and checks that
 * the same GameEnviroment is reused when a new game starts. The theory calls
 * LevelInfo.evaluate_level directly with chosen counts.
 */
using System.Linq;
using System.Windows.Input;
using Xunit;

namespace TestApp2.Tests
{
    public class AdaptiveTests
    {
        [Fact]
        public void The_adaptive_game_counts_down_15_minutes_judges_its_level_every_30_seconds_of_its_own_and_ends_with_the_time()
        {
            var player = new Player();
            GameEnviroment game = player.StartGame(Player.AdaptiveButton);
            Assert.Equal(900, game.jar.timeleft);
            // 1790 frames take the clock down just under 30 seconds, to 870 or 871 depending on
            // where the second boundary falls.
            player.Frames(1790);
            Assert.InRange(game.jar.timeleft, 870, 871);
            // Each digit d is drawn with image 2d+1. At 871 seconds TimeDigits gives 1,4,3,1
            // ("14:31"), so the images are 3, 9, 7, 3 at x 562, 615, 683 and 736.
            Assert.True(player.FramesUntil(() => new[] { 562, 615, 683, 736 }.Zip(TimeDigits(game.jar.timeleft))
                .All(card => player.Screen.Contains($"at {card.First},40 53x75: content/score/numbers/{card.Second * 2 + 1}.png")), 10));
            // The level is still 1 just before the 30-second mark and 2 after the 20 frames that
            // pass it.
            Assert.Equal(1, game.curLevel);
            player.Frames(20);
            Assert.Equal(2, game.curLevel);

            game.jar.timeleft = 2;
            Assert.True(player.FramesUntil(() => player.Screen.Contains("gameOver.png"), 200));
            Assert.Contains(game.jar.sweets[0], sweet => sweet.sweet_type == -1);
            player.Press(Key.Space);
            Assert.NotNull(player.Shown<Statistics>());

            player.Press(Key.Escape);
            // The restarted game is the same object, yet 1790 frames later its level is 1 again,
            // so a new game restarts both the level and its 30-second count.
            Assert.Same(game, player.StartGame(Player.AdaptiveButton));
            player.Frames(1790);
            Assert.Equal(1, game.curLevel);
        }

        /// <summary>
        /// Splits seconds into tens of minutes, minutes, tens of seconds and seconds, e.g. 871
        /// gives 1,4,3,1.
        /// </summary>
        private static int[] TimeDigits(long timeleft)
        {
            return new[] { (int)(timeleft / 600), (int)(timeleft / 60 % 10), (int)(timeleft % 60 / 10), (int)(timeleft % 10) };
        }

        /// <summary>
        /// In the first three rows, with nothing else counted, the judgement is 30 minus
        /// sweetsInactive: 49 gives -19 and 100 gives -70. Active bombs with zero bomb counts give
        /// the same -70 as inactive ones.
        /// </summary>
        [Theory]
        [InlineData(false, 0, 0, 0, 0, 49, -19)]
        [InlineData(false, 0, 0, 0, 0, 50, -20)]
        [InlineData(false, 0, 0, 0, 0, 100, -70)]
        [InlineData(false, 0, 0, 14, 3, 100, -42)]
        [InlineData(false, 0, 0, 30, 3, 100, 0)]
        [InlineData(true, 0, 0, 0, 0, 100, -70)]
        [InlineData(true, 4, 0, 0, 0, 100, -20)]
        [InlineData(true, 6, 5, 0, 0, 100, -54)]
        public void Evaluate_level_weighs_bombs_group_sizes_and_sweets_left_aside(bool bombsActive, int bombs, int bombsBlown, int sweets, int collections, int sweetsInactive, int judgement)
        {
            var level = new LevelInfo(bombsActive) { bombs = bombs, bombsBlown = bombsBlown, sweets_collected = sweets, collections = collections };
            Assert.Equal(judgement, level.evaluate_level(sweetsInactive));
        }
    }
}
