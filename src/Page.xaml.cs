using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TestApp2.Keyboard;

namespace TestApp2
{
    public partial class Page : UserControl
    {
        //Variables
        private int currentPosition;
        private Start start = new Start();
        private StartMenu startMenu = new StartMenu();
        private Instructions instructions = new Instructions();
        private GameEnviroment gameEnviroment = new GameEnviroment();
        private Statistics statistics = new Statistics();
        private highscoresDisplay highscores = new highscoresDisplay();

        //Fps related variables
        private int _fps;
        private DateTime _lastFPS = DateTime.Now;

        //Mouse detection
        private Point mousePoint;
        private Boolean mouseDown = false;

        //Keyboard input
        private KeyHandler keyHandler;

        //Creates the new page with all the events it will be using.
        public Page()
        {
            InitializeComponent();

            //Start the game at the start page.
            updatePosition(1, true);

            //Lines which handle the game loop and keyboard.
            CompositionTarget.Rendering += new EventHandler(GameLoop);
            this.MouseMove += new MouseEventHandler(Page_MouseMove);

            keyHandler = new KeyHandler(this);
        }

        //Stores the position of the mouse, so it can be used elsewhere.
        private void Page_MouseMove(object sender, MouseEventArgs e)
        {
            mousePoint = e.GetPosition(null);
        }

        //Update the position of the game, removing the current content from the screen and adding new content to it.
        private void updatePosition(int newPosition, bool reset)
        {
            //First, remove whats currently on the screen.
            switch (currentPosition)
            {
                case 1:
                    //Start
                    gameCanvas.Children.Remove(start);
                    break;
                case 2:
                    //Start Menu
                    gameCanvas.Children.Remove(startMenu);
                    break;
                case 3:
                    //Instructions
                    gameCanvas.Children.Remove(instructions);
                    break;
                case 4:
                    //GameEnviroment
                    gameEnviroment.jar.timeractive = false;
                    gameCanvas.Children.Remove(gameEnviroment);
                    break;
                case 5:
                    //Statistics
                    gameCanvas.Children.Remove(statistics);
                    break;
                case 6:
                    //Highscores
                    gameCanvas.Children.Remove(highscores);
                    break;
            }

            //Now, add the new thing to the screen
            switch (newPosition)
            {
                case 1:
                    //Start - reset if required
                    if(reset)
                        start.reset();
                    gameCanvas.Children.Add(start);
                    break;
                case 2:
                    //Start Menu - always reset
                    startMenu.reset();
                    gameCanvas.Children.Add(startMenu);
                    break;
                case 3:
                    //Instructions - reset if required
                    if(reset)
                    instructions.reset(currentPosition);
                    gameCanvas.Children.Add(instructions);
                    break;
                case 4:
                    //GameEnviroment - reset if required
                    if(reset)
                        gameEnviroment.reset();
                    gameEnviroment.toReturn = 0;

                    gameCanvas.Children.Add(gameEnviroment);
                    break;
                case 5:
                    //Statistics
                    //Set the statistics up if atempting to reset it.
                    if(reset)
                        statistics.setup(gameEnviroment.jar.score, gameEnviroment.curLevel, gameEnviroment.jar.sweetsCollected, gameEnviroment.jar.timeElapsed, gameEnviroment.jar.totalMetal, gameEnviroment.jar.totalBombsExploded, gameEnviroment.jar.totalBombs, gameEnviroment.adaptive);
                    gameCanvas.Children.Add(statistics);
                    break;
                case 6:
                    //Highscores
                    highscores.reset();
                    gameCanvas.Children.Add(highscores);
                    break;
            }

            currentPosition = newPosition;
        }

        //Function that implements the games loop, drawing new frames etc.
        private void GameLoop(object sender, EventArgs e)
        {
            //FPS COUNTER
            _fps++;

            if ((DateTime.Now - _lastFPS).Seconds >= 1)
            {
                FPS.Text = _fps.ToString() + " FPS";
                _fps = 0;
                _lastFPS = DateTime.Now;
            }

            //Game handling is below
            switch (currentPosition)
            {
                case 1:
                    //Start
                    if (start.update())
                    {
                        //If true then we can move on to the in game content
                        updatePosition(2, true);
                    }
                    break;
                case 2:
                    int value = startMenu.get_selected();
                    switch (value)
                    {
                        case 1:
                            updatePosition(3, true);
                            break;
                        case 2:
                            updatePosition(4, true);
                            gameEnviroment.adaptive = false;
                            break;
                        case 3:
                            updatePosition(4, true);
                            gameEnviroment.adaptive = true;
                            break;
                        case 4:
                            updatePosition(6, true);
                            break;
                    }
                    break;
                case 3:
                    //Instructions - Continue in the game when we can.
                    if (instructions.update())
                    {
                        updatePosition(instructions.previousState, false);
                    }
                    break;
                case 4:
                    //Update the GameEnviroment, this is the bulk of the game.
                    int toDo = gameEnviroment.update(mousePoint, mouseDown, keyHandler);
                    switch (toDo)
                    {
                        case 1:
                            updatePosition(3, true);
                            break;
                        case 2:
                            updatePosition(2, true);
                            break;
                        case 3:
                            updatePosition(5, true);
                            break;
                    }
                    break;
                case 5:
                    //Update the Statistics, this is a static transition to DIsplay information.
                    int toDoStat = statistics.update(keyHandler);
                    if (toDoStat == 1)
                    {
                        updatePosition(2, true);
                    }
                    break;
                case 6:
                    //Update the Highscores.
                    int toDoHigh = highscores.update(keyHandler);
                    if (toDoHigh == 1)
                    {
                        updatePosition(2, true);
                    }
                    break;
            }
        }

        //Measure the mouse buttons up and down state.
        private void gameCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseDown = true;
        }

        private void gameCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mouseDown = false;
        }
    }
}
