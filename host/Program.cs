using System;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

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
        Debug.Log("Scene after " + Time.frameCount + " frames:");
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
        {
            if (go.transform.parent == null)
            {
                PrintTree(go.transform, "  ");
            }
        }
        return 0;
    }

    /// <summary>
    /// Prints an object and its children with their components, as the editor's hierarchy shows them.
    /// </summary>
    static void PrintTree(Transform node, string indent)
    {
        string components = string.Empty;
        foreach (Component c in node.GetComponents<Component>())
        {
            if (!(c is Transform))
            {
                components += (components.Length == 0 ? " (" : ", ") + c.GetType().Name;
            }
        }
        Console.WriteLine(indent + node.name + (components.Length > 0 ? components + ")" : string.Empty));
        foreach (Transform child in node)
        {
            PrintTree(child, indent + "  ");
        }
    }
}
