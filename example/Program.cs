using System;
using System.IO;

/// <summary>
/// The start: loads the "Menu" scene as the engine does and plays the commands it reads, one a
/// line, from standard input or the file named as argument. See README for the commands.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int? seed = null;
        string prefs = "player.prefs";
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--prefs") prefs = args[++i];
            else script = args[i];
        }

        TextReader input = script == null ? Console.In : new StreamReader(script);
        Session session = new Session(prefs, seed);
        Console.Write(session.TakeOutput(true));
        string line;
        while (!session.Quit && (line = input.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                session.Execute(line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + e.Message);
            }
            Console.Write(session.TakeOutput(line.Trim() == "screen"));
        }
        return 0;
    }
}
