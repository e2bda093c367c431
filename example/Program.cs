using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game (or, with --scene notifications, the UTNotifications sample panel) and plays a
/// script of commands from a file or standard input:
///   dotnet run --project example -- [--save DIR] [--scene game|notifications] [--script FILE]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string save = "save";
        string scene = Host.GameSceneName;
        string script = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--save":
                    save = args[i + 1];
                    break;
                case "--scene":
                    scene = args[i + 1];
                    break;
                case "--script":
                    script = args[i + 1];
                    break;
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }
        var lines = new List<string>();
        using (var reader = script == null || script == "-" ? Console.In : new StreamReader(script))
        {
            for (string line; (line = reader.ReadLine()) != null;) lines.Add(line);
        }
        Engine.Run(() => Host.Play(save, scene, lines));
        return Engine.ExceptionCount == 0 ? 0 : 1;
    }
}
