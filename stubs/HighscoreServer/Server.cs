// Stand-in for the game's highscore server, on 127.0.0.1 only. It keeps the scores submitted while it runs,
// per game, and answers the download with the top ten of a game, best first, as XML with name and score
// elements. The game reaches it through the host's HTTP proxy setting (http_proxy), so the game keeps the
// address that its code names; requests come in the proxy's form, with the whole address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace HighscoreServer
{
    public static class Server
    {
        private const string SubmitPath = "/games/silverlightgamesubmit89382.php";
        private const string DownloadPath = "/games/silverlightgamesget79865.php";

        // Starts the server on 127.0.0.1 at the port (0: a free one); its address is in the answer's Urls.
        public static WebApplication Start(int port)
        {
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(options => options.Listen(IPAddress.Loopback, port));
            WebApplication app = builder.Build();
            var scores = new List<(int Game, string Name, long Score)>();
            app.Run(context => Answer(context, scores));
            app.Start();
            return app;
        }

        public static void Main(string[] args)
        {
            WebApplication app = Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine(app.Urls.First());
            app.WaitForShutdown();
        }

        private static Task Answer(HttpContext context, List<(int Game, string Name, long Score)> scores)
        {
            HttpRequest request = context.Request;
            if (!int.TryParse(request.Query["game"], out int game))
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return Task.CompletedTask;
            }

            if (request.Path == SubmitPath && string.Equals(request.Method, "POST", StringComparison.OrdinalIgnoreCase))
            {
                if (!long.TryParse(request.Query["score"], out long score) || string.IsNullOrEmpty(request.Query["name"]))
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    return Task.CompletedTask;
                }
                lock (scores)
                    scores.Add((game, request.Query["name"], score));
                return context.Response.WriteAsync("ok");
            }

            if (request.Path == DownloadPath && HttpMethods.IsGet(request.Method))
            {
                var list = new XElement("highscores");
                lock (scores)
                {
                    foreach (var entry in scores.Where(s => s.Game == game).OrderByDescending(s => s.Score).Take(10))
                        list.Add(new XElement("highscore", new XElement("name", entry.Name), new XElement("score", entry.Score)));
                }
                context.Response.ContentType = "text/xml";
                // Indented: the game's reader steps over the node that follows each element it reads.
                return context.Response.WriteAsync(list.ToString());
            }

            context.Response.StatusCode = StatusCodes.Status404NotFound;
            return Task.CompletedTask;
        }
    }
}
