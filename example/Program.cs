using System;

/// <summary>
/// The start: reads typed actions, one per line, and prints the status line after each.
/// Progress is kept in a prefs file in the working folder (--prefs FILE), so a relaunch continues.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "game.prefs";
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--prefs") prefs = args[i + 1];
        }

        Host.Launch(prefs);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            if (line == "quit") break;

            string said = Host.Do(line);
            if (said != null) Console.WriteLine(said);
            Console.WriteLine(Host.Status());
        }
    }
}
