/*
 * An overlay that grows and fades around a fixed origin point, advanced by one update() call per
 * tick. Each call widens the image by 10, shifts the control so the image stays centred on
 * bombOrigin, and places the text image relative to the new size. update() returns true once more
 * than bombLasts ticks have passed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace TestApp2
{
    public partial class BombBlind : UserControl
    {
        public int bombLasts = 300;
        public int curBombBlind = 0;
        int curBombBlindSize = 0;
        int curTrans = 255;
        Point bombOrigin = new Point(0,0);

        public BombBlind(int Lasts, Point Origin, int Size)
        {
            InitializeComponent();
            bombLasts = Lasts;
            bombOrigin = Origin;
            curBombBlindSize = Size;
        }

        public bool update()
        {
            curBombBlindSize += 10;
            curBombBlind += 1;
            // Fading starts when fewer than 255 ticks remain: with bombLasts 300 that is tick 46,
            // and each later tick lowers both images' opacity by 0.004.
            if (bombLasts - curBombBlind < 255)
            {
                curTrans = bombLasts - curBombBlind;
                if (bombBlindImage.Opacity > 0)
                {
                    bombBlindImage.Opacity -= 0.004;
                    bombTextImage.Opacity -= 0.004;
                }
            }

            bombBlindImage.Width = curBombBlindSize;
            bombBlindImage.Height = curBombBlindSize;
            // Offsetting by half the size keeps the centre on bombOrigin; this is integer
            // division, so a size of 25 gives an offset of 12.
            this.SetValue(Canvas.LeftProperty, bombOrigin.X - curBombBlindSize / 2);
            this.SetValue(Canvas.TopProperty, bombOrigin.Y - curBombBlindSize / 2);

            bombTextImage.SetValue(Canvas.LeftProperty, (double)(curBombBlindSize / 2 - 103));
            bombTextImage.SetValue(Canvas.TopProperty, (double)(curBombBlindSize / 2));

            // The comparison is strict, so with bombLasts 300 the first true result comes on tick
            // 301.
            if (curBombBlind > bombLasts)
            {
                return true;
            }

            return false;
        }
    }
}
