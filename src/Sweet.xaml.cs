using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace TestApp2
{
    public partial class Sweet : UserControl
    {
        //Sweet details
        public int sweet_type = -1;
        public Point sweet_loctaion = new Point(0, 0);
        //Contains the time left before this metal block will turn into a normal sweet.
        public int metaltimeleft = 10;

        //Sets this sweet group as checked already or not, when checks are made for grouping sweets.
        public Point startPoint;
        public Point gridLocation;
        public int sideSize;

        //Measures the distance between x and y values for half the hexagon (from the middle to the side)
        public double widthDiff;
        public double heightDiff;

        public bool sweetGrouped = false;
        public bool sweetChecked = false;
        //value which is stored if this sweet is/was tinted metal.
        public int metalLastUpdate = 0;

        //Bomb info
        public bool isBomb = false;
        public int bombLastUpdate = 0;
        //contains the number of turns before this bomb will explode
        public int bombtimeleft = 20;

        //Mouse detection
        private bool sweet_clicked = false;
        public Point mouse_position;

        //Creates a new sweet based of an already passed starting point, side length of that hexagonal shape and the location in the grid.
        public Sweet(Point nStartPoint, int nSideSize, Point nGridLocation)
        {
            InitializeComponent();

            //Set the variables up passed in.
            startPoint = nStartPoint;
            sideSize = nSideSize;
            gridLocation = nGridLocation;

            //The span variable measures the side of the triangle and refers to the chords of the full hexagon, 
            //note there are 12 of these in total forming the 6 segments of the hexagon.
            //Span is calculated by the number of degrees each span covers 2π/12.
            double span = 2 * System.Math.PI / 12;

            //Half the span is used to calculate the difference in x axis on each triangle side, so the three point hexagon paths can be generated.
            //Note there are 12 triangles in a hexagon, if we half the width/height difference for each is is calculated for, we can use 
            //Widthdiff and heightdiff on the starting point to calculate the 3rd width and height difference value.
            widthDiff = System.Math.Sin(span) * sideSize;
            heightDiff = System.Math.Cos(span) * sideSize;

            this.SetValue(Canvas.LeftProperty, startPoint.X);
            this.SetValue(Canvas.TopProperty, startPoint.Y);

        }

        //Updates the sweet information, this information isnt displayed right away.
        public void update_sweet(int type, Point location, int metalupdate, int metaltime, int bombupdate, int bombtime, bool bomb)
        {
            sweet_loctaion = location;
            metalLastUpdate = metalupdate;
            metaltimeleft = metaltime;
            isBomb = bomb;
            bombLastUpdate = bombupdate;
            bombtimeleft = bombtime;
            update_type(type);
        }

        //Update the image displayed for this sweet to match what's supposed to be shown, then update the display on the gaming board.
        public void update_type(int type)
        {
            sweet_type = type;
            //An image will have to be selected for each type of sweet so that the correct image is picked to be displayed here.
            switch (type)
            {
                case -1:
                    //Hide the image, this should hide the sweet for display purposes.
                    sweetImage.Source = null;
                    break;
                case 0:
                    //Red sweet.
                    sweetImage.Source = new BitmapImage(new System.Uri("content/sweets/red.png", UriKind.Relative));
                    break;
                case 1:
                    //Blue sweet.
                    sweetImage.Source = new BitmapImage(new System.Uri("content/sweets/blue.png", UriKind.Relative));
                    break;
                case 2:
                    //Yellow sweet.
                    sweetImage.Source = new BitmapImage(new System.Uri("content/sweets/yellow.png", UriKind.Relative));
                    break;

                case 3:
                    //Green sweet
                    sweetImage.Source = new BitmapImage(new System.Uri("content/sweets/green.png", UriKind.Relative));
                    break;
                case 4:
                    //Lightblue
                    sweetImage.Source = new BitmapImage(new System.Uri("content/sweets/lightblue.png", UriKind.Relative));
                    break;

                case 5:
                    //Metal
                    sweetImage.Source = new BitmapImage(new System.Uri("content/sweets/metal.png", UriKind.Relative));
                    break;
            }
            update();
        }

        //Update the sweet so it'll be displayed on the gaming board.
        public void update()
        {
            //Hide/show the bomb image
            if (sweet_type >= 0 && sweet_type <= 4)
            {
                if (isBomb)
                {
                    bombTimeImage.Text = bombtimeleft.ToString();
                    bombImage.Opacity = 1;
                    bombTimeImage.Opacity = 1;
                }
                else
                {
                    bombImage.Opacity = 0;
                    bombTimeImage.Opacity = 0;
                }


                metalTextImage.Opacity = 0;
            }
            else
            {
                if (sweet_type == 5)
                {
                    metalTextImage.Text = metaltimeleft.ToString();
                    metalTextImage.Opacity = 1;
                }
                else
                    metalTextImage.Opacity = 0;

                bombImage.Opacity = 0;
                bombTimeImage.Opacity = 0;
            }


            sweetImage.SetValue(Canvas.LeftProperty, sweet_loctaion.X);
            sweetImage.SetValue(Canvas.TopProperty, sweet_loctaion.Y);
            
            bombImage.SetValue(Canvas.LeftProperty, sweet_loctaion.X);
            bombImage.SetValue(Canvas.TopProperty, sweet_loctaion.Y);

            if (bombtimeleft >= 10)
            {
                bombTimeImage.SetValue(Canvas.LeftProperty, sweet_loctaion.X + 15);
                bombTimeImage.SetValue(Canvas.TopProperty, sweet_loctaion.Y + 12);
            }
            else
            {
                bombTimeImage.SetValue(Canvas.LeftProperty, sweet_loctaion.X + 20);
                bombTimeImage.SetValue(Canvas.TopProperty, sweet_loctaion.Y + 12);
            }

            if (metaltimeleft >= 10)
            {
                metalTextImage.SetValue(Canvas.LeftProperty, sweet_loctaion.X + 7);
                metalTextImage.SetValue(Canvas.TopProperty, sweet_loctaion.Y + 4);
            }
            else
            {
                metalTextImage.SetValue(Canvas.LeftProperty, sweet_loctaion.X + 15);
                metalTextImage.SetValue(Canvas.TopProperty, sweet_loctaion.Y + 4);
            }
        }

        //Sets up this sweet object from the start.
        public void reset_sweet()
        {
            update_type(-1);
            sweet_loctaion = new Point(0, 0);
            sweetChecked = false;
            sweetGrouped = false;
            metalLastUpdate = 0;
            metaltimeleft = 10;
            bombLastUpdate = 0;
            bombtimeleft = 20;
            isBomb = false;
            sweet_clicked = false;
        }

        //Check if this sweet has been clicked or not.
        public bool check_click()
        {
            if (sweet_clicked == true)
            {
                sweet_clicked = false;
                return true;
            }
            return false;
        }

        //Determines if this sweet has been clicked on.
        private void sweetImage_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            sweet_clicked = true;
            mouse_position = e.GetPosition(null);
        }
    }
}
