/*
 * Each test builds the start's battle scene with a saved-preferences file of its own, types steps
 * into it as a player would, and reads what the scene shows and prints.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly string prefs = Path.GetTempFileName();
    protected BattleScene scene;

    protected GameTest()
    {
        Console.SetOut(output);
        PlayerPrefs.file = prefs;
    }

    protected void Start(string savedPrefs = "")
    {
        File.WriteAllText(prefs, savedPrefs);
        scene = BattleScene.Build();
    }

    protected static void Type(params string[] steps)
    {
        foreach (string step in steps)
            Program.Step(step);
    }

    protected string Printed => output.ToString();

    protected static List<GameObject> Shown(string name) =>
        Engine.objects.Where(g => g.activeInHierarchy && g.name == name).ToList();

    protected static Weapon Held => UnityEngine.Object.FindObjectOfType<Weapon>();

    protected static Vector3 At(GameObject g) => g.transform.position;

    /// <summary>How far the object moves along an axis (0 x, 1 y, 2 z) during a step.</summary>
    protected static float Along(GameObject g, int axis, string step)
    {
        float before = At(g)[axis];
        Type(step);
        return At(g)[axis] - before;
    }

    /// <summary>Sets a bot of each team apart, far from the rest, and runs until one of them is down.</summary>
    protected (GameObject winner, GameObject loser) Duel(float apart, int frames)
    {
        GameObject blue = scene.friends[0], red = scene.enemies[0];
        blue.transform.position = new Vector3(-80, 1, 0);
        red.transform.position = new Vector3(-80, 1, apart);
        for (int i = 0; i < frames && blue.activeSelf && red.activeSelf; i++)
            Type("");
        return blue.activeSelf ? (blue, red) : (red, blue);
    }

    public void Dispose() => File.Delete(prefs);
}
