using System;

namespace Host
{
    /// <summary>
    /// dotnet run --project host [-- --prefs FILE]: starts the game and reads commands from standard
    /// input, one a line, until quit or the end of input; then saves the preferences.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = "prefs.json";
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--prefs") prefs = args[i + 1];

            GameHost.Start(prefs);
            string line;
            while ((line = Console.In.ReadLine()) != null && line.Trim() != "quit")
                GameHost.Execute(line);
            GameHost.Stop();
            return 0;
        }
    }
}
