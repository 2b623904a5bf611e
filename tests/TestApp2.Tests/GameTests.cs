/*
 * Plays the level-based game through a Player, using clicks, key presses and frames, and checks
 * jar state and screen text. Pause must freeze both drawing and the clock. The in-game
 * instructions must return to the same game, paused. Exit goes to the menu, and the next start
 * reuses that game object. Other tests cover the rising score text, the statistics after a game
 * over, the sweets-to-level thresholds, and the countdowns of metal sweets and bombs.
 */
using System.Linq;
using System.Windows.Input;
using Xunit;

namespace TestApp2.Tests
{
    public class GameTests
    {
        [Fact]
        public void Pause_stops_the_game_the_instructions_return_to_it_paused_and_exit_goes_to_the_menu_from_where_a_new_game_runs()
        {
            var player = new Player();
            GameEnviroment game = player.StartGame(Player.LevelButton);
            player.Click(Player.PauseButton);
            Assert.Contains("pauseOn.png", player.Screen);
            // The screen text and the elapsed time are snapshotted, so the 300 paused frames below
            // must change neither.
            string paused = player.Screen;
            int time = game.jar.timeElapsed;
            player.Frames(300);
            Assert.Equal(paused, player.Screen);
            Assert.Equal(time, game.jar.timeElapsed);

            player.Click(Player.PauseButton);
            Assert.Contains("pauseOff.png", player.Screen);
            player.Frames(300);
            Assert.NotEqual(time, game.jar.timeElapsed);

            // Collecting a colour-4 group before opening the instructions lets the test check that
            // score 1 and three sweets survive the trip.
            player.Click(Player.PlaceGroup(game.jar, 4, 4, 4));
            player.Click(Player.GameInstructionsButton);
            // The 100 frames give the first sheet time to appear.
            player.Frames(100);
            Assert.Contains("Image sheet1 at 0,0 800x600: content/instructions/sheet1.png", player.Screen);
            player.Click(Player.InstructionsExit);
            // One frame after exit, the very same game object is back, and it is paused.
            player.Frames(1);
            Assert.Same(game, player.Shown<GameEnviroment>());
            Assert.Contains("pauseOn.png", player.Screen);
            Assert.Equal(1, game.jar.score);
            Assert.Equal(3, game.jar.sweetsCollected);

            player.Click(Player.ExitButton);
            player.Frames(1);
            Assert.NotNull(player.Shown<StartMenu>());

            // Starting again from the menu returns the existing game. It now runs unpaused, so its
            // clock moves.
            Assert.Same(game, player.StartGame(Player.LevelButton));
            player.Frames(300);
            Assert.NotEqual(0, game.jar.timeElapsed);
            Assert.Contains("pauseOff.png", player.Screen);
        }

        [Fact]
        public void A_collected_group_shows_its_score_rising_and_the_counter_rolls_up()
        {
            var player = new Player();
            GameEnviroment game = player.StartGame(Player.LevelButton);
            player.Click(Player.PlaceGroup(game.jar, 4, 4, 4));
            // Single fails unless exactly one score text line is drawn. That line shows "1" right
            // after the collect and has changed 30 frames later. Meanwhile the counter shows digit
            // 1 as image 3, following the same 2d+1 rule.
            string rising = player.Screen.Split('\n').Single(line => line.Contains("TextBlock scoreText"));
            Assert.Contains("\"1\"", rising);
            player.Frames(30);
            Assert.DoesNotContain(rising, player.Screen);
            Assert.Contains("TextBlock scoreText", player.Screen);
            Assert.Contains("content/score/numbers/3.png", player.Screen);
        }

