// Units, manning, the cash machine and the sounds, through the host.
using UnityEngine;
using Xunit;

public class UnitTests
{
    static UnitManager Units { get { return Play.Get<UnitManager>("GameController"); } }
    /// <summary>
    /// UnitBody is the moving child that carries Unit. Unit2/UnitTarget is a separate object used
    /// below as the walk target.
    /// </summary>
    static Unit Body(string unit) { return Play.Get<Unit>(unit + "/UnitBody"); }

    [Fact]
    public void NumberKeysSelectUnitsThatWalkWhereTheFloorIsClicked()
    {
        var p = Play.Level("Level4").Do("wait 0.02");
        // Both unit numbers are shown, and Unit2's name label holds one of its UnitNames.
        Assert.Contains("UnitNumber: #1", p.Screen());
        Assert.Contains("UnitNumber: #2", p.Screen());
        Assert.Contains(Body("Unit2").txtName.text, Body("Unit2").UnitNames);

        // Alpha2 selects Unit2 alone and shows only its selectEffect.
        p.Do("key Alpha2", "wait 0.02");
        Assert.Same(GameObject.Find("Unit2"), Units.selectedUnit);
        Assert.True(Body("Unit2").selectEffect.activeSelf);
        Assert.False(Body("Unit1").selectEffect.activeSelf);

        // A floor click sends the selected unit to (10, 0, -2), where it stands within 2 s. A
        // right click clears the selection and hides the effect.
        p.Do("mouse 10 -2", "click", "wait 2");
        Assert.True(Vector3.Distance(new Vector3(10, 0, -2), Body("Unit2").transform.position) < 0.01f);
        p.Do("click right", "wait 0.02");
        Assert.True(Units.selectedUnit == null);
        Assert.False(Body("Unit2").selectEffect.activeSelf);

        // Hovering a body shows its halo and a click selects that unit. Moving the mouse away
        // hides the halo while the selection stays.
        p.Do("mouse Unit1/UnitBody");
        Assert.True(Body("Unit1").halo.activeSelf);
        p.Do("click");
        Assert.Same(GameObject.Find("Unit1"), Units.selectedUnit);
        p.Do("mouse 0 5");
        Assert.False(Body("Unit1").halo.activeSelf);
    }

    [Fact]
    public void AManOnTheWorkStationActivatesTheSpotAndOnlyThenItsTurretFires()
    {
        // Both spots get a turret but only Spot2 is manned. unitOnHisWay is set at once, and
        // isActive follows when the unit arrives. The active particle is tinted with
        // TowerStateColors[0], and Spot1 stays inactive.
        var p = Play.Level("Level4").Build("Spot1", "MichelineGun").Build("Spot2", "MichelineGun").Man(1, "Spot2");
        var spot = Play.Get<TourSpotManager>("Spot2");
        Assert.True(spot.unitOnHisWay);
        p.Until(() => spot.isActive, 5);
        Assert.Contains("ActiveParticle: manned", p.Screen());
        var sprite = spot.activeParticle.transform.GetChild(0).GetComponent<SpriteRenderer>();
        Assert.Equal(spot.TowerStateColors[0].color.ToString(), sprite.color.ToString());
        Assert.False(Play.Get<TourSpotManager>("Spot1").isActive);

        p.Do("ui WaveButton").Until(() => GameObject.FindGameObjectWithTag("Prisoner") != null, 5);
        var first = GameObject.FindGameObjectWithTag("Prisoner");
        // The first prisoner is unhurt at x = -16. By x = -4 it has lost HP or been destroyed.
        p.Until(() => first.transform.position.x > -16, 20);
        Assert.Equal(50, first.GetComponent<PrisonerManager>().HP);
        p.Until(() => first == null || first.transform.position.x > -4, 10);
        Assert.True(first == null || first.GetComponent<PrisonerManager>().HP < 50);

        // Calling the unit away deactivates the spot and removes its active particle from show.
        p.Do("key Alpha1", "mouse 0 -8", "click").Until(() => !spot.isActive, 5);
        Assert.DoesNotContain("ActiveParticle", p.Screen());
    }

