// The host: the Unity player's part. It registers the scenes, starts at MainMenu, turns typed
// commands into frames and input, and prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    readonly TextWriter output;

    public Host(TextWriter output)
    {
        this.output = output;
        // The invariant culture makes float.Parse read "0.5" and ToString("0.00") write "0.42"
        // with a dot, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Engine.Out = output;
        Scenes.Register();
        // MainMenu is loaded and given one frame before any command arrives, so the first command
        // meets a scene that has already run a frame.
        Engine.Load("MainMenu");
        Engine.Frame();
    }

    /// <summary>
    /// Program's read loop and the wait command both check this, so a quit stops reading input and
    /// cuts a wait short.
    /// </summary>
    public bool Quit { get { return Engine.QuitRequested; } }

    /// <summary>Runs one command: wait, key, mouse, click, ui, release or show.</summary>
    public void Command(string line)
    {
        // Empty lines and lines starting with "#" are skipped, and a missing argument becomes "".
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                // Seconds become a whole number of frames, rounded to the nearest. For example,
                // "wait 0.5" with a FrameTime of 0.1 runs 5 frames.
                int frames = (int)Math.Round(float.Parse(arg) / Engine.FrameTime);
                for (int i = 0; i < frames && !Quit; i++) Engine.Frame();
                return;
            case "key":
                if (!Enum.TryParse(arg, out KeyCode key)) { output.WriteLine("No key " + arg); return; }
                Engine.PressKey(key);
                break;
            case "mouse":
                // With two numbers the mouse goes to that screen point. With a name it goes to the
                // object's world x and z, taken as screen x and y.
                if (words.Length > 2) { Engine.MoveMouse(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0)); break; }
                var over = GameObject.Find(arg);
                if (over == null) { output.WriteLine("No active object " + arg); return; }
                Engine.MoveMouse(new Vector3(over.transform.position.x, over.transform.position.z, 0));
                break;
            case "click":
                Engine.PressMouse(arg == "right" ? 1 : 0);
                break;
            case "ui":
            case "release":
                // Takes the first visible object that Engine.Named matches and that has a Button.
                // A hidden or buttonless match is passed over.
                var button = Engine.Objects.Where(g => Engine.Named(g, arg) && Visible(g)).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
                if (button == null) { output.WriteLine("No active button " + arg); return; }
                // A button that is found but not interactable does nothing, but a frame still
                // runs. "ui" fires onClick and "release" fires onRelease.
                if (button.interactable) Engine.Call(words[0] == "ui" ? button.onClick : button.onRelease);
                break;
            case "show":
                Show();
                return;
            default:
                output.WriteLine("Unknown command " + words[0]);
                return;
        }
        // Commands that give input run exactly one frame so the input is handled. wait, show and
        // unknown commands return before this.
        Engine.Frame();
    }

    /// <summary>Each visible Text as "Name: text", each visible Image filled below 1 as
    /// "Name: fill 0.42", and each sounding AudioSource.</summary>
    public void Show()
    {
        foreach (var g in Engine.Objects.Where(Visible))
        {
            var text = g.GetComponent<Text>();
            // Empty texts are skipped, so labels that scripts have not filled yet print nothing.
            if (text != null && text.enabled && text.text != "") output.WriteLine(g.name + ": " + text.text);
            var image = g.GetComponent<Image>();
            // A full image (fill 1) prints nothing. A fill of 0.4167 prints as "fill 0.42".
            if (image != null && image.enabled && image.fillAmount < 1f) output.WriteLine(g.name + ": fill " + image.fillAmount.ToString("0.00"));
            var audio = g.GetComponent<AudioSource>();
            var sounds = audio == null ? "" : string.Join(", ", audio.Sounding().Select(c => c.name));
            if (sounds != "") output.WriteLine(g.name + " sounds: " + sounds);
        }
    }

    /// <summary>Active, and under no disabled Canvas.</summary>
    static bool Visible(GameObject g)
    {
        // An object counts as hidden if it is inactive, or if the object or any ancestor up to the
        // root has a disabled Canvas.
        if (!g.activeInHierarchy) return false;
        for (var t = g.transform; t != null; t = t.parent)
        {
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return false;
        }
        return true;
    }
}
