using System;
using UnityEngine;

/// <summary>
/// Starts the effects demo scene and plays the host: one command a line on standard input, then
/// what the GUI drew and what the scene holds.
///   1 2 3 4 L M H      press that key
///   down|move|up X Y   the left mouse button at a screen point (998 x 561, origin bottom left)
///   run N              run N frames
///   quit
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Reset();
        DemoScene scene = DemoScene.Build();
        Host.Frame();
        Print(scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            int frames = 1;
            switch (words[0].ToLowerInvariant())
            {
                case "quit": return;
                case "1": Host.KeyDown(KeyCode.Alpha1); break;
                case "2": Host.KeyDown(KeyCode.Alpha2); break;
                case "3": Host.KeyDown(KeyCode.Alpha3); break;
                case "4": Host.KeyDown(KeyCode.Alpha4); break;
                case "l": Host.KeyDown(KeyCode.L); break;
                case "m": Host.KeyDown(KeyCode.M); break;
                case "h": Host.KeyDown(KeyCode.H); break;
                case "down": Host.MouseDown(float.Parse(words[1]), float.Parse(words[2])); break;
                case "move": Host.MouseMove(float.Parse(words[1]), float.Parse(words[2])); break;
                case "up": Host.MouseUp(float.Parse(words[1]), float.Parse(words[2])); break;
                case "run": frames = int.Parse(words[1]); break;
                default: Console.WriteLine("? " + line); continue;
            }
            Host.Run(frames);
            Print(scene);
        }
    }

    static void Print(DemoScene scene)
    {
        Console.WriteLine("GUI: " + string.Join(" | ", Host.GuiLines).Replace(" |  | ", " || "));
        Console.WriteLine("Scene: t=" + Time.time.ToString("F2") + " " + scene.Describe());
    }
}
