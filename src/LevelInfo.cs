using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TestApp2
{
    public class LevelInfo
    {
        //Records the number of sweets collected in the level.
        public int sweets_collected;

        //Records the number of times the player has collected sweets in this level.
        public int collections;

        //Records how many bombs have been blown up in this level.
        public int bombsBlown;
        //Records the total number of bombstaken out in this level.
        public int bombs;

        //Records if Bombs are active in this level or not.
        private bool bombsActive;

        public LevelInfo(bool nBombsActive)
        {
            bombsActive = nBombsActive;
        }

        //Reset the Level info for a new level.
        public void reset_level()
        {
            sweets_collected = 0;
            collections = 0;
            bombs = 0;
            bombsBlown = 0;
        }

        public int evaluate_level(int sweetsInactive)
        {
            //This function will receive a final value between -100 and 100.
            //a value of -100 means that level was far too easy, and 100 means the level was much too hard/punishing.
            //The level info in terms of bombs (if bombs are in use in the level) and how many sweets were collected will be used
            //to decide how close to that extreme the value is.
            //The function should look at how long the player left sweets inactive, if they left a lot then they probably found the level too easy
            //if they didnt leave many the level may have been a bit hard.
            double value = 0;
            //Only check bombs if they are actually in use in the level.
            if (bombsActive && bombs != 0)
            {
                //The closer they get to a blown up bombs to bombs taken out ratio of 25, the harder was the level.
                int bombValue = 0;
                if (bombsBlown != 0)
                    bombValue = (int)System.Math.Floor(100.0 / bombs * bombsBlown);

                if (bombValue < 20)
                    value += ((25) * (100 - (5 * bombValue)) / 100);
                else if (bombValue > 20)
                    value -= ((25) * (100 - (bombValue - 20)) / 100);
            }

            //Check how many sweets were active divided by the number of times new sweets were collected.
            int sweetsCollectValue = 0;
            if (sweets_collected != 0 || collections != 0)
                sweetsCollectValue = (int)System.Math.Round((double)sweets_collected / collections);

            int sweetsCollectCheckValue = 0;
            if (sweetsCollectValue <= 3)
                sweetsCollectCheckValue = -40;
            else if (sweetsCollectValue >= 5 && sweetsCollectValue < 10)
                sweetsCollectCheckValue = 16 * (sweetsCollectValue - 4);
            else if (sweetsCollectValue >= 10)
                sweetsCollectCheckValue = 100;

            value += ((50) * sweetsCollectCheckValue / 100);

            //Check if the player was quick or slow to collect sweets, higher value means they were quick and so the easier the level was.
            double perLevel = 0;
            if (sweetsInactive < 50)
            {
                perLevel = (100 - (2 * sweetsInactive));
            }
            else if (sweetsInactive >= 50 && sweetsInactive < 100)
            {
                perLevel = -(2 * (sweetsInactive - 50));
            }
            else
                perLevel = -100;


            if (bombsActive && bombs != 0)
                value += ((25) * perLevel / 100);
            else
                value += ((50) * perLevel / 100);


            return (int)value;
        }
    }
}
