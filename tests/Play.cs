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
