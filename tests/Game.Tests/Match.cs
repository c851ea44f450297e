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
        Application.LoadLevel(scene);
        Play("");
    }

    public static void Play(params string[] lines)
    {
        foreach (string line in lines)
            Program.Play(line, TextWriter.Null);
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
        one.transform.position = new Vector3(x1, 0, 0);
        two.transform.position = new Vector3(x2, 0, 0);
        Play("60");
        return (one, two);
    }
}