        [Fact]
        public void After_a_game_over_Space_opens_the_statistics()
        {
            var player = new Player();
            GameEnviroment game = player.PlayToGameOver(Player.LevelButton);
            // Sixty frames after the game over the game is still shown; only Space opens the
            // statistics.
            player.Frames(60);
            Assert.Same(game, player.Shown<GameEnviroment>());
            player.Press(Key.Space);

            Statistics statistics = player.Shown<Statistics>();
            Assert.Equal("1", Player.Text(statistics, "scoreValue"));
            Assert.Equal("1", Player.Text(statistics, "levelValue"));
            Assert.Equal("3", Player.Text(statistics, "sweetsValue"));
            // The time reads minutes:seconds with two-digit seconds, e.g. 125 seconds elapsed
            // gives "2:05".
            Assert.Equal($"{game.jar.timeElapsed / 60}:{game.jar.timeElapsed % 60:00}", Player.Text(statistics, "timeValue"));
            Assert.Equal("0", Player.Text(statistics, "metalValue"));
            Assert.Equal("0 (Failed: 0)", Player.Text(statistics, "bombValue"));
            // The name error text stays hidden until a bad name is submitted.
            Assert.DoesNotContain("errorText", player.Screen);

            player.Press(Key.Escape);
            Assert.NotNull(player.Shown<StartMenu>());
        }

        [Fact]
        public void The_level_follows_the_sweets_collected()
        {
            var player = new Player();
            GameEnviroment game = player.StartGame(Player.LevelButton);
            // With 47 sweets the level stays 1. The three collected by the click reach 50, which
            // is level 2.
            game.jar.sweetsCollected = 47;
            player.Frames(1);
            Assert.Equal(1, game.curLevel);
            player.Click(Player.PlaceGroup(game.jar, 4, 4, 4));
            Assert.Equal(2, game.curLevel);

            // Each level starts at its entry here. The loop checks both ends of each band, e.g.
            // level 3 at 150 and 299, and level 10 at 2000 and 5000.
            int[] levelsFrom = { 0, 50, 150, 300, 450, 550, 800, 1100, 1450, 2000 };
            for (int level = 1; level <= 10; level++)
            {
                foreach (int sweets in new[] { levelsFrom[level - 1], level < 10 ? levelsFrom[level] - 1 : 5000 })
                {
                    game.jar.sweetsCollected = sweets;
                    player.Frames(1);
                    Assert.Equal(level, game.curLevel);
                }
            }
        }

        [Fact]
        public void From_level_4_metal_sweets_count_down_and_vanish()
        {
            var player = new Player();
            GameEnviroment game = player.StartGame(Player.LevelButton);
            // At 300 sweets the level is 4, so within 1200 frames a metal sweet is made.
            game.jar.sweetsCollected = 300;
            Assert.True(player.FramesUntil(() => game.jar.totalMetal == 1, 1200));
            Assert.Equal(4, game.curLevel);
            Assert.Contains("metal.png", player.Screen);
            Assert.Contains("TextBlock metalTextImage", player.Screen);

            Assert.True(player.FramesUntil(() => player.Screen.Contains("metalTextImage") && player.Screen.Contains(": \"5\""), 400));
            Assert.True(player.FramesUntil(() => !player.Screen.Contains("metal.png"), 400));
            // totalMetal stays 1 after the metal sweet vanishes, so it counts metal sweets made,
            // not those still in the jar.
            Assert.Equal(1, game.jar.totalMetal);
        }

        [Fact]
        public void From_level_6_bombs_count_down_and_explode_into_a_blinding_flash()
        {
            var player = new Player();
            GameEnviroment game = player.StartGame(Player.LevelButton);
            // At 550 sweets the level is 6, so a bomb is dropped.
            game.jar.sweetsCollected = 550;
            Assert.True(player.FramesUntil(() => game.jar.totalBombs == 1, 1200));
            Sweet bomb = game.jar.sweets.SelectMany(row => row).Single(s => s.isBomb);
            for (int colour = 0; colour <= 4; colour++)
            {
                // Whatever colour the bomb's type is set to, it is still drawn with bomb.png.
                bomb.update_type(colour);
                Assert.True(player.Screen.Contains("bomb.png"), "colour " + colour);
            }
            Assert.Contains("TextBlock bombTimeImage", player.Screen);

            Assert.True(player.FramesUntil(() => player.Shown<BombBlind>() != null, 1400));
            Assert.Equal(1, game.jar.totalBombsExploded);
            Assert.Contains("content/bomb/blind.png", player.Screen);
            // The blinding flash goes away again within 600 frames.
            Assert.True(player.FramesUntil(() => player.Shown<BombBlind>() == null, 600));
        }
    }
}
