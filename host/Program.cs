using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: boots the game and reads commands from standard input, printing the screen after each one.
/// Commands: press NAME[#N] | swipe left|right | back | wait SECONDS | pause | resume | screen | quit. Argument: the save folder.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var host = new GameHost();
        host.Boot(args.Length > 0 ? args[0] : Path.Combine(Application.dataPath, "../../host/save"));
        host.Frames(3f);
        Console.Write(host.Screen());
        Console.WriteLine("--");

        string line;
        while (!EngineRunner.quitRequested && (line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                continue;
            }
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            Console.WriteLine("> " + line.Trim());
            switch (parts[0])
            {
                case "press":
                    var hash = argument.LastIndexOf('#');
                    var pressed = hash > 0
                        ? host.Press(argument.Substring(0, hash), int.Parse(argument.Substring(hash + 1)))
                        : host.Press(argument);
                    if (!pressed)
                    {
                        Console.WriteLine("no active button named " + argument);
                    }
                    break;
                case "swipe":
                    host.Swipe(argument == "left" ? 1 : -1);
                    break;
                case "back":
                    host.Back();
                    break;
                case "wait":
                    host.Frames(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "pause":
                    EngineRunner.SendApplicationPause(true);
                    break;
                case "resume":
                    EngineRunner.SendApplicationPause(false);
                    break;
                case "screen":
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("unknown command: " + parts[0]);
                    continue;
            }
            // The app is gone once it has quit: no more frames.
            if (!EngineRunner.quitRequested)
            {
                host.Frames(1f);
            }
            if (!EngineRunner.quitRequested)
            {
                Console.Write(host.Screen());
                Console.WriteLine("--");
            }
        }
        // The end of the input closes the app as the quit command does, so progress is saved.
        if (!EngineRunner.quitRequested)
        {
            Application.Quit();
        }
        Console.WriteLine("[quit]");
        return 0;
    }
}
