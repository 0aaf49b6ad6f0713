using System;
using System.Linq;

/// <summary>
/// The start command: boots Main (which stops at the game's store-install check), then takes the
/// README's commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int prefsOption = Array.IndexOf(args, "--prefs");
        string prefs = prefsOption >= 0 && prefsOption + 1 < args.Length ? args[prefsOption + 1] : "playerprefs.json";
        GameHost host = new GameHost(prefs);
        host.Run("frames 50");
        Console.WriteLine("Main started; the store-install check holds the game here (scene " + UnityEngine.Engine.ActiveSceneName + "). Type `scene Map` to go on.");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(host.Run(line));
            if (line.Trim() == "quit")
            {
                break;
            }
        }
    }
}
