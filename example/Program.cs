// The hosting page's part: creates App, starts it in the stand-in plug-in and plays the commands of
// standard input, one a line, until the input ends.
using System;
using System.Globalization;
using System.Windows.Input;
using SilverlightHost;

namespace Example
{
    public static class Program
    {
        private const string Usage = "commands: frames N, move X Y, down X Y, up X Y, keydown KEY, keyup KEY, type TEXT, screen";

        public static void Main()
        {
            // Creating the plug-in already runs the application's Startup on this thread; no frame
            // passes until a frames command asks for one.
            var plugin = new Plugin(() => new TestApp2.App());
            Console.WriteLine("TestApp2 started; " + Usage);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // The line is trimmed and split once, so the first word is the command and the
                // rest, with its inner spaces kept, is the argument: "type hi there" types "hi
                // there".
                string[] words = line.Trim().Split(' ', 2);
                string argument = words.Length > 1 ? words[1] : "";
                try
                {
                    switch (words[0])
                    {
                        // A blank line does nothing.
                        case "":
                            break;
                        case "frames":
                            // Runs N frames of the plug-in's clock, one after another, before the
                            // next line is read.
                            plugin.Frames(int.Parse(argument, CultureInfo.InvariantCulture));
                            break;
                        case "move":
                            Point(argument, plugin.MouseMove);
                            break;
                        case "down":
                            Point(argument, plugin.MouseDown);
                            break;
                        case "up":
                            Point(argument, plugin.MouseUp);
                            break;
                        case "keydown":
                            // Key names match case-insensitively, so "back" gives Key.Back; an
                            // unknown name throws ArgumentException, which is caught below.
                            plugin.KeyDown(Enum.Parse<Key>(argument, true));
                            break;
                        case "keyup":
                            plugin.KeyUp(Enum.Parse<Key>(argument, true));
                            break;
                        case "type":
                            plugin.Type(argument);
                            break;
                        case "screen":
                            Console.Write(plugin.Screen());
                            break;
                        default:
                            Console.WriteLine(Usage);
                            break;
                    }
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    // Bad numbers, unknown keys and a point missing a coordinate are reported and
                    // the loop goes on; any other exception leaves Main.
                    Console.WriteLine("cannot read '" + line + "': " + e.Message);
                }
            }
            // Runs the application's Exit handlers once standard input ends.
            plugin.Close();
        }

        private static void Point(string argument, Action<double, double> send)
        {
            // Runs of spaces are skipped and words after the second are ignored, so "10  20 x"
            // sends (10, 20); numbers take '.' as the decimal point in any culture.
            string[] xy = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            send(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
        }
    }
}
