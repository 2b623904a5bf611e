/*
 * Checks the intro fade, the start menu's four buttons, paging through the instructions, and how
 * an unhandled exception reaches the hosting page. Navigation uses Player clicks and key presses,
 * and frames are run where a change is animated or happens on a later frame.
 */
using System;
using System.IO;
using System.Windows.Input;
using Xunit;

namespace TestApp2.Tests
{
    public class MenuTests
    {
        [Fact]
        public void The_intro_fades_its_logos_in_and_out_then_the_start_menu_shows()
        {
            var player = new Player();
            // At 150 frames the logo is mid-fade at opacity 0.75. Three hundred frames later it is
            // gone and the presents image is showing.
            player.Frames(150);
            Assert.Contains("Image logo at 200,200 opacity 0.75: content/start/logo.png", player.Screen);
            player.Frames(300);
            Assert.DoesNotContain("Image logo at", player.Screen);
            Assert.Contains("presents.png", player.Screen);
            Assert.Null(player.Shown<StartMenu>());

            Assert.True(player.FramesUntil(() => player.Shown<StartMenu>() != null, 400));
            // Once the menu is up, the intro element is no longer in the visual tree.
            Assert.Null(player.Shown<Start>());
            Assert.Contains("Image levelBasedButton at 300,200 200x60: content/menu/levelBased.png", player.Screen);
        }

        [Fact]
        public void The_start_menu_opens_the_instructions_both_games_and_the_highscores()
        {
            var player = new Player().ToMenu();

            player.Click(Player.InstructionsButton);
            Assert.NotNull(player.Shown<Instructions>());
            player.Click(Player.InstructionsExit);
            // One frame lets the menu return before the next game starts.
            player.Frames(1);

            Assert.False(player.StartGame(Player.LevelButton).adaptive);
            Assert.Contains("levelBackground.png", player.Screen);
            player.Click(Player.ExitButton);

            Assert.True(player.StartGame(Player.AdaptiveButton).adaptive);
            // The adaptive game's background appears after one more frame.
            player.Frames(1);
            Assert.Contains("timeBackground.png", player.Screen);
            player.Click(Player.ExitButton);

            // ToMenu waits for the menu to come back after the exit click.
            player.ToMenu().Click(Player.HighscoresButton);
            Assert.NotNull(player.Shown<highscoresDisplay>());
            player.Press(Key.Escape);
            Assert.NotNull(player.Shown<StartMenu>());
        }

        [Fact]
        public void The_instructions_turn_their_three_sheets_and_exit_to_the_menu()
        {
            var player = new Player().ToMenu();
            player.Click(Player.InstructionsButton);
            Assert.Contains("sheet1.png", player.Screen);
            // The first sheet has no backward arrow.
            Assert.DoesNotContain("backward.png", player.Screen);

            player.Click(Player.Forward);
            // A hundred frames let the page turn finish before the sheets are checked.
            player.Frames(100);
            Assert.DoesNotContain("sheet1.png", player.Screen);
            Assert.Contains("Image sheet2 at 0,0 800x600: content/instructions/sheet2.png", player.Screen);
            Assert.Contains("backward.png", player.Screen);

            player.Click(Player.Forward);
            // Two more forward clicks from sheet 2 still end on sheet 3, the last one, where the
            // forward arrow is gone.
            player.Click(Player.Forward);
            player.Frames(100);
            Assert.Contains("Image sheet3 at 0,0 800x600: content/instructions/sheet3.png", player.Screen);
            Assert.DoesNotContain("forward.png", player.Screen);

            player.Click(Player.Backward);
            player.Frames(100);
            Assert.Contains("Image sheet2 at 0,0 800x600", player.Screen);
            Assert.DoesNotContain("sheet3.png", player.Screen);

            player.Click(Player.InstructionsExit);
            player.Frames(1);
            Assert.NotNull(player.Shown<StartMenu>());
        }

        [Fact]
        public void An_unhandled_error_is_reported_to_the_hosting_page()
        {
            var player = new Player().ToMenu();
            var page = new StringWriter();
            // Console.Error is swapped for a StringWriter so that the report can be read. The
            // finally block restores it even if a frame throws.
            TextWriter error = Console.Error;
            Console.SetError(page);
            try
            {
                player.Plugin.Application.RootVisual.MouseMove += (sender, e) => throw new InvalidOperationException("no \"sweets\" left");
                player.Plugin.MouseMove(400, 300);
                player.Frames(1);
            }
            finally
            {
                Console.SetError(error);
            }
            // In the report, the message's double quotes come out as single quotes inside the
            // Error string.
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight 2 Application no 'sweets' left", page.ToString());
        }
    }
}
