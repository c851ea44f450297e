// The start (stand-in for the engine player, not the real one): builds the two scenes the game's
// code names in code, runs the frame loop on input lines from standard input, and prints what the
// screen would show as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static readonly string[] buttons = { "Jump", "Run", "Attack", "Special", "Shield", "Grab", "Taunt" };
    static readonly string[] axisNames = { "Horizontal", "Vertical" };
    static readonly Dictionary<Text, string> shownTexts = new Dictionary<Text, string>();
    static readonly Dictionary<InteractableObject, string> shownAnimations = new Dictionary<InteractableObject, string>();
    static int frame;

    public static void Main()
    {
        RegisterScenes();
        Application.LoadLevel("title");
        string line;
        // Frames advance only as input lines arrive, one frame per line or per leading count, and
        // each counts as exactly 1/60 s; the engine player instead runs frames on its own clock
        // whether or not input comes.
        while ((line = Console.ReadLine()) != null)
            Play(line, Console.Out);
        PrintState(Console.Out);
    }

    public static void RegisterScenes()
    {
        Engine.RegisterScene("title", () =>
        {
            Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
            new GameObject("PlayGame").AddComponent<PlayGame>().textRef = AddText(canvas, "Title", "Press any key.");
        });
        Engine.RegisterScene("test", () =>
        {
            // The stage is on layer 8, the layer that the fighter prefab's stageLayer names.
            GameObject stage = new GameObject("Stage");
            stage.layer = 8;
            stage.transform.position = new Vector3(0, -1, 0);
            stage.AddComponent<BoxCollider2D>().size = new Vector2(9, 1);

            Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
            AddText(canvas, "Player1Damage", "Player 1 Damage: 0");
            AddText(canvas, "Player2Damage", "Player 2 Damage: 0");
            Text boxDamage = AddText(canvas, "BoxDamage", "Box damage: 0");
            new GameObject("StartGame").AddComponent<StartGame>().canvasReference = canvas;

            GameObject box = new GameObject("Box");
            box.transform.position = new Vector3(0, 2, 0);
            box.AddComponent<Rigidbody2D>();
            box.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            Dummy dummy = box.AddComponent<Dummy>();
            dummy.textReference = boxDamage;
            InteractableObject.FrameInfo idle = new InteractableObject.FrameInfo();
            idle.hurtboxes.Add(new InteractableObject.Hurtbox("Box", new Rect(0, 0, 0.5f, 0.5f), 0, false, 1, 1));
            dummy.animationList = new List<InteractableObject.Animations> { new InteractableObject.Animations("Idle", string.Empty, false, false, new List<string>()) };
            dummy.animationList[0].frames.Add(idle);

            GameObject camera = new GameObject("Main Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<CameraTest>().target = box;
        });
    }

    static Text AddText(Canvas canvas, string name, string text)
    {
        GameObject label = new GameObject(name);
        label.transform.SetParent(canvas.transform, false);
        Text component = label.AddComponent<Text>();
        component.text = text;
        return component;
    }

    /// <summary>
    /// One input line: the buttons held and axis values such as Horizontal=-1, played for one frame,
    /// or for as many as a leading number says.
    /// </summary>
    public static void Play(string line, TextWriter output)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        int repeat = 1;
        if (words.Length > 0 && int.TryParse(words[0], out repeat))
            words = words.Skip(1).ToArray();
        else
            repeat = 1;
        List<string> held = new List<string>();
        Dictionary<string, float> axes = new Dictionary<string, float>();
        foreach (string word in words)
        {
            string[] pair = word.Split('=');
            if (pair.Length == 1 && buttons.Contains(word))
                held.Add(word);
            else if (pair.Length == 2 && axisNames.Contains(pair[0]) && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                axes[pair[0]] = value;
            else
                Console.Error.WriteLine("Unknown input skipped: " + word);
        }
        for (int i = 0; i < repeat; i++)
        {
            Engine.Frame(held, axes);
            PrintChanges(output);
            frame++;
        }
    }

    static void PrintChanges(TextWriter output)
    {
        List<string> changes = new List<string>();
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (!shownTexts.TryGetValue(text, out string shown) || shown != text.text)
            {
                shownTexts[text] = text.text;
                changes.Add("  " + text.gameObject.name + ": " + text.text.Replace("\n", "\\n"));
            }
        foreach (InteractableObject fighter in UnityEngine.Object.FindObjectsOfType<InteractableObject>())
        {
            if (fighter.currentAnimation == null)
                continue;
            string animation = fighter.currentAnimation.name;
            if (!shownAnimations.TryGetValue(fighter, out string shown) || shown != animation)
            {
                shownAnimations[fighter] = animation;
                changes.Add("  " + Label(fighter) + ": " + animation);
            }
        }
        if (changes.Count == 0)
            return;
        output.WriteLine("frame " + frame);
        foreach (string change in changes)
            output.WriteLine(change);
    }

    public static void PrintState(TextWriter output)
    {
        output.WriteLine("after " + frame + " frames");
        foreach (InteractableObject fighter in UnityEngine.Object.FindObjectsOfType<InteractableObject>())
            output.WriteLine("  " + Label(fighter) + " at " + (Vector2)fighter.transform.position + " in " + (fighter.currentAnimation == null ? "(none)" : fighter.currentAnimation.name) + ", damage " + fighter.damage);
        foreach (CameraTest camera in UnityEngine.Object.FindObjectsOfType<CameraTest>())
            output.WriteLine("  camera at " + camera.transform.position);
    }

    static string Label(InteractableObject fighter)
    {
        return fighter.gameObject.name + "#" + fighter.GetInstanceID();
    }
}
