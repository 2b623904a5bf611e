/*
 * A single animated digit. update() stores the target digit and position and advances one frame
 * toward it on a delay. updateImage() then shows one of the frame images 1-20. Each digit owns two
 * frames, so changing the digit rolls forward through the frames in between.
 */
namespace TestApp2
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;

    public partial class scoreCard : UserControl
    {
        public Point startPoint;
        public Point size;
        short curNumber;
        short targetNumber;
        short delayUpdate =2;
        short curDelayUpdate;
        public scoreCard()
        {
            InitializeComponent();
        }
        public void reset()
        {
            startPoint.X = 0;
            startPoint.Y = 0;
            size.X = 0;
            size.Y = 0;
            curNumber = 0;
            targetNumber = 0;
            curDelayUpdate = 0;
        }
        public void updateImage(short number)
        {
            // Frame n loads file n + 1, and the bitmap is rebuilt on every call.
            scoreCardImage.Source = new BitmapImage(new Uri("content/score/numbers/" + (number + 1) + ".png", UriKind.Relative));
            this.SetValue(Canvas.LeftProperty, startPoint.X);
            this.SetValue(Canvas.TopProperty, startPoint.Y);
            scoreCardImage.Width = size.X;
            scoreCardImage.Height = size.Y;
        }
        public void update(short target, Point newStartPoint, Point newSize)
        {
            // The frame index is the digit times two, e.g. digit 3 is frame 6.
            targetNumber = (short)(target * 2);
            if (curNumber != targetNumber)
            {
                // The first step comes on the third call, then one every second call.
                if (delayUpdate == curDelayUpdate)
                {
                    curNumber++;
                    // Frames only move forward and wrap from 19 to 0, so going from 8 to 1 passes
                    // frames 17, 18, 19, 0, 1, 2.
                    if (curNumber == 20)
                    {
                        curNumber = 0;
                    }
                    curDelayUpdate = 0;
                }
                curDelayUpdate++;
            }
            startPoint = newStartPoint;
            size = newSize;
            updateImage(curNumber);
        }

    }
}
