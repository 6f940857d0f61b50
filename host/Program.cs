// The start: `dotnet run --project host` from the repo root. Loads scene 0, or the scene named by the
// first argument, then reads one command a line from stdin (see README.md); the end of input quits the
// application.
using System;

namespace BusGame.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = new Game();
            game.Boot(args.Length > 0 ? args[0] : null);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!game.Run(line)) break;
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine(e.Message);
                }
            }
            game.Quit();
            return 0;
        }
    }
}
