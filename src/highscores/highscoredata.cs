using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml;

namespace TestApp2.highscores
{
    public class highscoredata
    {
        //Variables
        public string[] Names = new string[10];
        public string[] Score = new string[10];

        public bool sending = false;
        public bool gettingHighscores = false;

        public highscoredata()
        {

        }

        //Start the process of downloading highscore data.
        public void get_highscores(short Game)
        {
            string url = "http://www.ixdalix.example/games/silverlightgamesget79865.php?game=" + Game.ToString();

            Uri uri = new Uri(url);
            WebClient client = new WebClient();
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
            client.DownloadStringAsync(uri);
            gettingHighscores = true;
        }

        //Once the download has completed we process the xml data to extract out the highscores.
        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                StringReader text = new StringReader(e.Result);
                XmlReader xmlreader = XmlReader.Create(text);
                int scorecounter = 0, namecounter=0;

                while (xmlreader.Read())
                {
                    if (xmlreader.NodeType == XmlNodeType.Element)
                    {
                        if (xmlreader.Name == "name")
                        {
                            if (namecounter < 10)
                                Names[namecounter] = xmlreader.ReadInnerXml();
                            namecounter++;

                        }
                        else if (xmlreader.Name == "score")
                        {
                            if (scorecounter < 10)
                                Score[scorecounter] = xmlreader.ReadInnerXml();
                            scorecounter++;

                        }
                    }
                }
            }
            gettingHighscores = false;
        }

        //Start the process of sending new highscore data.
        public void send_data(short Game, string name, long score)
        {
            WebClient client = new WebClient();

            client.Headers["Content-Type"] = "application/x-www-form-urlencoded";

            client.UploadStringCompleted += new UploadStringCompletedEventHandler(dataCompleted);
            //Note the passcode is just meant to stop random people submitting fake scores, its possible to get around this because
            //the server has to be able to read in this passcode, but it still serves a purpose to make it a lot more difficult for
            //somebody to maliciously submit rubbish highscores.
            string data = string.Format("passcode={0}", "YOUR_PASSCODE");
            client.UploadStringAsync(new Uri("http://www.ixdalix.example/games/silverlightgamesubmit89382.php?game=" + Game.ToString() +"&name=" + Uri.EscapeDataString(name ?? "") + "&score=" + score.ToString()), "post", data);
            sending=true;
        }

        //Once the data sending is complete.
        private void dataCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            sending = false;
        }
    }
}
