// The start: registers scene 0 "Logo" and scene 1 "Main", loads the first and runs the frame loop
// at 60 frames a second, taking one typed command a line from standard input (or from a file
// named as the first argument). Settings come from the environment (see README.md).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Scenes.RegisterAll();
        SceneManager.LoadNow(0);

        var commands = new Commands(Console.Out);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        const double frame = 1.0 / 60.0;
        double next = 0;
        while (!commands.Quit && !Application.QuitRequested)
        {
            while (commands.Ready && lines.TryTake(out string line)) commands.Run(line);
            if (commands.Ready && lines.IsCompleted) break;
            Engine.Step((float)frame);
            next += frame;
            double wait = next - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
        return 0;
    }
}
