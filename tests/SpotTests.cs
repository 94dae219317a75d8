// The pre-wave countdown, fast-forward, the score and the tower spots, played through the host.
using UnityEngine;
using Xunit;

public class SpotTests
{
    /// <summary>
    /// Both helpers call GameObject.Find on every access, so each read returns the component in the
    /// scene as it is at that moment.
    /// </summary>
    static TourSpotManager Spot(string name) { return Play.Get<TourSpotManager>(name); }
    static TurretManager Money { get { return Play.Get<TurretManager>("GameController"); } }

    [Fact]
    public void CountdownRunsFromStartTimerAndTheWaveButtonSkipsToThreeSeconds()
    {
        // One second into Level4, the 20 s StartTimer shows 19 and the wave clock is filled to 19
        // / 20 = 0.95. No countdown object exists yet.
        var p = Play.Level("Level4").Do("wait 1");
        var screen = p.Screen();
        Assert.Contains("WaveTimer: 00 : 19", screen);
        Assert.Contains("WaveClock: fill 0.95", screen);
        Assert.DoesNotContain("CountDown", screen);

        // WaveButton cuts the countdown to 3 s and creates the 3.. 2.. 1.. countdown. WaveManager
        // stays disabled until the 3 s are over, and wave 1 shows one frame-sized wait later.
        p.Do("ui WaveButton");
        Assert.Contains("WaveTimer: 00 : 03", p.Screen());
        Assert.Contains("CountDown(Clone): 3.. 2.. 1..", p.Screen());
        Assert.False(Play.Get<WaveManager>("GameController").enabled);
        p.Do("wait 3");
        Assert.True(Play.Get<WaveManager>("GameController").enabled);
        p.Do("wait 0.04");
        Assert.Contains("Wave#: 1", p.Screen());
    }

