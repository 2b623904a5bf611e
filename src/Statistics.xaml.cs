/*
 * The end-of-game results screen. setup() fills the labels with comma-grouped numbers and an m:ss
 * time, and shows the name box and submit button again. update() is polled each tick: it returns 1
 * once Escape is pressed and shows the sending text while hsd.sending is true. The submit handler
 * checks the name, hides the inputs, and sends the stored score through hsd, using board 2 for
 * adaptive games and board 1 otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TestApp2.Keyboard;
using TestApp2.highscores;
using System.Text.RegularExpressions;

namespace TestApp2
{
    public partial class Statistics : UserControl
    {
        highscoredata hsd = new highscoredata();
        int toReturn = 0;
        /// <summary>
        /// Score and mode are kept from setup() because the submit click happens later and needs
        /// them.
        /// </summary>
        long topassscore;
        bool isadaptive;

        public Statistics()
        {
            InitializeComponent();
        }

        public void setup(long score, short level, int sweets, int time, int metal, int bombOff, int bombs, bool adaptive)
        {
            isadaptive = adaptive;
            topassscore = score;

            scoreValue.Text = format_number(score);
            levelValue.Text = format_number(level);
            sweetsValue.Text = format_number(sweets);

            // time / 60 is already integer division, so Floor changes nothing; 125 seconds gives 2
            // minutes and 5 seconds, shown as "2:05".
            int minutes = (int)Math.Floor((double)(time / 60));
            int seconds = time - (minutes * 60);

            timeValue.Text = minutes.ToString();
            if (seconds >= 10)
            {
                timeValue.Text += ":" + seconds.ToString();
            }
            else
            {
                timeValue.Text += ":0" + seconds.ToString();
            }

            metalValue.Text = format_number(metal);
            bombValue.Text = format_number(bombs) + " (Failed: " + bombOff + ")";

            // Clears a previous Escape and the sending flag so a reused screen starts fresh.
            toReturn = 0;
            errorText.Visibility = Visibility.Collapsed;
            textboxName.Visibility = Visibility.Visible;
            submitHighscore.Visibility = Visibility.Visible;
            hsd.sending = false;
        }

        public int update(KeyHandler keyHandler)
        {
            if (keyHandler.IsKeyPressed(Key.Escape))
            {
                // toReturn stays 1 until the next setup(), so later calls keep asking to leave.
                toReturn = 1;
            }

            if (hsd.sending == true)
            {
                sendingtext.Opacity = 1;
            }
            else
            {
                sendingtext.Opacity = 0;
            }

            return toReturn;
        }

        /// <summary>
        /// Walks the digits from the right and puts a comma before every fourth digit counted
        /// within a group, so 1234567 becomes "1,234,567" and 999 has no comma.
        /// </summary>
        public string format_number(int number)
        {
            string val = "";
            string rawVal = number.ToString();
            int count = 0;
            for (int i = rawVal.Length - 1; i >= 0; i--) {
                count++;
                if (count == 4) {
                    val = "," + val;
                    count = 1;
                }
                val = rawVal[i] + val;
            }

            return val;
        }

        /// <summary>
        /// Same grouping as the int overload, used for the long score.
        /// </summary>
        public string format_number(long number)
        {
            string val = "";
            string rawVal = number.ToString();
            int count = 0;
            for (int i = rawVal.Length - 1; i >= 0; i--)
            {
                count++;
                if (count == 4)
                {
                    val = "," + val;
                    count = 1;
                }
                val = rawVal[i] + val;
            }

            return val;
        }

        private void submitHighscore_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Accepts only 1 to 20 ASCII letters or digits, so empty names, spaces and punctuation
            // all show the error text.
            Regex rx = new Regex("^[a-zA-Z0-9]{1,20}$");

            if (rx.IsMatch(textboxName.Text) && textboxName.Text.Length <= 20 && textboxName.Text.Length >= 1)
            {
                errorText.Visibility = Visibility.Collapsed;
                // Collapsing the name box and button stops a second submission until setup() shows
                // them again.
                textboxName.Visibility = Visibility.Collapsed;
                submitHighscore.Visibility = Visibility.Collapsed;

                if (isadaptive) hsd.send_data(2, textboxName.Text, topassscore);
                else hsd.send_data(1, textboxName.Text, topassscore);
      
            }
            else
            {
                errorText.Visibility = Visibility.Visible;
            }
        }
    }
}
