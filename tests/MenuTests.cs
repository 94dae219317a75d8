// Main menu, credits, music and the pause menu, played through the host.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a new Play run in MainMenu and drives it with host commands. It checks
/// Engine.Scene, Time.timeScale, the host's Quit flag and the text that show prints.
/// </summary>
public class MenuTests
{
    [Fact]
    public void LevelButtonPreviewsTheLevelAndPlayLoadsItOneSecondLater()
    {
        // In the menu, PlayButton first opens the level list, so after two seconds the scene is
        // still MainMenu.
        var p = new Play().Do("ui PlayButton", "wait 2");
        Assert.Equal("MainMenu", Engine.Scene);

        // Picking Level2 swaps the level logo shown and leaves the level unloaded. The PauseMenu
        // clone already exists in the menu scene and reports three levels.
        p.Do("ui Level2Button");
        var screen = p.Screen();
        Assert.Contains("LevelLogo: Level2", screen);
        Assert.DoesNotContain("LevelLogo: Tuto1", screen);
        Assert.Equal(3, Play.Get<PauseMenu>("PauseMenu(Clone)").levelCount);

        // The load waits one second after PlayButton. At 0.9 s the scene is still MainMenu, and
        // the next 0.1 s reaches the one-second mark and loads Level2.
        p.Do("ui PlayButton", "wait 0.9");
        Assert.Equal("MainMenu", Engine.Scene);
        p.Do("wait 0.1");
        Assert.Equal("Level2", Engine.Scene);
    }

    [Fact]
    public void ExitQuitsAfterOneSecondAndEscapeAtOnce()
    {
        // ExitButton uses the same one-second delay before Quit is set. Escape in the menu sets it
        // at once, with no wait.
        var p = new Play().Do("ui ExitButton", "wait 0.9");
        Assert.False(p.Host.Quit);
        p.Do("wait 0.1");
        Assert.True(p.Host.Quit);

        Assert.True(new Play().Do("key Escape").Host.Quit);
    }

    [Fact]
    public void CreditsTypeOutOneCharacterAtATimeAfterOneSecond()
    {
        // Typing starts one second after the button. At 0.96 s there is no credits text, at 1.0 s
        // the first character shows, and 0.06 s later the second one appears.
        var p = new Play().Do("ui CreditsButton", "wait 0.96");
        Assert.DoesNotContain("Credits:", p.Screen());
        p.Do("wait 0.04");
        Assert.Contains("Credits: M\n", p.Screen());
        p.Do("wait 0.06");
        Assert.Contains("Credits: Ma\n", p.Screen());
        p.Do("wait 2");
        Assert.Contains("Credits: Made by the prison guards.\n", p.Screen());
    }

    [Fact]
    public void MusicStartsTheLoopATenthOfASecondBeforeTheIntroEnds()
    {
        // At 3.86 s only the intro plays. By 3.92 s the loop is also playing while the intro is
        // still sounding. By 4.02 s only the loop is left.
        var p = new Play().Do("wait 3.86");
        Assert.Contains("MusicStart sounds: MenuIntro", p.Screen());
        Assert.DoesNotContain("MusicLoop", p.Screen());
        p.Do("wait 0.06");
        Assert.Contains("MusicStart sounds: MenuIntro", p.Screen());
        Assert.Contains("MusicLoop sounds: MenuLoop", p.Screen());
        p.Do("wait 0.1");
        Assert.DoesNotContain("MusicStart", p.Screen());
        Assert.Contains("MusicLoop sounds: MenuLoop", p.Screen());
    }

    [Fact]
    public void EscapePausesTheLevelAndThePauseMenuButtonsWork()
    {
        // Escape sets timeScale to 0, so a two-second wait leaves TimerManager's Timer exactly
        // where it was. Challenge names are listed with no stars until one is completed.
        var p = Play.Level("Level4").Do("wait 1", "key Escape");
        var screen = p.Screen();
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("PauseTitle: Paused", screen);
        Assert.Contains("ChallengeName2: Have a MichelineGun and a Sonyc", screen);
        Assert.Contains("ChallengeName3: Have 2 turrets", screen);
        Assert.DoesNotContain("ChallengeStar", screen);
        float timer = TimerManager.Instance.Timer;
        p.Do("wait 2");
        Assert.Equal(timer, TimerManager.Instance.Timer);
        Assert.Contains("PauseMenu(Clone) sounds: PauseJingle\n", p.Screen());

        // Completing m_Challenges[1] lights ChallengeStar3 and not ChallengeStar2 on the next
        // refresh of the menu, here triggered by ControlsButton.
        Play.Get<ChallengeManager>("GameController").m_Challenges[1].isCompleted = true;
        p.Do("ui ControlsButton");
        Assert.Contains("Controls: ", p.Screen());
        Assert.Contains("ChallengeStar3: *", p.Screen());
        Assert.DoesNotContain("ChallengeStar2", p.Screen());
        // A second press of ControlsButton hides the controls panel again.
        p.Do("ui ControlsButton");
        Assert.DoesNotContain("Controls: ", p.Screen());

        // Escape while paused resumes at once, with timeScale back at 1.
        p.Do("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Paused", p.Screen());
        p.Do("key Escape", "ui ResumeButton", "wait 0.1");
        Assert.True(TimerManager.Instance.Timer < timer);
        Assert.DoesNotContain("Paused", p.Screen());

        // Retry reloads Level4 even though the game was paused. The old TimerManager compares
        // equal to null under Unity's overloaded ==, a new one exists, and timeScale is back at 1.
        var before = TimerManager.Instance;
        p.Do("key Escape", "ui RetryButton", "wait 0.02");
        Assert.Equal("Level4", Engine.Scene);
        Assert.True(before == null && TimerManager.Instance != null);
        Assert.Equal(1f, Time.timeScale);

        p.Do("key Escape", "ui MainMenuButton");
        Assert.Equal("MainMenu", Engine.Scene);
    }
}
