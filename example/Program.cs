// Plays the engine's part for the Game scene: runs frames and turns lines typed on standard input
// into taps, collisions, waits and button clicks.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Program
{
    /// <summary>
    /// Simulated seconds per frame; every accepted command ends with one step of this length.
    /// </summary>
    const float Frame = 0.05f;

    public static void Main(string[] args)
    {
        // The first argument picks the game type, normal when absent; one step runs Awake and
        // Start before the first state is printed.
        GameScene scene = GameScene.Load(args.Length > 0 ? args[0] : "normal");
        Engine.Step(Frame);
        Print(scene);
        string line;
        // Stops at end of input or once a command has loaded another scene, such as GoToMenuButton
        // loading MainMenu.
        while (Application.loadedLevelName == "Game" && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string error = Run(scene, words);
            if (error != null)
            {
                Console.WriteLine(error);
            }
            else if (Application.loadedLevelName == "Game")
            {
                Print(scene);
            }
        }
        if (Application.loadedLevelName != "Game")
        {
            Console.WriteLine("Scene loaded: " + Application.loadedLevelName);
        }
    }

    /// <summary>
    /// Returns null when the command ran, else a message for the user; on success one more frame
    /// passes so the printed state shows its effect.
    /// </summary>
    static string Run(GameScene scene, string[] words)
    {
        int cube;
        float seconds;
        if (words.Length == 1)
        {
            // A single word is sent to the Game object as a method name; an unhandled name only
            // logs that it had no receiver.
            scene.Game.SendMessage(words[0]);
        }
        else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out seconds))
        {
            // Together with the closing step this makes Round(seconds / Frame) frames: wait 1
            // gives 20, so 19 here plus one; wait 0.02 rounds to 0 and still takes that one frame.
            for (int frame = 1; frame < Math.Round(seconds / Frame); frame++)
            {
                Engine.Step(Frame);
            }
        }
        else if (words.Length == 2 && (words[0] == "tap" || words[0] == "collide") && int.TryParse(words[1], out cube))
        {
            List<GameObject> cubes = GameScene.Cubes();
            // Indices follow the order in which Print lists the cubes.
            if (cube < 0 || cube >= cubes.Count)
            {
                return "There is no cube " + cube + " on the board.";
            }
            if (words[0] == "tap")
            {
                cubes[cube].SendMessage("OnMouseDown");
            }
            else
            {
                // The Collision passed has no fields to read.
                cubes[cube].SendMessage("OnCollisionEnter", new Collision());
            }
        }
        else
        {
            return "Unknown command: " + string.Join(" ", words) + " (tap N, collide N, wait S or a button's name)";
        }
        Engine.Step(Frame);
        return null;
    }

    static void Print(GameScene scene)
    {
        Console.WriteLine("level " + GameHandler.Level + ", " + GameHandler.ActualTime.ToString("F2") + " s left, colour buffs " + GameHandler.ColorBuffs
            + ", contrast buffs " + GameHandler.ContrastBuffs + (GameHandler.isGameStopped ? ", stopped" : "") + (GameHandler.AreCubesCrashed ? ", crashed" : "")
            + (scene.TutorialCanvas.activeSelf ? ", tutorial shown (CloseTutorialButton closes it)" : ""));
        List<GameObject> cubes = GameScene.Cubes();
        for (int i = 0; i < cubes.Count; i++)
        {
            Material[] mats = cubes[i].renderer.materials;
            Console.WriteLine("cube " + i + ": " + mats[0].name + " " + mats[1].name + " at " + cubes[i].transform.position + " moving " + cubes[i].rigidbody.velocity);
        }
    }
}
