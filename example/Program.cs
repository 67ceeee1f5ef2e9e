/*
 * The start: builds the battle scene and runs the engine stand-in's frame loop on steps typed at
 * standard input, one step a line, until the input ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        BattleScene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
            Step(line);
    }

    /// <summary>
    /// Runs one typed step: the keys held by name, MouseX=n, MouseY=n and Scroll=n as the mouse's
    /// movement in each frame, and *N for the frames it lasts (1 if not given). `show` prints the
    /// view after the step; a line of it alone runs no frame. An unknown word skips the line.
    /// </summary>
    public static void Step(string line)
    {
        var keys = new List<KeyCode>();
        float mouseX = 0, mouseY = 0, scroll = 0;
        int frames = 1;
        bool show = false;
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        foreach (string word in words)
        {
            string[] pair = word.Split('=');
            bool known = true;
            if (word == "show")
                show = true;
            else if (word.StartsWith("*"))
                known = int.TryParse(word.Substring(1), out frames) && frames >= 0;
            else if (pair.Length == 2 && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                if (pair[0] == "MouseX") mouseX = value;
                else if (pair[0] == "MouseY") mouseY = value;
                else if (pair[0] == "Scroll") scroll = value;
                else known = false;
            }
            else if (char.IsLetter(word[0]) && Enum.TryParse(word, out KeyCode key))
                keys.Add(key);
            else
                known = false;
            if (!known)
            {
                Console.WriteLine($"unknown word: {word}; line skipped");
                return;
            }
        }
        if (show && words.Length == 1)
            frames = 0;
        for (int i = 0; i < frames; i++)
        {
            Input.Set(keys, mouseX, mouseY, scroll);
            Engine.Frame();
        }
        if (show)
            Console.WriteLine(Engine.Show());
    }
}
