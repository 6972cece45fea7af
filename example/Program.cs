// The engine's part: loads the menu scene, then runs the frame loop on commands read from standard
// input, one a line, and passes them on as input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const string Usage = "usage: wait S | key A|D|W|X|Z S | mouse X Y | drag F X1 Y1 X2 Y2 S | click NAME | show";

    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null) Execute(line, Console.Out);
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command line; a line it can't read prints the usage line.</summary>
    public static void Execute(string line, TextWriter output)
    {
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (w.Length == 0) return;
            KeyCode key;
            if (w[0] == "wait" && w.Length == 2) Host.Run(F(w[1]));
            else if (w[0] == "key" && w.Length == 3 && Enum.TryParse(w[1], out key))
            {
                Host.HoldKey(key, true);
                Host.Run(F(w[2]));
                Host.HoldKey(key, false);
            }
            else if (w[0] == "mouse" && w.Length == 3) Host.SetMouse(new Vector3(F(w[1]), F(w[2]), 0));
            else if (w[0] == "drag" && w.Length == 7)
                Host.Drag(int.Parse(w[1]), new Vector2(F(w[2]), F(w[3])), new Vector2(F(w[4]), F(w[5])), F(w[6]));
            else if (w[0] == "click" && w.Length == 2) Click(w[1], output);
            else if (w[0] == "show" && w.Length == 1) Show(output);
            else output.WriteLine(Usage);
        }
        catch (FormatException) { output.WriteLine(Usage); }
    }

    /// <summary>Presses a UI button of the scene; one that is not on screen is refused.</summary>
    public static bool Click(string name, TextWriter output)
    {
        System.Collections.Generic.KeyValuePair<GameObject, Action> button;
        if (!Scenes.Buttons.TryGetValue(name, out button) || !button.Key || !button.Key.activeInHierarchy)
        {
            output.WriteLine("click: no button " + name + " on screen");
            return false;
        }
        button.Value();
        return true;
    }

    /// <summary>Prints what the screen would show, as no renderer is here.</summary>
    public static void Show(TextWriter output)
    {
        output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (var go in Host.SceneObjects)
        {
            var text = go.GetComponent<Text>();
            if (text != null && go.activeInHierarchy && text.enabled) output.WriteLine("text " + go.name + ": " + text.text.Replace("\n", " | "));
        }
        var player = GameObject.Find("Player");
        if (player != null)
            output.WriteLine("player: lives " + player.GetComponent<PlayerDeath>().lives
                + ", points " + GameObject.Find("Managers").GetComponent<PointSystem>().points
                + ", position " + player.transform.position + ", heading " + player.transform.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture));
        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            output.WriteLine("enemy " + enemy.name + " at " + enemy.transform.position);
    }
}
