/*
 * Calls Jar.update_jar directly with a LevelInfo and a clicked or hovered point. One test checks
 * that a touching three of one colour is collected and a pair is not. The other checks that
 * update_jar returns true once a falling sweet meets a full top row.
 */
using System.Linq;
using System.Windows;
using Xunit;

namespace TestApp2.Tests
{
    public class JarTests
    {
        [Fact]
        public void A_click_collects_three_touching_sweets_of_one_colour_but_not_a_pair()
        {
            var jar = new Jar();
            var level = new LevelInfo(false);

            Point three = Player.PlaceGroup(jar, 2, 2, 2);
            // Passing true as the last argument makes this a click; score 27 and one collection
            // follow.
            jar.update_jar(3, level, three, true);
            Assert.Equal(27, jar.score);
            Assert.Equal(3, jar.sweetsCollected);
            Assert.Equal(1, level.collections);
            // Every place is empty afterwards, so a new Jar holds only the sweets PlaceGroup put
            // there.
            Assert.All(jar.sweets.SelectMany(row => row), s => Assert.Equal(-1, s.sweet_type));

            Point pair = Player.PlaceGroup(jar, 1, 1, 3);
            // A hover followed by a click on a pair of one colour collects nothing and keeps all
            // three sweets.
            jar.update_jar(3, level, pair, false);
            jar.update_jar(3, level, pair, true);
            Assert.Equal(27, jar.score);
            Assert.Equal(3, jar.sweets.SelectMany(row => row).Count(s => s.sweet_type != -1));
        }

        [Fact]
        public void The_game_ends_when_a_sweet_finds_the_top_row_full()
        {
            var jar = new Jar();
            // Every place but the first is filled, with update_sweet taking its arguments as in
            // Player.PlaceGroup.
            foreach (Sweet sweet in jar.sweets.SelectMany(row => row).Skip(1))
                sweet.update_sweet(0, new Point(0, 0), 0, 10, 0, 20, false);

            // The first drop, 51 frames in, takes the last free place; the next one finds the top row full.
            for (int frame = 0; frame <= 50; frame++)
                Assert.False(jar.update_jar(1, new LevelInfo(false), new Point(), false));
            Assert.NotEqual(-1, jar.sweets[0][0].sweet_type);
            // Within the next 51 frames update_jar reports the game over.
            Assert.Contains(Enumerable.Range(0, 51), frame => jar.update_jar(1, new LevelInfo(false), new Point(), false));
        }
    }
}