    [Fact]
    public void FastForwardDoublesTimeWhileHeld()
    {
        // The wave timer is already running 3.2 s after the skip. Holding FastForward sets
        // timeScale to 2, so one second of waiting takes 2.02 off the Timer. After the release,
        // the next second brings the total to 3.06, checked to two decimals.
        var p = Play.Level("Level4").Do("ui WaveButton", "wait 3.2");
        float timer = TimerManager.Instance.Timer;
        p.Do("ui FastForwardButton", "wait 1");
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal(timer - 2.02f, TimerManager.Instance.Timer, 2);
        p.Do("release FastForwardButton", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(timer - 3.06f, TimerManager.Instance.Timer, 2);
    }

    [Fact]
    public void ScoreShowsAsSixDigits()
    {
        var p = Play.Level("Level4");
        // Score is written directly. On the next frame its six digit fields show the value padded
        // with leading zeros: 1234 becomes 0 0 1 2 3 4.
        Play.Get<GameManager>("GameController").Score = 1234;
        p.Do("wait 0.02");
        Assert.Contains("Score0: 0\nScore1: 0\nScore2: 1\nScore3: 2\nScore4: 3\nScore5: 4\n", p.Screen());
        Play.Get<GameManager>("GameController").Score = 987654;
        p.Do("wait 0.02");
        Assert.Contains("Score0: 9\nScore1: 8\nScore2: 7\nScore3: 6\nScore4: 5\nScore5: 4\n", p.Screen());
    }

    [Fact]
    public void ChoosingATurretShowsItsStatsAndTheCentreButtonBuildsIt()
    {
        // Clicking an empty spot opens its DefaultSelector. Choosing a turret only previews its
        // stats and price; nothing is bought until CentreButton is pressed.
        var p = Play.Level("Level4").Do("mouse Spot2", "click");
        Assert.True(Spot("Spot2").DefaultSelector.activeSelf);
        p.Do("ui VoltAgeButton");
        var screen = p.Screen();
        foreach (var line in new[] { "TrapInfoName: VoltAge", "TrapInfoDescription: VoltAge, tier 1", "TrapInfoPrice: Price: 130$",
            "TrapInfoRange: Range: 8m", "TrapInfoDamage: Dmg: 20", "TrapInfoSpeed: Speed: 1s", "TrapInfoDPS: DPS: 20",
            "CentreLabel: Build", "CentrePrice: 130$" })
            Assert.Contains(line, screen);

        // Building takes 130 from the starting 500, leaving 370. The turret becomes the spot's
        // child at index 2 and the selector closes.
        p.Do("ui CentreButton");
        Assert.Contains("RessourceNumber: 370 $", p.Screen());
        Assert.Contains("SpendingText: - 130$", p.Screen());
        Assert.Equal("VoltAge(Clone)", Spot("Spot2").transform.GetChild(2).name);
        Assert.Single(GameObject.FindGameObjectsWithTag("VoltAge"));
        Assert.False(Spot("Spot2").DefaultSelector.activeSelf);

        // MichelineGun costs 100, from 500 - 100 - 150 = 250 in the next test. With 90 in funds
        // the build is refused: the label says Bankrupt, money stays at 90 and the default visual
        // remains.
        Money.money = 90;
        p.Do("mouse Spot3", "click", "ui MichelineGunButton", "ui CentreButton");
        Assert.Contains("CentreLabel: Bankrupt", p.Screen());
        Assert.Equal(90, Money.money);
        Assert.Equal("VisuelDefault(Clone)", Spot("Spot3").transform.GetChild(2).name);
    }

    [Fact]
    public void UpgradeButtonPreviewsAndBuysTheNextTierUpToTheThird()
    {
        var p = Play.Level("Level4").Do("mouse Spot1", "click", "ui MichelineGunButton", "ui CentreButton");
        // The mouse moves to Spot2 and back to Spot1 before each click that reopens Spot1's
        // selector.
        p.Do("mouse Spot2", "mouse Spot1", "click", "ui UpgradeButton");
        var screen = p.Screen();
        Assert.Contains("TrapInfoPrice: Price: 150$", screen);
        Assert.Contains("TrapInfoDamage: Dmg: 15", screen);
        Assert.Contains("CentreLabel: Upgrade", screen);
        Assert.Contains("CentrePrice: 150$", screen);

        p.Do("ui CentreButton");
        Assert.Equal(TourSpotManager.Tier.SecondTier, Spot("Spot1").TierLevel);
        Assert.Equal(250, Money.money);

        p.Do("mouse Spot2", "mouse Spot1", "click", "ui UpgradeButton");
        Assert.Contains("TrapInfoPrice: Price: 200$", p.Screen());
        // The third tier costs 200. With 199 it is refused and the spot stays at SecondTier. With
        // exactly 200 it is bought and the funds drop to 0.
        Money.money = 199;
        p.Do("ui CentreButton");
        Assert.Contains("CentreLabel: Bankrupt", p.Screen());
        Assert.Equal(TourSpotManager.Tier.SecondTier, Spot("Spot1").TierLevel);

        Money.money = 200;
        p.Do("ui UpgradeButton", "ui CentreButton");
        Assert.Equal(TourSpotManager.Tier.ThirdTier, Spot("Spot1").TierLevel);
        Assert.Equal(0, Money.money);
        p.Do("mouse Spot2", "mouse Spot1", "click");
        Assert.True(Spot("Spot1").ActiveSelector.activeSelf);
        // At ThirdTier the ActiveSelector still opens, but its child at index 1 stays hidden, so
        // no further tier is offered.
        Assert.False(Spot("Spot1").ActiveSelector.transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void SellingRefundsHalfOfEachTierAndPutsTheDefaultVisualBack()
    {
        var p = Play.Level("Level4").Do("mouse Spot1", "click", "ui VoltAgeButton", "ui CentreButton");
        p.Do("mouse Spot2", "mouse Spot1", "click", "ui UpgradeButton", "ui CentreButton");
        // VoltAge costs 130 and its second tier 181, so 500 - 130 - 181 = 189 is left.
        Assert.Equal(500 - 130 - 181, Money.money);

        // The refund is half of each tier paid, rounded down: 130 / 2 = 65 and 181 / 2 = 90.5
        // becomes 90, for 155 in total. After selling, the spot is reset to its default visual, no
        // turret and FirstTier.
        p.Do("mouse Spot2", "mouse Spot1", "click", "ui SellButton");
        Assert.Contains("CentreLabel: Refund", p.Screen());
        Assert.Contains("CentrePrice: 155$", p.Screen());
        p.Do("ui CentreButton");
        Assert.Equal(500 - 130 - 181 + 65 + 90, Money.money);
        Assert.Contains("GainingText: + 155$", p.Screen());
        Assert.Equal("VisuelDefault(Clone)", Spot("Spot1").transform.GetChild(2).name);
        Assert.False(Spot("Spot1").hasTurret);
        Assert.Equal(TourSpotManager.Tier.FirstTier, Spot("Spot1").TierLevel);
        Assert.Empty(GameObject.FindGameObjectsWithTag("VoltAge"));
    }
}
