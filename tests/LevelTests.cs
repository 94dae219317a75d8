// A level played through: waves, prisoners, the level timer, end screens, the door and the
// score, through the host.
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Each getter looks its object up on every use, so it follows the level loaded by the running
    /// test.
    /// </summary>
    static WaveManager Waves { get { return Play.Get<WaveManager>("GameController"); } }
    static GameManager Game { get { return Play.Get<GameManager>("GameController"); } }
    static GameObject[] Prisoners { get { return GameObject.FindGameObjectsWithTag("Prisoner"); } }

    [Fact]
    public void WavesSpawnAtTheirRateCountDownBetweenThemAndEndInVictory()
    {
        var p = Play.Level("Level4").Do("ui WaveButton", "wait 3.04");
        Assert.Single(Prisoners);
        Assert.True(Vector3.Distance(new Vector3(-40, 0, 0), Prisoners[0].transform.position) < 0.1f);
        p.Do("wait 1");
        Assert.Equal(2, Prisoners.Length);
        p.Do("wait 2");
        Assert.Equal(3, Prisoners.Length);
        // Each spawned copy gets its own name after the Prisoner(Clone)_ prefix, so none of the
        // three share one.
        Assert.Equal(3, Prisoners.Select(g => g.name).Distinct().Count());
        Assert.All(Prisoners, g => Assert.StartsWith("Prisoner(Clone)_", g.name));

        p.Until(() => Waves.nextWave == 1, 30);
        var screen = p.Screen();
        Assert.Contains("WaveTitle: Next Wave In: ", screen);
        Assert.Contains("WaveTimer: 00 : 09", screen);
        Assert.Contains("Audience: The crowd cheers!", screen);
        p.Do("wait 2.5");
        Assert.DoesNotContain("Audience", p.Screen());
        Assert.Contains("WaveClock: fill 0.7", p.Screen());
        p.Do("ui WaveButton", "wait 1", "ui WaveButton");
        Assert.Contains("WaveTimer: 00 : 01", p.Screen());

        p.Until(() => Waves.nextWave == 2, 40).UntilShown("VictoryTitle: Victory!", 60);
        Assert.Empty(GameObject.FindGameObjectsWithTag("TourSpot"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Unit"));
        Assert.False(Waves.enabled);
        Assert.False(Play.Get<UnitManager>("GameController").enabled);
        Assert.False(Play.Get<TurretManager>("GameController").enabled);
        Assert.False(Play.Get<AudioSource>("GameController").isPlaying);
        // No turret is built in this test, so no prisoner is shot and the 1100 comes from awards
        // other than kills; the wait after it shows the score stops growing once the level is won.
        Assert.Equal(100 + 200 + 300 + 500, Game.Score);
        p.Do("wait 1");
        Assert.Equal(100 + 200 + 300 + 500, Game.Score);

        // Running the level timer down after a victory must no longer bring up Game Over.
        TimerManager.Instance.Timer = 0.1f;
        p.Do("wait 1");
        Assert.DoesNotContain("Game Over", p.Screen());
    }

    [Fact]
    public void PrisonersWalkTheWaypointsShowTheirHpAndPayWhenTheyFall()
    {
        var p = Play.Level("Level4").Do("ui WaveButton", "wait 3.04");
        var first = Prisoners[0];
        var pm = first.GetComponent<PrisonerManager>();
        p.Do("wait 5");
        Assert.InRange(first.transform.position.x, -21f, -19f);
        Assert.InRange(first.transform.position.z, -1.5f, -0.5f);
        p.Until(() => first.transform.position.x > 20, 20);
        Assert.InRange(first.transform.position.z, -1.5f, -0.5f);

        // HP is set directly; HP 25 showing a fill of 0.50 means a full bar is 50 HP.
        pm.HP = 25;
        p.Do("wait 0.02");
        Assert.Contains("HpText: HP: 25\n", p.Screen());
        Assert.Contains("HpFill: fill 0.50", p.Screen());
        Assert.Equal(new Color(1, 1, 0).ToString(), pm.HpFill.color.ToString());
        pm.HP = 10;
        p.Do("wait 0.02");
        // At 10 HP the bar is 0.2 full and its green is 0.4, twice the fill, just as the half-full
        // bar at 25 HP had green 1.
        Assert.Equal(new Color(1, 0.4f, 0).ToString(), pm.HpFill.color.ToString());

        var cash = Play.Get<CashMachine>("CashMachine");
        cash.moneyInside = 90;
        // One fall adds 10 to the cash machine, 50 to the score and one to the kill count.
        pm.HP = 0;
        p.Do("wait 0.02");
        Assert.Equal(100, cash.moneyInside);
        Assert.Equal(50, Game.Score);
        Assert.Equal(1, Play.Get<ChallengeManager>("GameController").EnemyKilled);
        // The fallen prisoner still exists in this frame and is gone a second later, so its
        // removal is delayed.
        Assert.True(first != null);
        p.Do("wait 1");
        Assert.True(first == null);

        var second = Prisoners[0];
        second.GetComponent<PrisonerManager>().slowed = true;
        second.GetComponent<PrisonerManager>().slowSpeed = 5;
        p.Do("wait 0.02");
        var from = second.transform.position;
        p.Do("wait 1");
        // The precision argument rounds both sides to one decimal place, so a distance of about
        // 1.95 to 2.05 passes.
        Assert.Equal(2f, Vector3.Distance(from, second.transform.position), 1);
    }

    [Fact]
    public void EscapesCostTimeAndTheTimerEndsTheGameAtZero()
    {
        var p = Play.Level("Level6").Do("wait 0.02");
        Assert.Contains("Timer: 01 : 39", p.Screen());
        p.Do("wait 1");
        Assert.Contains("Timer: 01 : 38", p.Screen());
        TimerManager.Instance.DeactivateTimer();
        p.Do("wait 1");
        Assert.Contains("Timer: 01 : 38", p.Screen());
        TimerManager.Instance.ActivateTimer();
        p.Do("ui WaveButton").UntilShown("TimeLossText: - 10 s", 30);
        // Upper bound 100 - 10 - 20 = 70 s: the 10 s lost to the escape plus at least 20 s of
        // countdown.
        Assert.InRange(TimerManager.Instance.Timer, 60f, 100f - 10f - 20f);
        // An escape is not a kill, so neither the score nor the kill count moves.
        Assert.Equal(0, Game.Score);
        Assert.Equal(0, Play.Get<ChallengeManager>("GameController").EnemyKilled);

        p.UntilShown("GameOverTitle: Game Over", 60);
        Assert.Contains("Timer: 00 : 00", p.Screen());
        Assert.Empty(GameObject.FindGameObjectsWithTag("TourSpot"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Unit"));
        Assert.False(Play.Get<TurretManager>("GameController").enabled);
        // After Game Over the waves still run until the wave manager reaches Stopping, and no
        // Victory may follow.
        p.Until(() => Waves.state == WaveManager.SpawnState.Stopping, 120).Do("wait 1");
        Assert.DoesNotContain("Victory", p.Screen());
    }

    [Fact]
    public void EndScreenButtonsGoToTheNextLevelRetryOrTheMainMenu()
    {
        var p = Play.Level("Level6").Do("ui WaveButton").UntilShown("Game Over", 80);
        p.Do("ui GameOverRetryButton", "wait 0.02");
        Assert.Equal("Level6", Engine.Scene);
        Assert.DoesNotContain("Game Over", p.Screen());
        p.Do("ui WaveButton").UntilShown("Game Over", 80).Do("ui GameOverExitButton");
        Assert.Equal("MainMenu", Engine.Scene);

        p = Play.Level("Level77").Do("ui WaveButton").UntilShown("Victory!", 150).Do("ui NextButton");
        Assert.Equal("Level6", Engine.Scene);
        Assert.Equal(6, Play.Get<PauseMenu>("PauseMenu(Clone)").levelCount);

        p = Play.Level("Level4").Do("ui WaveButton").UntilShown("Victory!", 150);
        Play.Get<PauseMenu>("PauseMenu(Clone)").levelCount = 6;
        p.Do("ui NextButton");
        Assert.Equal("MainMenu", Engine.Scene);
    }

    [Fact]
    public void TheDoorOfLevel2TurnsOneWayAfterAWaveAndBackAfterTheNext()
    {
        var p = Play.Level("Level2").Do("ui WaveButton");
        var door = GameObject.Find("Tourniquet").transform;
        p.Until(() => Waves.nextWave == 1, 40);
        // Compares where the door's forward axis points rather than the quaternions themselves,
        // since q and -q give the same turn.
        Assert.True(Vector3.Distance(Quaternion.Euler(0, -112, 0) * Vector3.forward, door.rotation * Vector3.forward) < 1e-3f);
        p.Until(() => Waves.nextWave == 2, 60);
        Assert.True(Vector3.Distance(Vector3.forward, door.rotation * Vector3.forward) < 1e-3f);
    }

    [Fact]
    public void KillsAndWavesAddToTheScore()
    {
        var p = Play.Level("Level4").Build("Spot2", "MichelineGun").Build("Spot3", "Sonyc").Man(1, "Spot2").Man(2, "Spot3");
        p.Do("ui WaveButton").Until(() => Waves.nextWave == 1, 40);
        int kills = Play.Get<ChallengeManager>("GameController").EnemyKilled;
        Assert.True(kills > 0);
        // Each kill adds 50 and the finished first wave 100; for example 3 kills make 250.
        Assert.Equal(kills * 50 + 100, Game.Score);
        string digits = (kills * 50 + 100).ToString("000000");
        // The score is padded to six digits and each digit has its own text, Score0 to Score5, so
        // 250 reads 0, 0, 0, 2, 5, 0.
        for (int i = 0; i < 6; i++) Assert.Contains("Score" + i + ": " + digits[i] + "\n", p.Screen());
    }
}
