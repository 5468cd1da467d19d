/*
 * Main passes the first argument, or HayabusaBike, to Scene.Build, then maps each input line to a
 * change of the stub Input state or to a call on the built scene. Only run advances time, and it
 * calls Status once for each game second crossed. A touch persists across lines until release ends
 * it.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the scene for the chosen bike and plays it with the commands read from
/// standard input, printing a status line each second of game time.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scene.Build(args.Length > 0 ? args[0] : "HayabusaBike");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0 || word[0].StartsWith("#")) continue;
            switch (word[0])
            {
                case "run": Scene.Run(Number(word[1]), Status); break;
                case "steer": Input.SetAxis("Horizontal", Number(word[1])); break;
                case "tilt": Input.acceleration = new Vector3(Number(word[1]), Number(word[2]), Number(word[3])); break;
                case "touch": Touch(TouchPhase.Stationary, new Vector2(Number(word[1]), Number(word[2]))); break;
                // The ended touch keeps the current touch's position, or (0, 0) when none is held,
                // since FirstOrDefault of no touches gives a default Vector2.
                case "release": Touch(TouchPhase.Ended, Input.touches.Select(t => t.position).FirstOrDefault()); break;
                case "camera": Scene.Gui.CameraBtn(); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Touch(TouchPhase phase, Vector2 at)
    {
        Input.touches = new[] { new Touch { phase = phase, position = at } };
    }

    static void Status()
    {
        Vector3 at = Scene.Bike.transform.position;
        string end = Scene.Gui.LF_TotalCoin.text == "" ? "" : $" | end: score {Scene.Gui.LFCurrCoin.text}, total coins {Scene.Gui.LF_TotalCoin.text}";
        // GUI.labels and GUI.textures hold only what the last frame's OnGUI drew, because
        // Engine.Frame clears them just before OnGUI; health and boost count the DotGreen and
        // BoostDot1 textures drawn.
        Console.WriteLine(FormattableString.Invariant(
            $"t={Time.time:F0} x={at.x:F1} z={at.z:F0} | {string.Join(", ", GUI.labels)} | health {GUI.textures.Count(t => t == "DotGreen")}, boost {GUI.textures.Count(t => t == "BoostDot1")} | Coin {Scene.Gui.Coin.text}{end}"));
    }
}
