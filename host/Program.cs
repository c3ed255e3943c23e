using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: loads the game's scene, then runs the engine's frame loop, printing the log, for the
/// number of frames given on the command line, or until the end of input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : -1;
        bool inputEnded = false;
        if (frames < 0)
        {
            Thread reader = new Thread(() => { while (Console.In.ReadLine() != null) { } inputEnded = true; });
            reader.IsBackground = true;
            reader.Start();
        }

        Scene.Load();
        for (int frame = 0; frames < 0 ? !inputEnded : frame < frames; frame++)
        {
            EngineLoop.Step();
            if (frames < 0)
            {
                Thread.Sleep(16);
            }
        }
        EngineLoop.SetApplicationFocus(false);
        return 0;
    }
}
