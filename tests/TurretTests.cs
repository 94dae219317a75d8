// The five turrets, built and manned with the spots' buttons, against the first wave.
using System.Linq;
using UnityEngine;
using Xunit;

public class TurretTests
{
    /// <summary>
    /// Reads PrisonerManager.HP from each object, keeping the input order, so two snapshots of the
    /// same array can be compared element by element.
    /// </summary>
    static int[] Hp(GameObject[] prisoners) { return prisoners.Select(g => g.GetComponent<PrisonerManager>().HP).ToArray(); }

    /// <summary>A manned turret of the kind on Spot2, and the first wave on its way.</summary>
    static Play Manned(string turret)
    {
        // Builds the turret on Spot2, sends unit 1 to man it, and waits up to 5 s for the spot to
        // become active before skipping the countdown.
        var p = Play.Level("Level4").Build("Spot2", turret).Man(1, "Spot2");
        p.Until(() => Play.Get<TourSpotManager>("Spot2").isActive, 5);
        return p.Do("ui WaveButton");
    }

    [Fact]
    public void MichelineGunShootsItsFirstTargetEverySpeedSeconds()
    {
        var p = Manned("MichelineGun");
        var gun = Play.Get<MichelineGun>("Spot2/MichelineGun(Clone)");
        // At tier 1 a MichelineGun has damage 10, fireRate 0.5, one target and a collider radius
        // of 8, which matches the 8m range the spot UI shows.
        Assert.Equal(new[] { 10f, 0.5f, 1f, 8f }, new[] { gun.damage, gun.fireRate, gun.numberOfTarget, gun.GetComponent<SphereCollider>().radius });
        // Polls every 0.02 s until a target is acquired. The first shot lands about half a second
        // later: HP is still 50 at 0.46 s and down to 40 by 0.52 s.
        p.Until(() => gun.targets.Count > 0, 15, 0.02f);
        var first = gun.targets[0].GetComponent<PrisonerManager>();
        p.Do("wait 0.46");
        Assert.Equal(50, first.HP);
        p.Do("wait 0.06");
        Assert.Equal(40, first.HP);
        // The bullet tracks the gun's target and is destroyed within a second.
        var bullet = GameObject.Find("MichelineBullet(Clone)");
        Assert.Same(first.transform, bullet.GetComponent<MichelineBullet>().target);
        p.Until(() => bullet == null, 1);

        Assert.Single(gun.targets);
        // A prisoner set to 0 HP is dropped from targets within one frame, and no exception is
        // logged.
        first.HP = 0;
        p.Do("wait 0.02");
        Assert.DoesNotContain(first.gameObject, gun.targets);
        Assert.DoesNotContain("Exception", p.Log);
    }

    [Fact]
    public void MichelineGunAtTierThreeShootsTwoTargets()
    {
        var p = Play.Level("Level4").Do("wait 0.02");
        // 1000 in funds covers the build and both upgrades. The extra clicks reopen Spot2 because
        // the mouse is still over it after Build.
        Play.Get<TurretManager>("GameController").money = 1000;
        p.Build("Spot2", "MichelineGun").Do("click", "ui UpgradeButton", "ui CentreButton", "click", "ui UpgradeButton", "ui CentreButton");
        p.Man(1, "Spot2").Do("ui WaveButton");
        var gun = Play.Get<MichelineGun>("Spot2/MichelineGun(Clone)");
        // At the third tier, numberOfTarget is 2. Both locked prisoners lose 20 on the same shot.
        Assert.Equal(2, gun.numberOfTarget);
        p.Until(() => gun.targets.Count == 2, 15, 0.02f);
        var two = gun.targets.ToArray();
        var before = Hp(two);
        p.Until(() => Hp(two)[1] < before[1], 1, 0.02f);
        Assert.Equal(new[] { before[0] - 20, before[1] - 20 }, Hp(two));
    }

    [Fact]
    public void BombaSkratThrowsAtTheDensestPrisonerAndHitsEachInItsRadiusOnce()
    {
        var p = Manned("BombaSkrat");
        var bomba = Play.Get<BombaSkrat>("Spot2/BombaSkrat(Clone)");
        // When the shell is thrown, prisonersAffected holds three prisoners. The shell aims at the
        // middle one when they are ordered by x.
        p.Until(() => GameObject.Find("Shell(Clone)") != null, 20);
        var shell = GameObject.Find("Shell(Clone)").GetComponent<MassiveDmg>();
        var aimed = bomba.prisonersAffected;
        Assert.Equal(3, aimed.Count);
        Assert.Same(aimed.OrderBy(g => g.transform.position.x).ElementAt(1).transform, shell.target);
        Assert.Equal(new[] { 50, 50, 50 }, Hp(aimed.ToArray()));
        var hit = aimed.ToArray();
        // Once the shell is gone and 0.5 s has passed, each of the three has gone from 50 to 20: a
        // single 30-point hit each.
        p.Until(() => shell == null, 2).Do("wait 0.5");
        Assert.Equal(new[] { 20, 20, 20 }, Hp(hit));

        p.Until(() => GameObject.Find("Shell(Clone)") != null, 3);
        shell = GameObject.Find("Shell(Clone)").GetComponent<MassiveDmg>();
        // Destroying the shell's target makes the shell destroy itself within 0.04 s.
        Object.Destroy(shell.target.gameObject);
        p.Do("wait 0.04");
        Assert.True(shell == null);
    }

