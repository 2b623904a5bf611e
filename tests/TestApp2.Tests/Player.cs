using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.AspNetCore.Builder;
using SilverlightHost;
using TestApp2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TestApp2.Tests
{
    // Plays the game as a player does: App started in the stand-in plug-in, frames, mouse and keys.
    internal sealed class Player
    {
        // The menu's buttons, the game's and the instructions', and the statistics' name box and submit button.
        public static readonly Point LevelButton = new Point(400, 230), AdaptiveButton = new Point(400, 310),
            HighscoresButton = new Point(400, 390), InstructionsButton = new Point(400, 470),
            PauseButton = new Point(50, 60), ExitButton = new Point(140, 60), GameInstructionsButton = new Point(750, 530),
            Forward = new Point(640, 540), Backward = new Point(60, 540), InstructionsExit = new Point(740, 60),
            NameBox = new Point(500, 395), Submit = new Point(500, 440);

        public static string HighscoreServer;

        public readonly Plugin Plugin = new Plugin(() => new App());

        // The game's highscore address goes to the stand-in server through the proxy setting, before any request.
        [ModuleInitializer]
        internal static void StartHighscoreServer()
        {
            WebApplication server = global::HighscoreServer.Server.Start(0);
            HighscoreServer = server.Urls.First();
            Environment.SetEnvironmentVariable("http_proxy", HighscoreServer);
        }

        public string Screen => Plugin.Screen();

        public T Shown<T>() where T : UIElement => All<T>(Plugin.Application.RootVisual).FirstOrDefault();

        public static IEnumerable<T> All<T>(UIElement e) where T : UIElement
        {
            if (e is T found)
                yield return found;
            IEnumerable<UIElement> children = e is UserControl control ? new[] { control.Content } : e is Panel panel ? panel.Children : Enumerable.Empty<UIElement>();
            foreach (T below in children.SelectMany(All<T>))
                yield return below;
        }

        public static string Text(FrameworkElement view, string name) => ((TextBlock)view.FindName(name)).Text;

        public void Frames(int count) => Plugin.Frames(count);

        // Runs frames until the condition holds; false where it does not within the frames given.
        public bool FramesUntil(Func<bool> condition, int most)
        {
            for (int i = 0; i < most; i++)
            {
                if (condition())
                    return true;
                Plugin.Frames(1);
            }
            return condition();
        }

        public void Click(Point p)
        {
            Plugin.MouseDown(p.X, p.Y);
            Plugin.Frames(1);
            Plugin.MouseUp(p.X, p.Y);
            Plugin.Frames(1);
        }

        public void Press(Key key)
        {
            Plugin.KeyDown(key);
            Plugin.Frames(1);
            Plugin.KeyUp(key);
            Plugin.Frames(1);
        }

        public Player ToMenu()
        {
            Assert.True(FramesUntil(() => Shown<StartMenu>() != null, 1000));
            return this;
        }

        public GameEnviroment StartGame(Point button)
        {
            ToMenu().Click(button);
            return Shown<GameEnviroment>();
        }

        // Three sweets that touch at the bottom of the jar; answers the plug-in point of the middle one. Colour 4
        // drops from level 2 on, so at level 1 no other sweet joins the group.
        public static Point PlaceGroup(Jar jar, int left, int middle, int right)
        {
            List<Sweet> bottom = jar.sweets[jar.sweets.Count - 1];
            Sweet above = jar.sweets[jar.sweets.Count - 2].First(s => s.gridLocation.X == bottom[0].gridLocation.X + 1);
            bottom[0].update_sweet(left, new Point(0, 0), 0, 10, 0, 20, false);
            above.update_sweet(middle, new Point(0, 0), 0, 10, 0, 20, false);
            bottom[1].update_sweet(right, new Point(0, 0), 0, 10, 0, 20, false);
            return new Point(jar.startPoint.X + above.startPoint.X + (int)above.widthDiff + above.sideSize / 2,
                jar.startPoint.Y + above.startPoint.Y + (int)above.heightDiff);
        }

        // Plays a game to its end: a group collected first, then the jar left to fill up.
        public GameEnviroment PlayToGameOver(Point button)
        {
            GameEnviroment game = StartGame(button);
            Click(PlaceGroup(game.jar, 4, 4, 4));
            Assert.True(FramesUntil(() => Screen.Contains("gameOver.png"), 20000));
            return game;
        }
    }
}
