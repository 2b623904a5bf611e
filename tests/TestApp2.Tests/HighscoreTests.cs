/*
 * Checks name submission after a game over and the highscore lists, against the highscore server
 * that Player starts once for the whole run. Submit and OpenHighscores wait on the screen's
 * "Sending..." and "Loading..." texts. Shown reads the ranked name and score text blocks of one
 * game's list. Because every test posts to the same server, the assertions look for their own
 * names, not for whole lists.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Xunit;

namespace TestApp2.Tests
{
    public class HighscoreTests
    {
        /// <summary>
        /// Must be called on the game-over screen: Space opens the statistics, and the name is
        /// typed into the clicked box. While the request runs, "Sending..." replaces the text box.
        /// The helper waits up to 300 frames for the reply, then Escape returns to the menu.
        /// </summary>
        private static void Submit(Player player, string name)
        {
            player.Press(Key.Space);
            player.Click(Player.NameBox);
            player.Plugin.Type(name);
            player.Click(Player.Submit);
            Assert.Contains("TextBlock sendingtext at 250,480: \"Sending...\"", player.Screen);
            Assert.DoesNotContain("textboxName", player.Screen);
            Assert.True(player.FramesUntil(() => !player.Screen.Contains("Sending"), 300));
            player.Press(Key.Escape);
        }

        /// <summary>
        /// Reads rank 1 to 10 from text blocks named like "levelScoresName3". Ranks with an empty
        /// name are dropped, and rank order is kept.
        /// </summary>
        private static (string Name, string Score)[] Shown(highscoresDisplay view, string game)
        {
            return Enumerable.Range(1, 10).Select(i => (Player.Text(view, game + "ScoresName" + i), Player.Text(view, game + "ScoresScore" + i)))
                .Where(entry => !string.IsNullOrEmpty(entry.Item1)).ToArray();
        }

        /// <summary>
        /// Both lists show "Loading..." until the server answers, for at most 300 frames.
        /// </summary>
        private static highscoresDisplay OpenHighscores(Player player)
        {
            player.ToMenu().Click(Player.HighscoresButton);
            Assert.Contains("TextBlock levelLoadingText at 100,110: \"Loading...\"", player.Screen);
            Assert.Contains("TextBlock adaptiveLoadingText at 450,110: \"Loading...\"", player.Screen);
            Assert.True(player.FramesUntil(() => !player.Screen.Contains("Loading"), 300));
            return player.Shown<highscoresDisplay>();
        }

        [Fact]
        public void A_name_submitted_after_each_game_reaches_the_server_for_that_game_and_shows_in_the_highscores()
        {
            var player = new Player();
            player.PlayToGameOver(Player.LevelButton);
            Submit(player, "levelhero");

            // A new Player starts a fresh App for the adaptive game. Its two collected groups give
            // score 2.
            player = new Player();
            GameEnviroment game = player.StartGame(Player.AdaptiveButton);
            player.Click(Player.PlaceGroup(game.jar, 4, 4, 4));
            player.Click(Player.PlaceGroup(game.jar, 4, 4, 4));
            game.jar.timeleft = 1;
            Assert.True(player.FramesUntil(() => player.Screen.Contains("gameOver.png"), 200));
            Submit(player, "adaptivehero");

            highscoresDisplay view = OpenHighscores(player);
            Assert.Contains(("levelhero", "1"), Shown(view, "level"));
            Assert.Contains(("adaptivehero", "2"), Shown(view, "adaptive"));
            // Each name appears only in the list of the game it was played in.
            Assert.DoesNotContain(Shown(view, "adaptive"), entry => entry.Name == "levelhero");
            Assert.DoesNotContain(Shown(view, "level"), entry => entry.Name == "adaptivehero");
        }

        [Fact]
        public void A_name_that_is_not_1_to_20_letters_or_digits_shows_the_error_text_is_not_sent_and_is_corrected_with_Backspace()
        {
            var player = new Player();
            player.PlayToGameOver(Player.LevelButton);
            player.Press(Key.Space);

            // An empty name is refused with the error text.
            player.Click(Player.Submit);
            Assert.Contains("TextBlock errorText", player.Screen);
            player.Click(Player.NameBox);
            player.Plugin.Type("ann!");
            player.Click(Player.Submit);
            Assert.Contains("TextBlock errorText", player.Screen);
            Assert.Contains("TextBox textboxName at 450,380 200x30: \"ann!\"", player.Screen);
            Assert.DoesNotContain("Sending", player.Screen);

            // Backspace removes the "!", leaving "ann". Submitting with nothing typed sends that
            // name.
            player.Press(Key.Back);
            Submit(player, "");
            Assert.Contains(("ann", "1"), Shown(OpenHighscores(player), "level"));
        }

        [Fact]
        public void The_highscores_show_each_games_names_and_scores_best_first()
        {
            using (var client = new HttpClient())
            {
                // Scores are posted straight to the server. Game 1 feeds the level list and game 2
                // the adaptive list, as the assertions below show.
                foreach (var (game, name, score) in new[] { (1, "b1", 400), (1, "b2", 100), (1, "b3", 300), (2, "c1", 50), (2, "c2", 70) })
                {
                    var submit = new Uri($"{Player.HighscoreServer}/games/silverlightgamesubmit89382.php?game={game}&name={name}&score={score}");
                    // Result blocks until the post completes, and EnsureSuccessStatusCode throws
                    // on a non-success status.
                    client.PostAsync(submit, null).Result.EnsureSuccessStatusCode();
                }
            }

            highscoresDisplay view = OpenHighscores(new Player());
            // Filtering by prefix ignores entries left by other tests, while keeping the
            // best-first order.
            Assert.Equal(new[] { ("b1", "400"), ("b3", "300"), ("b2", "100") }, Shown(view, "level").Where(entry => entry.Name.StartsWith("b")));
            Assert.Equal(new[] { ("c2", "70"), ("c1", "50") }, Shown(view, "adaptive").Where(entry => entry.Name.StartsWith("c")));
        }
    }
}
