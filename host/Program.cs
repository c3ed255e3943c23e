using System;
using ShareServer;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The start: loads the game's scene, then runs the engine's frame loop, printing the log. Given a
/// number of frames, it runs them and prints the scene; without one, it takes a player's actions
/// from standard input, one a line (see PlayerInput), and prints the views after each.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The game's servers are the share-server stand-in, unless a map says otherwise.
        LocalShareServer server = null;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_WWW_URL_MAP")))
        {
            server = LocalShareServer.Start();
            Environment.SetEnvironmentVariable("UNITY_WWW_URL_MAP", "https://share.example/=" + server.Url);
        }
        Scene.Load();
        if (args.Length > 0)
        {
            EngineLoop.Run(int.Parse(args[0]));
            PrintScene();
        }
        else
        {
            PlayerInput.Settle();
            Console.WriteLine(PlayerInput.Describe());
            string line;
            while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                string error = PlayerInput.Do(line);
                if (error != null)
                {
                    Console.WriteLine(error);
                }
                PlayerInput.Settle();
                Console.WriteLine(PlayerInput.Describe());
            }
        }
        // The player leaves the game.
        EngineLoop.SetApplicationFocus(false);
        if (server != null)
        {
            server.Dispose();
        }
        return 0;
    }

    static void PrintScene()
    {
        Debug.Log("Scene after " + Time.frameCount + " frames:");
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
        {
            if (go.transform.parent == null)
            {
                PrintTree(go.transform, "  ");
            }
        }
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