    [Fact]
    public void TheCashMachineFillsAndAManInItsWorkStationEmptiesItIntoTheFunds()
    {
        // The machine holds 10 after 5.04 s, shown as a 0.10 fill of 100. Set to 95, it is at 100
        // five seconds later and plays CashFull.
        var p = Play.Level("Level4").Do("wait 5.04");
        var cash = Play.Get<CashMachine>("CashMachine");
        var turrets = Play.Get<TurretManager>("GameController");
        Assert.Equal(10, cash.moneyInside);
        Assert.Contains("CashFill: fill 0.10", p.Screen());
        cash.moneyInside = 95;
        p.Do("wait 5");
        Assert.Equal(100, cash.moneyInside);
        Assert.Contains("CashMachine sounds: CashFull", p.Screen());

        p.Do("key Alpha1", "mouse CashMachine", "click");
        Assert.True(cash.unitOnHisWay);
        // A manned machine shows "+ 10$" and pays it a second later, taking the funds from 500 to
        // 510. Two seconds after that they reach 520.
        p.Until(() => cash.isActive, 5).UntilShown("GainingText: + 10$", 2, 0.02f);
        Assert.Contains("CashParticle: working", p.Screen());
        // One payout a second after its text, then one every SecondToGrab + 1 seconds.
        p.Do("wait 1");
        Assert.Equal(510, turrets.money);
        p.Do("wait 2.02");
        Assert.Equal(520, turrets.money);
        p.Until(() => cash.moneyInside == 0, 60).Do("wait 2");

        // With 4 set inside, one "+ 5$" payout follows and the machine is emptied, with the funds
        // rising by exactly 5.
        cash.moneyInside = 4;
        int funds = turrets.money;
        p.UntilShown("GainingText: + 5$", 3).Until(() => cash.moneyInside == 0, 2);
        Assert.Equal(funds + 5, turrets.money);

        // A right click while Unit2 is walking deselects it and stops it where it is. Its body
        // stays on its UnitTarget, and it has not moved a second later.
        p.Do("key Alpha2", "mouse CashMachine", "click", "wait 0.2", "click right", "wait 0.02");
        var body = Body("Unit2").transform.position;
        Assert.True(Units.selectedUnit == null);
        Assert.True(Vector3.Distance(body, GameObject.Find("Unit2/UnitTarget").transform.position) < 0.01f);
        p.Do("wait 1");
        Assert.True(Vector3.Distance(body, Body("Unit2").transform.position) < 0.01f);
    }

    [Fact]
    public void SoundsPlayByIndexAtRandomAndInSequenceWithTheLastLooping()
    {
        // GameController plays LevelIntro, then LevelLoop 2.1 s later, and is still on LevelLoop
        // 40 s on. It is silent half a second into a pause, and LevelLoop is playing again right
        // after the unpause.
        var p = Play.Level("Level4").Do("wait 0.04");
        Assert.Contains("GameController sounds: LevelIntro", p.Screen());
        p.Do("wait 2.1");
        Assert.Contains("GameController sounds: LevelLoop", p.Screen());
        p.Do("wait 40");
        Assert.Contains("GameController sounds: LevelLoop", p.Screen());
        p.Do("key Escape");
        p.Do("wait 0.5");
        Assert.DoesNotContain("GameController sounds", p.Screen());
        p.Do("key Escape");
        Assert.Contains("GameController sounds: LevelLoop", p.Screen());

        // Spot2 plays Click when a turret is chosen and Build when it is confirmed.
        p.Do("mouse Spot2", "click", "ui SonycButton");
        Assert.Contains("Spot2 sounds: Click", p.Screen());
        p.Do("ui CentreButton");
        Assert.Contains("Spot2 sounds: Build", p.Screen());

        p.Do("ui WaveButton", "wait 3.1");
        var prisoner = GameObject.FindGameObjectWithTag("Prisoner");
        // Taking even 1 HP from a prisoner makes it play Hurt or Death, so either name is
        // accepted.
        prisoner.GetComponent<PrisonerManager>().HP -= 1;
        p.Do("wait 0.02");
        Assert.Matches(System.Text.RegularExpressions.Regex.Escape(prisoner.name) + " sounds: (Hurt|Death)\n", p.Screen());
    }
}
