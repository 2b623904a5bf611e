/*
 * Plays an intro that fades three images in sequence. Each update call advances a four-stage state
 * machine: logo fade-in, crossfade to presents, crossfade to adaptivelogo, then a pause, returning
 * true when finished; reset rewinds it.
 */
using System.Windows;
using System.Windows.Controls;

namespace TestApp2
{
    public partial class Start : UserControl
    {
        private int finalTimer;
        /// <summary>
        /// Stage 1-4; only update advances it, and reset returns it to 1.
        /// </summary>
        private int currentPosition = 1;

        public Start()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides all of the logos and starts the intro over
        /// </summary>
        public void reset()
        {
            currentPosition = 1;
            finalTimer = 0;

            logo.Opacity = 0;
            presents.Opacity = 0;
            adaptivelogo.Opacity = 0;
        }

        /// <summary>
        /// Fades the intro images in and out one after the other
        /// </summary>
        /// <returns>true once the intro has finished</returns>
        public bool update()
        {
            switch (currentPosition)
            {
                case 1:
                    // Opacity changes by 0.005 per call, so each fade takes about 200 calls.
                    logo.Opacity += 0.005;

                    if (logo.Opacity >= 1)
                    {
                        logo.Opacity = 1;
                        currentPosition = 2;
                    }
                    break;
                case 2:
                    logo.Opacity -= 0.005;
                    presents.Opacity += 0.005;

                    if (presents.Opacity >= 1)
                    {
                        // Snaps both values at the end so accumulated rounding leaves neither
                        // image part-visible.
                        logo.Opacity = 0;
                        presents.Opacity = 1;
                        currentPosition = 3;
                    }
                    break;
                case 3:
                    presents.Opacity -= 0.005;
                    adaptivelogo.Opacity += 0.005;

                    if (adaptivelogo.Opacity >= 1)
                    {
                        presents.Opacity = 0;
                        adaptivelogo.Opacity = 1;
                        finalTimer = 0;
                        currentPosition = 4;
                    }
                    break;
                case 4:
                    finalTimer++;

                    // Holds the last image for 100 calls; every call after that returns true.
                    if (finalTimer >= 100)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }
    }
}
