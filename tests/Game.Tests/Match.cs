using System.Collections.Generic;
using System.IO;
using System.Linq;
using Characters;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Plays input lines through the start's scenes and frame loop.</summary>
static class Match
{
    static bool registered;

    /// <summary>Loads the named scene of the start afresh.</summary>
    public static void Load(string scene)
    {
        if (!registered)
            Program.RegisterScenes();
        registered = true;
        // Destroyed fighters stay in this list across scene loads.
        InteractableObjectList.objectList.Clear();
        InteractableObjectList.randomizer = new System.Random(1);
        Application.LoadLevel(scene);
        // Every sixth frame has no fixed step; ending on one makes the tests' timing the same
        // whatever ran before.
        float time;
        do
        {
            time = Time.fixedTime;
            Play("");
        }
        while (Time.fixedTime != time);
    }

    public static void Play(params string[] lines)
    {
        foreach (string line in lines)
            Program.Play(line, TextWriter.Null);
    }

    /// <summary>Plays the line for that many frames and lists the animations the fighter shows.</summary>
    public static List<string> Watch(InteractableObject fighter, int frames, string line = "")
    {
        List<string> seen = new List<string>();
        for (int i = 0; i < frames; i++)
        {
            Play(line);
            if (fighter && !seen.Contains(fighter.currentAnimation.name))
                seen.Add(fighter.currentAnimation.name);
        }
        return seen;
    }

    public static string Text(string name)
    {
        return Object.FindObjectsOfType<Text>().Single(t => t.gameObject.name == name).text;
    }

    public static Madotsuki Player(int number)
    {
        return Object.FindObjectsOfType<Madotsuki>().Single(m => m.textReference.gameObject.name == "Player" + number + "Damage");
    }

    /// <summary>The match with player 2 left to the AI only where a test wants it.</summary>
    public static (Madotsuki, Madotsuki) Fighters(float x1, float x2, bool ai = false)
    {
        Load("test");
        Madotsuki one = Player(1), two = Player(2);
        two.aiControl = ai;
        Play("40");
        foreach ((Madotsuki fighter, float x) in new[] { (one, x1), (two, x2) })
        {
            fighter.transform.position = new Vector3(x, -0.2f, 0);
            fighter.rigidbody2D.velocity = new Vector2(0, 0);
        }
        Play("20");
        return (one, two);
    }
}
