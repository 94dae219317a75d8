// Test helper: a run of the host from MainMenu, with its output captured.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    readonly StringWriter log = new StringWriter();
    public readonly Host Host;

    public Play()
    {
        // A new run of the game: the tutorial's static mouse switch starts on.
        TutorielManager.GENERAL_ENABLE_MOUSE_INPUT = true;
        Host = new Host(log);
    }

    /// <summary>Starts a level from the main menu, as a player does.</summary>
    public static Play Level(string scene)
    {
        var play = new Play().Do("ui " + scene + "Button", "ui PlayButton");
        while (Engine.Scene != scene) play.Do("wait 0.02");
        return play;
    }

    public Play Do(params string[] commands)
    {
        foreach (var c in commands) Host.Command(c);
        return this;
    }

    /// <summary>Waits in steps (0.1 s unless given) until the condition holds; fails after the
    /// given seconds.</summary>
    public Play Until(System.Func<bool> condition, float seconds, float step = 0.1f)
    {
        for (float t = 0; !condition(); t += step)
        {
            Assert.True(t < seconds, "still waiting after " + seconds + " s");
            Do("wait " + step);
        }
        return this;
    }

    /// <summary>Waits until show prints the text.</summary>
    public Play UntilShown(string text, float seconds, float step = 0.1f)
    {
        return Until(() => Screen().Contains(text), seconds, step);
    }

    /// <summary>Builds a turret on an empty spot with its selector, as a player does.</summary>
    public Play Build(string spot, string turret)
    {
        return Do("mouse " + spot, "click", "ui " + turret + "Button", "ui CentreButton");
    }

    /// <summary>Selects a unit with its number key and sends it to a spot's work station.</summary>
    public Play Man(int unit, string spot)
    {
        return Do("key Alpha" + unit, "mouse " + spot + "/WorkStation", "click");
    }

    /// <summary>What show prints now.</summary>
    public string Screen()
    {
        int start = log.GetStringBuilder().Length;
        Host.Command("show");
        return log.ToString().Substring(start);
    }

    public string Log { get { return log.ToString(); } }

    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
}
