// Tuto1 from its opening dialogue to its last step, through the host.
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Reads the live instance on every access, because the manager is gone once the tutorial ends.
    /// </summary>
    static TutorielManager Tuto { get { return TutorielManager.Instance; } }
    static int Step { get { return Tuto.EtapeCurent; } }

    /// <summary>Tuto1 past its opening dialogue, at step 1.</summary>
    static Play Started()
    {
        // Four Space presses run through the opening dialogue. The last wait lets step 1 begin.
        return Play.Level("Tuto1").Do("wait 0.1", "key Space", "key Space", "key Space", "key Space", "wait 0.02");
    }

    /// <summary>The colours a button takes over 0.7 s, in order of appearance.</summary>
    static Color[] Blinks(Play p, GameObject button)
    {
        var seen = new System.Collections.Generic.List<Color>();
        // 35 samples 0.02 s apart cover 0.7 s. Colours are kept in order of first appearance, so a
        // blinking button yields its base colour and then yellow, and a steady one yields a single
        // colour.
        for (int i = 0; i < 35; i++)
        {
            p.Do("wait 0.02");
            var c = button.GetComponent<UnityEngine.UI.Image>().color;
            if (!seen.Contains(c)) seen.Add(c);
        }
        return seen.ToArray();
    }

    [Fact]
    public void SpaceRunsTheOpeningDialogueThenTheTutorialBeginsAtStepOne()
    {
        // The opening dialogue turns off mouse input and shows imageToFiltre. The move and mouse
        // prompts appear with the second line and are hidden by the third, while Step stays 0.
        var p = Play.Level("Tuto1").Do("wait 0.1");
        Assert.Contains("DialogueText: Welcome, guard.", p.Screen());
        Assert.False(TutorielManager.GENERAL_ENABLE_MOUSE_INPUT);
        Assert.True(Tuto.imageToFiltre.activeSelf);
        p.Do("key Space", "key Space", "wait 0.02");
        Assert.Contains("DialogueText: Use the keys and the mouse.", p.Screen());
        Assert.Contains("MovePrompt: ", p.Screen());
        Assert.Contains("MousePrompt: ", p.Screen());
        p.Do("key Space", "wait 0.02");
        Assert.Contains("DialogueText: Build turrets to stop them.", p.Screen());
        Assert.DoesNotContain("MovePrompt", p.Screen());
        Assert.Equal(0, Step);

        // Closing the dialogue moves to step 1, turns mouse input back on, hides the filter and
        // shows the first tutorial text.
        p.Do("key Space", "wait 0.02");
        Assert.Equal(1, Step);
        Assert.True(TutorielManager.GENERAL_ENABLE_MOUSE_INPUT);
        Assert.False(Tuto.imageToFiltre.activeSelf);
        Assert.DoesNotContain("DialogueText", p.Screen());
        Assert.Contains("TutoText1: " + Tuto.step1Text, p.Screen());
    }

    /// <summary>Steps 1 to 8: a MichelineGun built and manned on Spot1, the first wave over and
    /// the cash machine emptied.</summary>
    static Play ToStepEight()
    {
        // Each player action advances exactly one step. Clicking Spot1 gives step 2 with the gun
        // button blinking red and yellow. Choosing the gun gives step 3 with the centre button
        // blinking. Building gives step 4 and shows the first unit, and manning gives step 5 with
        // the skip button.
        var p = Started().Do("mouse Spot1", "click");
        Assert.Equal(2, Step);
        Assert.Equal(new[] { new Color(1, 0, 0), Color.yellow }, Blinks(p, Tuto.michelinButton));
        p.Do("ui MichelineGunButton");
        Assert.Equal(3, Step);
        Assert.Equal(new[] { Color.white, Color.yellow }, Blinks(p, Tuto.middleButton));
        p.Do("ui CentreButton");
        Assert.Equal(4, Step);
        Assert.True(Tuto.firstUnit.activeSelf);
        p.Man(1, "Spot1");
        Assert.Equal(5, Step);
        Assert.True(Tuto.buttonSkip.activeSelf);

        // After the wave, step 6 reveals the cash machine and its work station. Sending unit 1
        // there leads to step 7, and the right click after step11Text appears moves to step 8.
        p.Do("ui WaveButton").Until(() => Step == 6, 40);
        Assert.True(Tuto.cashMachine.activeSelf && Tuto.cashMachineWorkStation.activeSelf);
        Assert.Contains("TutoText3: " + Tuto.step5Text, p.Screen());
        p.Do("key Alpha1", "mouse CashMachine", "click").Until(() => Step == 7, 10);
        p.UntilShown("TutoText5: " + Tuto.step11Text, 40);
        p.Do("click right", "wait 0.02");
        Assert.Equal(8, Step);
        Assert.Contains("TutoText1: " + Tuto.step7Text, p.Screen());
        return p;
    }

    [Fact]
    public void ThePlayersActionsLeadTheTutorialThroughEveryStep()
    {
        // At step 9 the upgrade button blinks between its blue and yellow. Choosing the upgrade
        // gives step 10, confirming it gives step 11 at SecondTier, and manning the spot again
        // gives step 12.
        var p = ToStepEight().Do("mouse Spot1", "click");
        Assert.Equal(9, Step);
        Assert.Equal(new[] { (Color)new Color32(3, 138, 253, 255), Color.yellow }, Blinks(p, Tuto.upgradeButton));
        p.Do("ui UpgradeButton");
        Assert.Equal(10, Step);
        p.Do("ui CentreButton");
        Assert.Equal(11, Step);
        Assert.Equal(TourSpotManager.Tier.SecondTier, Play.Get<TourSpotManager>("Spot1").TierLevel);
        p.Man(1, "Spot1");
        Assert.Equal(12, Step);

        // Step 13 arrives on its own within 60 s, turns mouse input off and opens a dialogue.
        // Space moves to step 14, which enables Spot2's selector, Spot4's work station, Spot3's
        // default visual and turretToActive1. Another press gives step 15 with Unit2. Three more
        // end the tutorial, destroying the manager and turning mouse input back on.
        p.Until(() => Step == 13, 60);
        Assert.False(TutorielManager.GENERAL_ENABLE_MOUSE_INPUT);
        Assert.Contains("DialogueText: More prisoners are coming.", p.Do("wait 0.02").Screen());
        p.Do("key Space", "wait 0.02");
        Assert.Equal(14, Step);
        Assert.True(GameObject.Find("Spot2/Selector") != null && GameObject.Find("Spot4/WorkStation") != null);
        Assert.True(GameObject.Find("Spot3/VisuelDefault(Clone)") != null);
        Assert.True(Tuto.turretToActive1.interactable);
        p.Do("key Space", "wait 0.02");
        Assert.Equal(15, Step);
        Assert.True(GameObject.Find("Unit2") != null);
        p.Do("key Space", "key Space", "key Space", "wait 0.02");
        Assert.True(TutorielManager.Instance == null);
        Assert.True(TutorielManager.GENERAL_ENABLE_MOUSE_INPUT);
        Assert.DoesNotContain("DialogueText", p.Screen());
        // After the tutorial the level continues on its own: nextWave reaches 2, then Victory! is
        // shown.
        p.Until(() => Play.Get<WaveManager>("GameController").nextWave == 2, 15).UntilShown("Victory!", 60);
    }

    [Fact]
    public void ConfirmingTheUpgradeOfAMannedSpotSkipsStepEleven()
    {
        // Spot1 is already manned before the upgrade, so confirming it jumps from step 10 to 12
        // with no manning step. The centre button then stays plain white.
        var p = ToStepEight().Man(1, "Spot1").Until(() => Play.Get<TourSpotManager>("Spot1").isActive, 10);
        p.Do("mouse Spot1", "click", "ui UpgradeButton", "ui CentreButton");
        Assert.Equal(12, Step);
        Assert.True(Tuto.buttonSkip.activeSelf);
        Assert.Equal(new[] { Color.white }, Blinks(p, Tuto.middleButton));
    }

    [Fact]
    public void TheTimersWaitWhileTheTutorialHoldsAStep()
    {
        // While a step waits for the player, both the level Timer (300) and StartTimer (20) hold.
        // Once unit 1 mans Spot1 both run, losing more than 1.5 s in 2 s. At step 6 the Timer and
        // waveCountdown freeze again.
        var p = Started().Do("wait 3");
        Assert.Equal(300f, TimerManager.Instance.Timer);
        Assert.Equal(20f, Play.Get<GameManager>("GameController").StartTimer);
        p.Build("Spot1", "MichelineGun").Do("wait 2");
        Assert.Equal(300f, TimerManager.Instance.Timer);
        Assert.Equal(20f, Play.Get<GameManager>("GameController").StartTimer);
        p.Man(1, "Spot1").Do("wait 2");
        Assert.True(TimerManager.Instance.Timer < 298.5f);
        Assert.True(Play.Get<GameManager>("GameController").StartTimer < 18.5f);

        p.Do("ui WaveButton").Until(() => Step == 6, 40);
        float timer = TimerManager.Instance.Timer;
        float countdown = Play.Get<WaveManager>("GameController").waveCountdown;
        p.Do("wait 3");
        Assert.Equal(timer, TimerManager.Instance.Timer);
        Assert.Equal(countdown, Play.Get<WaveManager>("GameController").waveCountdown);
    }
}
