/*
 * A three-sheet instructions screen driven by its parent each tick. reset() returns it to page 1
 * and records the state to go back to. The forward and backward click handlers move curPage
 * through update_page. Each update() call cross-fades the sheets toward the current page and
 * reports whether exit was clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TestApp2
{
    public partial class Instructions : UserControl
    {
        /// <summary>
        /// Set only through reset(); stores the caller's state so the caller can return to it after
        /// exit.
        /// </summary>
        public int previousState = 1;
        int curPage = 1;

        public Instructions()
        {
            InitializeComponent();
        }

        public void reset(int pastState)
        {
            sheet1.Opacity = 1.0;
            sheet2.Opacity = 0.0;
            sheet3.Opacity = 0.0;
            forwardButton.Opacity = 1;
            backwardButton.Opacity = 0;
            curPage = 1;
            toEscape = false;

            previousState = pastState;
        }

        public void update_page(bool forward)
        {
            // Forward moves only from pages 1 and 2, and backward only from pages 2 and 3, so
            // curPage stays between 1 and 3 however many clicks arrive.
            if (forward && curPage <= 2)
            {
                curPage ++;
            }
            else if (!forward && curPage >= 2)
            {
                curPage --;
            }

            // The backward button is hidden on page 1 and the forward button on page 3, matching
            // the limits above.
            if (curPage == 1)
            {
                backwardButton.Opacity = 0;
            }
            else
            {
                backwardButton.Opacity = 1;
            }

            if (curPage == 3)
            {
                forwardButton.Opacity = 0;
            } else {
                forwardButton.Opacity = 1;
            }
        }

        /// <summary>
        /// Each call moves every sheet by 0.01 toward full opacity if it is the current page, or
        /// toward zero if not, so a full cross-fade takes about 100 calls.
        /// </summary>
        public void page_transition()
        {
            if (curPage == 1 && sheet1.Opacity < 1)
            {
                sheet1.Opacity += 0.01;
            } else if (curPage != 1 && sheet1.Opacity > 0) {
                sheet1.Opacity -= 0.01;
            }

            if (curPage == 2 && sheet2.Opacity < 1)
            {
                sheet2.Opacity += 0.01;
            }
            else if (curPage != 2 && sheet2.Opacity > 0)
            {
                sheet2.Opacity -= 0.01;
            }

            if (curPage == 3 && sheet3.Opacity < 1)
            {
                sheet3.Opacity += 0.01;
            }
            else if (curPage != 3 && sheet3.Opacity > 0)
            {
                sheet3.Opacity -= 0.01;
            }
        }

        /// <summary>
        /// Set by the exit click and cleared only by reset(), so update() keeps returning true
        /// until the screen is reset.
        /// </summary>
        bool toEscape = false;
        public bool update()
        {
            page_transition();
            return toEscape;
        }

        private void exit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            toEscape = true;
        }

        private void forward_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            update_page(true);
        }

        private void backward_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            update_page(false);
        }
    }
}
