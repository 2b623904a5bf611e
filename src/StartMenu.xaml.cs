/*
 * A start menu that stores, in selected, the code of the last button released with the left mouse
 * button. The caller polls get_selected() and calls reset() to set it back to 0.
 */
namespace TestApp2
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Resources;

    public partial class StartMenu : UserControl
    {
        //key assignments: 1->Instructions 2->levelBased 3->adaptiveBased 
        int selected;
        public StartMenu()
        {
            InitializeComponent();
        }

        public void reset()
        {
            selected = 0;
        }
        public int get_selected()
        {
            return selected;
        }

        private void instructionsButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            selected = 1;
        }

        private void levelBasedButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            selected = 2;
        }

        private void adaptiveBasedButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
                selected = 3;  
        }

        /// <summary>
        /// Code 4 comes from the high-score button, beyond the three listed above.
        /// </summary>
        private void highscoreButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            selected = 4;
        }
    }

}
