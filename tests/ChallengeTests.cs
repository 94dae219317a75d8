// Challenges and their stars, through the host.
using UnityEngine;
using Xunit;
using static ChallengeManager;

public class ChallengeTests
{
    /// <summary>
    /// Looked up on every use rather than kept, so each test reaches the manager of the level it
    /// loaded.
    /// </summary>
    static ChallengeManager Challenges { get { return Play.Get<ChallengeManager>("GameController"); } }

    /// <summary>
    /// One amount fills the kill, turret-count and money targets alike, so this helper serves every
    /// kind; the first turret given is the one to upgrade, and MichelineGun is used when none is
    /// given.
    /// </summary>
    static Challenge Make(Variante kind, int amount = 0, params Turrets[] turrets)
    {
        return new Challenge
        {
            m_Variantes = kind, EnemyToKill = amount, NumberOfTurretsToHave = amount, MoneyToHave = amount,
            m_TurretsToUpgrade = turrets.Length > 0 ? turrets[0] : Turrets.MichelineGun, m_TurretsToBuild = turrets,
        };
    }

    [Fact]
    public void ChallengesGiveStarsOnTheEndScreenThePauseMenuAndTheMainMenu()
    {
        var p = Play.Level("Level5").Build("Spot2", "BombaSkrat").Man(1, "Spot2");
        p.Do("ui WaveButton").UntilShown("Victory!", 150);
        var screen = p.Screen();
        Assert.Contains("EndStar1: *", screen);
        Assert.Contains("EndStar2: *", screen);
        Assert.DoesNotContain("EndStar3", screen);
        Assert.True(Challenges.m_Challenges[0].isCompleted);
        Assert.False(Challenges.m_Challenges[1].isCompleted);

        // Escape opens the pause menu, which must show the same two stars as the end screen and no
        // third.
        p.Do("key Escape");
        screen = p.Screen();
        Assert.Contains("ChallengeStar1: *", screen);
        Assert.Contains("ChallengeStar2: *", screen);
        Assert.DoesNotContain("ChallengeStar3", screen);

        p.Do("ui MainMenuButton", "wait 0.02", "ui Level5Button");
        screen = p.Screen();
        Assert.Contains("Challenge1NameMenu: Have a BombaSkrat", screen);
        Assert.Contains("Challenge2NameMenu: Have a MichelineGun", screen);
        Assert.Contains("StarOn1Menu: *", screen);
        Assert.Contains("StarOn2Menu: *", screen);
        Assert.DoesNotContain("StarOn3Menu", screen);
        // Stars belong to a level: Level4 has none earned in this test, so its menu shows no
        // StarOn line at all.
        p.Do("ui Level4Button");
        Assert.DoesNotContain("StarOn", p.Screen());
    }

    [Fact]
    public void EachKindIsCheckedByItsRuleOnce()
    {
        var p = Play.Level("Level4").Do("wait 0.02");
        Play.Get<TurretManager>("GameController").money = 5000;
        // Each click, UpgradeButton, CentreButton run selects the turret and raises it a tier, so
        // two runs take the MichelineGun to tier 3, while the Sonyc built next stays unupgraded.
        p.Build("Spot1", "MichelineGun").Do("click", "ui UpgradeButton", "ui CentreButton", "click", "ui UpgradeButton", "ui CentreButton");
        p.Build("Spot2", "Sonyc").Do("wait 0.1");
        // Set directly, so the kill challenges are judged against exactly 3.
        Challenges.EnemyKilled = 3;
        var c = Challenges.m_Challenges = new[]
        {
            Make(Variante.UpgradeToTier3), Make(Variante.UpgradeXTurretToTier3, 0, Turrets.MichelineGun),
            Make(Variante.UpgradeXTurretToTier3, 0, Turrets.Sonyc), Make(Variante.KillXNumberOfEnemy, 3),
            Make(Variante.KillXNumberOfEnemy, 4), Make(Variante.HaveTheseTurrets, 0, Turrets.MichelineGun),
            Make(Variante.HaveTheseTurrets, 0, Turrets.VoltAge, Turrets.MichelineGun), Make(Variante.HaveXNumberOfTurrets, 2),
            Make(Variante.HaveXNumberOfTurrets, 3), Make(Variante.HaveMoneyAmount, 4430),
            Make(Variante.HaveMoneyAmount, 4431), Make(Variante.UseAllTurrets),
        };
        Challenges.CheckForChallenges();
        // Case by case: the upgraded MichelineGun meets 0 and 1 and the unupgraded Sonyc fails 2;
        // 3 kills meet 3 but not 4; a MichelineGun is owned but no VoltAge (5, 6); two turrets
        // meet 2 but not 3 (7, 8); the money left lies between 4430 and 4431 (9, 10); two kinds
        // fall short of using all turrets (11).
        bool[] expected = { true, true, false, true, false, true, false, true, false, true, false, false };
        for (int i = 0; i < c.Length; i++) Assert.True(expected[i] == c[i].isCompleted, "challenge " + i);

        // Raising the kills to 4 and checking again must not complete challenge 4, so a challenge
        // that failed its check is not completed by a later one.
        Challenges.EnemyKilled = 4;
        Challenges.CheckForChallenges();
        Assert.False(c[4].isCompleted);
    }

    [Fact]
    public void UseAllTurretsCountsEachTypeSeenAtAnyTime()
    {
        var p = Play.Level("Level4").Do("wait 0.02");
        Play.Get<TurretManager>("GameController").money = 5000;
        var c = Challenges.m_Challenges = new[] { Make(Variante.UseAllTurrets), Make(Variante.KillXNumberOfEnemy, 99) };
        // Each type is built on the same spot and sold before the next, so at most one turret
        // stands at any time.
        foreach (var turret in new[] { "MichelineGun", "BombaSkrat", "Sonyc", "VoltAge" })
            p.Build("Spot1", turret).Do("wait 0.02", "click", "ui SellButton", "ui CentreButton", "wait 0.02");
        Assert.False(c[0].isCompleted);
        // A fifth type completes the challenge, so it counts types ever built, not the turrets
        // standing now.
        p.Build("Spot3", "Slugger").Do("wait 0.02");
        Assert.True(c[0].isCompleted);
    }
}