    [Fact]
    public void BombaSkratTurnsToTheLastLivingPrisonerWhenTheFirstListedIsGone()
    {
        var p = Manned("BombaSkrat");
        var bomba = Play.Get<BombaSkrat>("Spot2/BombaSkrat(Clone)");
        // After the first listed prisoner is destroyed, the rotator faces the remaining one within
        // 0.1 s. The check uses horizontal directions only, with y zeroed, and a 0.01 tolerance.
        p.Until(() => bomba.prisonersAffected.Count == 2, 15, 0.02f);
        var living = bomba.prisonersAffected[1].transform;
        Object.Destroy(bomba.prisonersAffected[0]);
        p.Do("wait 0.1");
        var to = living.position - bomba.Rotator.transform.position;
        to.y = 0;
        Assert.True(Vector3.Distance(to.normalized, bomba.Rotator.transform.rotation * Vector3.forward) < 0.01f);
    }

    [Fact]
    public void SonycPulseHitsEachPrisonerOncePerExpansion()
    {
        var p = Manned("Sonyc");
        var sonyc = GameObject.Find("Spot2/Sonyc(Clone)");
        // The Sonyc's first child is its pulse. Its x scale returns to 0 at the end of each
        // expansion, which is how the loop below counts expansions.
        var pulse = sonyc.transform.GetChild(0);
        Assert.Equal("Pulse(Clone)", pulse.name);
        p.Until(() => GameObject.FindGameObjectWithTag("Prisoner") != null, 5);
        var first = GameObject.FindGameObjectWithTag("Prisoner").GetComponent<PrisonerManager>();
        // Once the first prisoner is past x = -12 and an expansion has just ended, each of the
        // next three expansions takes exactly 5 HP from it.
        p.Until(() => first.transform.position.x > -12, 15).Until(() => pulse.localScale.x == 0, 1);
        int hp = first.HP;
        for (int i = 1; i <= 3; i++)
        {
            p.Do("wait 0.02").Until(() => pulse.localScale.x == 0, 1);
            Assert.Equal(hp - 5 * i, first.HP);
        }

        // Sending unit 1 away to (0, -8) makes the turret remove its pulse within 5 s.
        p.Do("key Alpha1", "mouse 0 -8", "click").Until(() => pulse == null, 5);
    }

    [Fact]
    public void VoltAgeBoltHitsItsTargetAndChainsWeakerToThoseItTouches()
    {
        var p = Manned("VoltAge");
        var volt = Play.Get<VoltAge>("Spot2/VoltAge(Clone)");
        // VoltAge keeps the same single target. That target drops 20 to 30, while every other
        // prisoner is either at 40 after a 10-point chained hit or untouched at 50.
        p.Until(() => volt.target.Count == 1, 15);
        var locked = volt.target[0];
        var all = GameObject.FindGameObjectsWithTag("Prisoner");
        p.Until(() => locked.GetComponent<PrisonerManager>().HP < 50, 2).Do("wait 0.3");
        Assert.Same(locked, volt.target[0]);
        Assert.Equal(30, locked.GetComponent<PrisonerManager>().HP);
        var others = Hp(all.Where(g => g != locked).ToArray());
        Assert.Contains(40, others);
        Assert.All(others, hp => Assert.True(hp == 40 || hp == 50));
    }

    [Fact]
    public void SluggerPuddleDamagesOnEntryAndSlowsWhileInside()
    {
        var p = Manned("Slugger");
        var slug = GameObject.Find("Spot2/Slugger(Clone)/Slug(Clone)");
        // The puddle is scaled 7 on x and z.
        Assert.Equal(new Vector3(7, 0, 7), slug.transform.localScale);
        p.Until(() => GameObject.FindGameObjectWithTag("Prisoner") != null, 5);
        var first = GameObject.FindGameObjectWithTag("Prisoner").GetComponent<PrisonerManager>();
        // Entering the puddle costs 5 HP once (50 to 45). Inside, the prisoner covers about 2
        // units per second and takes no further damage. After the puddle is gone it covers about
        // 4.
        p.Until(() => first.slowed, 15);
        Assert.Equal(45, first.HP);
        var from = first.transform.position;
        p.Do("wait 1");
        Assert.Equal(2f, Vector3.Distance(from, first.transform.position), 1);
        Assert.Equal(45, first.HP);

        // When the first prisoner leaves the puddle the second one is inside it. Destroying the
        // puddle clears that second prisoner's slowed flag.
        var next = GameObject.FindGameObjectsWithTag("Prisoner")[1].GetComponent<PrisonerManager>();
        p.Until(() => !first.slowed, 10);
        Assert.True(next.slowed);
        p.Do("key Alpha1", "mouse 0 -8", "click").Until(() => slug == null, 1);
        Assert.False(next.slowed);
        from = first.transform.position;
        p.Do("wait 1");
        Assert.Equal(4f, Vector3.Distance(from, first.transform.position), 1);
    }
}
