/*
 * A floating score label. The constructor formats the number with thousands separators and places
 * it. Each update() call then moves it up by speed pixels and lowers its opacity by fadePerTurn.
 */
namespace TestApp2
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;

    public partial class ScoreText : UserControl
    {
        Point curLocation;
        int speed = 1;
        double fadePerTurn = 0.003;
        public ScoreText(long newScore, int newSpeed, double newFade, Point newLocation)
        {
            InitializeComponent();
            string s = newScore.ToString();
            scoreText.Text = "";
            int count = 0;
            // Digits are prepended right to left, with a comma before every fourth, so 1234567
            // becomes "1,234,567".
            for (int i = s.Length - 1; i >=0 ; i--)
            {
                count++;
                if (count == 4)
                {
                    scoreText.Text = "," + scoreText.Text;
                    count = 1;
                }
                scoreText.Text = s[i] + scoreText.Text;
            }
            speed = newSpeed;
            fadePerTurn = newFade;
            curLocation = newLocation;
            this.SetValue(Canvas.TopProperty, curLocation.Y + 10);
            // Shifts left 6 pixels per character to roughly centre the text on the given point.
            this.SetValue(Canvas.LeftProperty, curLocation.X - 6 * scoreText.Text.Length);

        }
        public void update()
        {
            curLocation.Y -= speed;
            scoreText.Opacity -= fadePerTurn;
            this.SetValue(Canvas.TopProperty, curLocation.Y);
        }
    }
}
