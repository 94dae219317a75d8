// The host's scenes, made in code as a Unity scene file would hold them, with plain made-up
// values and no art: MainMenu (with the pause menu prefab), and the levels of the pause menu's
// levelOrder; Tuto1 adds the tutorial, Level2 the flipping door.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

public static class Scenes
{
    /// <summary>
    /// The order here sets the menu button index i, the pause menu's levelOrder, and the challenge
    /// slot that index i fills.
    /// </summary>
    public static readonly string[] Levels = { "Tuto1", "Tuto2", "Level4", "Level2", "Level5", "Level77", "Level6" };
    /// <summary>
    /// Each index is used in three places: the TurretTable stats row, the spot selector button that
    /// passes i to ButtonClickTurret, and the child index the tutorial picks. TurretPrefab sends
    /// any name it does not list, including Slugger, to its default case.
    /// </summary>
    static readonly string[] Turrets = { "MichelineGun", "BombaSkrat", "Sonyc", "VoltAge", "Slugger" };

    public static void Register()
    {
        Engine.Register("MainMenu", MainMenu);
        // Each level name is registered as a scene whose builder is Level with that name.
        foreach (var level in Levels) { var name = level; Engine.Register(name, () => Level(name)); }
    }

    // ---- MainMenu ----

    static void MainMenu()
    {
        var loader = Obj("GameLoader");
        var lm = loader.AddComponent<LevelManager>();
        // The whole main menu sits under one Canvas, so Host.Visible hides all of it when that
        // Canvas is disabled.
        var menu = UI("Menu");
        menu.AddComponent<Canvas>();
        Label("Title", menu, "Main Menu");
        lm.MainMenu = Obj("MainMenuPanel", menu);
        lm.UpgradeMenu = Obj("UpgradeMenu", menu);
        lm.LevelMenu = Obj("LevelMenu", menu);
        lm.LevelLogo = new List<GameObject>();
        lm.LevelLayout = new List<GameObject>();
        // Button i gets three calls on onClick, in this order: LevelUI(i) from Btn, LevelOrder(i),
        // then OnClick with the level name.
        for (int i = 0; i < Levels.Length; i++)
        {
            var b = Btn(Levels[i] + "Button", menu, lm, "LevelUI", i);
            On(b.onClick, lm, "LevelOrder", i);
            On(b.onClick, lm, "OnClick", Levels[i]);
            lm.LevelLogo.Add(Label("LevelLogo", menu, Levels[i]).gameObject);
            lm.LevelLayout.Add(Label("LevelLayout", menu, "Four tower spots, three waves").gameObject);
            // The logo and layout labels start inactive, so Show lists none of them until
            // something activates them.
            lm.LevelLogo[i].SetActive(false);
            lm.LevelLayout[i].SetActive(false);
        }
        Btn("PlayButton", menu, lm, "OnClickPlayLevel");
        Btn("ExitButton", menu, lm, "onClickExit");
        // Both challenge name labels start empty and stay out of Show's output until they are
        // filled.
        Label("Challenge1NameMenu", menu, "");
        Label("Challenge2NameMenu", menu, "");
        for (int i = 1; i <= 3; i++) Label("StarOn" + i + "Menu", menu, "*");
        var credits = Label("Credits", menu, "Made by the prison guards.").gameObject.AddComponent<Credits>();
        credits.txtSpeed = 0.05f;
        Btn("CreditsButton", menu, credits, "startCredits");

        // The MusicManager holds two child AudioSources: a 4-second intro that does not loop and a
        // 20-second clip that loops.
        var music = Obj("MusicManager").AddComponent<MusicManager>();
        music.musicStart = Obj("MusicStart", music.gameObject).AddComponent<AudioSource>();
        music.musicStart.clip = new AudioClip("MenuIntro", 4f);
        music.musicLoop = Obj("MusicLoop", music.gameObject).AddComponent<AudioSource>();
        music.musicLoop.clip = new AudioClip("MenuLoop", 20f);
        music.musicLoop.loop = true;

        lm.pauseMenuPrefab = PauseMenuPrefab();
    }

    static GameObject PauseMenuPrefab()
    {
        // One root carries the PauseMenu, the ChallengeMenu and the jingle AudioSource, with all
        // visible parts under PauseCanvas.
        var root = Obj("PauseMenu");
        var pm = root.AddComponent<PauseMenu>();
        var cm = root.AddComponent<ChallengeMenu>();
        root.AddComponent<AudioSource>().clip = new AudioClip("PauseJingle", 1.5f);
        var canvas = UI("PauseCanvas", root);
        canvas.AddComponent<Canvas>();
        Label("PauseTitle", canvas, "Paused");
        pm.ChallengeName1 = Label("ChallengeName1", canvas, "Finish the level");
        pm.ChallengeName2 = Label("ChallengeName2", canvas, "");
        pm.ChallengeName3 = Label("ChallengeName3", canvas, "");
        pm.ChallengeStar1 = Label("ChallengeStar1", canvas, "*").gameObject;
        pm.ChallengeStar2 = Label("ChallengeStar2", canvas, "*").gameObject;
        pm.ChallengeStar3 = Label("ChallengeStar3", canvas, "*").gameObject;
        Btn("ResumeButton", canvas, pm, "onClickResume");
        Btn("RetryButton", canvas, pm, "onClickRetry");
        Btn("ControlsButton", canvas, pm, "onClickControls");
        Btn("MainMenuButton", canvas, pm, "onClickMainMenu");
        // The controls help label starts inactive.
        pm.Controls = Label("Controls", canvas, "1-9 select a unit, left click moves it, right click lets it go, Escape pauses").gameObject;
        pm.Controls.SetActive(false);
        // The list is a copy of Levels, so changing it leaves Scenes.Levels untouched.
        pm.levelOrder = new List<string>(Levels);

        // Menu slot i holds the challenges of levelOrder[i].
        string[] slots = { "Tuto1", "Level1", "Level2", "Level3", "Level4", "Level5", "Level6" };
        // Challenge text reaches ChallengeMenu fields by reflection, named from the slot. For
        // example, i = 3 writes Level3Chal1Description and Level3Chal2Description from Levels[3] =
        // "Level2": "Use all five turrets" and "Take down 5 prisoners". If a field name does not
        // exist, GetField returns null and SetValue throws.
        for (int i = 0; i < slots.Length; i++)
        {
            var challenges = Challenges(Levels[i]);
            typeof(ChallengeMenu).GetField(slots[i] + "Chal1Description").SetValue(cm, challenges[0].ChallengeTitle);
            typeof(ChallengeMenu).GetField(slots[i] + "Chal2Description").SetValue(cm, challenges[1].ChallengeTitle);
        }
        return Engine.Prefab(root);
    }

    // ---- levels ----

    static ChallengeManager.Challenge[] Challenges(string level)
    {
        // All nine challenges are built fresh on each call, so no two levels or menu slots share a
        // Challenge object.
        var kill = Challenge(ChallengeManager.Variante.KillXNumberOfEnemy, "Take down 5 prisoners");
        kill.EnemyToKill = 5;
        var tier3 = Challenge(ChallengeManager.Variante.UpgradeToTier3, "Upgrade a turret to tier 3");
        var gun3 = Challenge(ChallengeManager.Variante.UpgradeXTurretToTier3, "Upgrade a MichelineGun to tier 3");
        var money = Challenge(ChallengeManager.Variante.HaveMoneyAmount, "End with 400$");
        money.MoneyToHave = 400;
        var these = Challenge(ChallengeManager.Variante.HaveTheseTurrets, "Have a MichelineGun and a Sonyc");
        these.m_TurretsToBuild = new[] { ChallengeManager.Turrets.MichelineGun, ChallengeManager.Turrets.Sonyc };
        var two = Challenge(ChallengeManager.Variante.HaveXNumberOfTurrets, "Have 2 turrets");
        two.NumberOfTurretsToHave = 2;
        var all = Challenge(ChallengeManager.Variante.UseAllTurrets, "Use all five turrets");
        var bomba = Challenge(ChallengeManager.Variante.HaveTheseTurrets, "Have a BombaSkrat");
        bomba.m_TurretsToBuild = new[] { ChallengeManager.Turrets.BombaSkrat };
        var gun = Challenge(ChallengeManager.Variante.HaveTheseTurrets, "Have a MichelineGun");
        gun.m_TurretsToBuild = new[] { ChallengeManager.Turrets.MichelineGun };
        switch (level)
        {
            case "Tuto1": return new[] { kill, tier3 };
            case "Tuto2": return new[] { gun3, money };
            case "Level4": return new[] { these, two };
            case "Level2": return new[] { all, kill };
            case "Level5": return new[] { bomba, gun };
            case "Level77": return new[] { money, two };
            // Level6, and any name not listed, gets "Have 2 turrets" and "Upgrade a turret to tier
            // 3".
            default: return new[] { two, tier3 };
        }
    }

    static ChallengeManager.Challenge Challenge(ChallengeManager.Variante kind, string title)
    {
        // m_TurretsToBuild starts as an empty array; only the HaveTheseTurrets challenges replace
        // it.
        return new ChallengeManager.Challenge { ChallengeTitle = title, m_Variantes = kind, m_TurretsToBuild = new ChallengeManager.Turrets[0] };
    }

    static void Level(string scene)
    {
        // The camera sits 50 units above the origin. The floor lies at y -1.1 under a 200 by 200
        // collider, and both are found by tag.
        var camera = Obj("Main Camera", null, 0, 50, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var floor = Obj("Floor", null, 0, -1.1f, 0);
        floor.tag = "MainFloor";
        floor.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);

        // GameController: the order of its scripts is the order of their Updates.
        var gc = Obj("GameController");
        var gm = gc.AddComponent<GameManager>();
        var wm = gc.AddComponent<WaveManager>();
        var tm = gc.AddComponent<TurretManager>();
        var um = gc.AddComponent<UnitManager>();
        var cm = gc.AddComponent<ChallengeManager>();
        var end = gc.AddComponent<End>();
        // The level music is not one-shot: it plays a 2-second intro then a 30-second clip in
        // order, and loops.
        var music = Sounds(gc, false, new AudioClip("LevelIntro", 2f), new AudioClip("LevelLoop", 30f));
        music.playSoundInOrder = true;
        music.loop = true;
        // WaveManager is added disabled, with a 20-second start timer and 500 starting money.
        wm.enabled = false;
        gm.StartTimer = 20f;
        tm.StartMoney = 500;
        tm.m_Turret = TurretTable();
        cm.m_Challenges = Challenges(scene);
        // cm.tourSpotManager starts as an empty list.
        cm.tourSpotManager = new List<TourSpotManager>();

        // The HUD, with every name the scripts look up.
        var hud = UI("HUD");
        hud.AddComponent<Canvas>();
        Label("Timer", hud, "");
        Label("WaveTitle", hud, "First Wave In: ");
        Label("WaveTimer", hud, "");
        Picture("WaveClock", hud);
        Btn("WaveButton", hud, gm, "OnButtonClickSkip");
        Label("Wave#", hud, "");
        // FastForwardButton calls OnButtonClickFF on onClick and OnButtonReleaseFF on onRelease;
        // Host's "release" command fires the second.
        On(Btn("FastForwardButton", hud, gm, "OnButtonClickFF").onRelease, gm, "OnButtonReleaseFF");
        Label("RessourceNumber", hud, "");
        Label("SpendingText", hud, "").gameObject.AddComponent<Animation>();
        Label("GainingText", hud, "").gameObject.AddComponent<Animation>();
        // The six score labels Score0 to Score5 all start at "0".
        gm.ScoreTxt = new Text[6];
        for (int i = 0; i < 6; i++) gm.ScoreTxt[i] = Label("Score" + i, hud, "0");
        var info = Obj("InfoUpgrade", hud);
        Picture("TrapInfoImage", info);
        foreach (var n in new[] { "Name", "Description", "Price", "Range", "Damage", "Speed", "DPS" }) Label("TrapInfo" + n, info, "");
        // The cash fill image is kept so it can be given to the CashMachine further down.
        var cashFill = Picture("CashFill", hud);
        Picture("CashBackground", hud);
        Picture("CashBackgroundFill", hud);
        Label("CashMachineName", hud, "Cash machine");
        Label("CashMachineText", hud, "Send a unit to empty it");
        // The crowd label starts inactive.
        wm.appreciationAudience = Label("Audience", hud, "The crowd cheers!").gameObject;
        wm.appreciationAudience.SetActive(false);
        // The GameOver and Victory panels are built active under the HUD.
        var over = Obj("GameOver", hud);
        Label("GameOverTitle", over, "Game Over");
        Btn("GameOverRetryButton", over, gm, "MenuButtonRetry");
        Btn("GameOverExitButton", over, gm, "MenuButtonExit");
        var victory = Obj("Victory", hud);
        Label("VictoryTitle", victory, "Victory!");
        end.uIStars = new GameObject[3];
        // The three stars are named EndStar1 to EndStar3.
        for (int i = 0; i < 3; i++) end.uIStars[i] = Label("EndStar" + (i + 1), victory, "*").gameObject;
        Btn("NextButton", victory, gm, "MenuButtonNext");
        Btn("VictoryRetryButton", victory, gm, "MenuButtonRetry");
        Btn("VictoryExitButton", victory, gm, "MenuButtonExit");

        wm.CountDownTimer = Effect(UI("CountDown"), 3f);
        wm.CountDownTimer.AddComponent<Text>().text = "3.. 2.. 1..";
        // Every wave walks from the spawn at x -40, through the waypoint near the origin, to the
        // exit point at x 40.
        var spawn = Obj("Spawn", null, -40, 0, 0);
        var middle = Obj("Waypoint", null, 0, 0, -2);
        var exitPoint = Obj("ExitPoint", null, 40, 0, 0);
        var prisoner = PrisonerPrefab();
        wm.m_Waves = new WaveManager.Wave[3];
        // Wave i has 3 + i copies of the same prisoner prefab: 3, 4 and 5 prisoners. Their score
        // amounts are 100, 200 and 300.
        for (int i = 0; i < 3; i++)
        {
            wm.m_Waves[i] = new WaveManager.Wave
            {
                name = "Wave " + (i + 1),
                DaWey = new[] { spawn.transform, middle.transform, exitPoint.transform },
                prisoner = new GameObject[3 + i],
                rate = 1f,
                delay = 10f,
                WaveScoreAmount = 100 * (i + 1),
            };
            for (int p = 0; p < 3 + i; p++) wm.m_Waves[i].prisoner[p] = prisoner;
        }

        // The cash machine comes before the spots: its right click calls a unit back before a spot
        // drops the selection.
        var cash = Obj("CashMachine", null, 0, 0, -15);
        var machine = cash.AddComponent<CashMachine>();
        cash.AddComponent<BoxCollider>().size = new Vector3(3, 2, 3);
        Sounds(cash, true, new AudioClip("CashFull", 1f));
        var model = Obj("CashMachineModel", cash);
        var stand = Obj("CashStand", cash);
        machine.ActiveParticle = Label("CashParticle", cash, "working").gameObject;
        machine.halo = Label("CashHalo", cash, "halo").gameObject;
        machine.CashFill = cashFill;
        machine.MaxMoney = 100;
        machine.MoneyPerXSecond = 10;
        machine.XSecondForMoney = 5f;
        machine.SecondToGrab = 1;
        // The machine and its work station point at each other: the station's CashMachine is the
        // machine, and machine.WorkPoste is the station.
        var post = Obj("CashWorkStation", null, 0, 0, -20);
        post.AddComponent<CashWorkStation>().CashMachine = machine;
        post.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
        machine.WorkPoste = post.transform;

        // One default visual prefab is shared by all four spots.
        var visual = Engine.Prefab(Obj("VisuelDefault"));
        var colors = new Material[6];
        // i / 5f runs 0, 0.2, … 1, so colors[0] is pure white, colors[5] is pure yellow, and the
        // rest lie evenly between.
        for (int i = 0; i < 6; i++) colors[i] = new Material { color = Color.Lerp(Color.white, Color.yellow, i / 5f) };
        var spots = new TourSpotManager[4];
        // The four spots sit at z 5 and x = -24 + 16i: -24, -8, 8 and 24.
        for (int i = 0; i < 4; i++) spots[i] = Spot("Spot" + (i + 1), -24 + 16 * i, visual, colors);

        um.units = new[] { Unit("Unit1", -5), Unit("Unit2", 5) };

        // The Exit sits on the same point as the waves' last waypoint. Its timer is 100 seconds in
        // Level6 and 300 everywhere else.
        var exit = Obj("Exit", null, 40, 0, 0);
        var timer = exit.AddComponent<TimerManager>();
        timer.Timer = scene == "Level6" ? 100f : 300f;
        exit.AddComponent<BoxCollider>().size = new Vector3(3, 3, 3);
        Sounds(exit, true, new AudioClip("Escape", 1f));
        var loss = UI("TimeLoss");
        Label("TimeLossText", loss, "");
        timer.TimeLoss = Effect(loss, 2f);

        // Only Level2 gets the flipping door, and only Tuto1 gets the tutorial, which rewires
        // objects built above.
        if (scene == "Level2")
        {
            var door = Obj("FlippingDoor", null, 0, 0, -3).AddComponent<FlippingDoor>();
            door.Tourniquet = Obj("Tourniquet", door.gameObject);
        }
        if (scene == "Tuto1") Tutorial(gc, hud, spots, um.units, machine, model, stand, post);
    }

    static TurretManager.Turret[] TurretTable()
    {
        // Price, damage, speed, range, damage radius, slow, targets, damage reduction, per tier.
        float[][,] stats =
        {
            new float[,] { { 100, 10, 0.5f, 8, 0, 0, 1, 0 }, { 150, 15, 0.5f, 9, 0, 0, 1, 0 }, { 200, 20, 0.4f, 10, 0, 0, 2, 0 } },
            new float[,] { { 150, 30, 2, 10, 5, 0, 1, 0 }, { 200, 40, 1.8f, 11, 5.5f, 0, 1, 0 }, { 250, 50, 1.5f, 12, 6, 0, 1, 0 } },
            new float[,] { { 120, 5, 5, 8, 8, 0, 0, 0 }, { 170, 8, 5, 9, 9, 0, 0, 0 }, { 220, 12, 6, 10, 10, 0, 0, 0 } },
            new float[,] { { 130, 20, 1, 8, 0, 0, 3, 50 }, { 181, 25, 0.9f, 9, 0, 0, 3, 50 }, { 230, 30, 0.8f, 10, 0, 0, 4, 60 } },
            new float[,] { { 110, 5, 1, 7, 7, 5, 0, 0 }, { 160, 8, 1, 8, 8, 4, 0, 0 }, { 210, 10, 1, 9, 9, 3, 0, 0 } },
        };
        // Row i of stats belongs to Turrets[i] and row t inside it to tier t + 1. For example,
        // VoltAge tier 2 gives Price 181, Damage 25, Speed 0.9, Radius 9, NumberOfTarget 3 and
        // DamageReduction 50.
        var table = new TurretManager.Turret[5];
        for (int i = 0; i < 5; i++)
        {
            // All three tiers of a turret share one prefab.
            var prefab = TurretPrefab(Turrets[i]);
            var tiers = new TurretManager.Turret.Tier1[3];
            for (int t = 0; t < 3; t++)
            {
                var s = stats[i];
                tiers[t] = new TurretManager.Turret.Tier1
                {
                    Description = Turrets[i] + ", tier " + (t + 1),
                    Prefab = prefab,
                    Price = (int)s[t, 0], Damage = (int)s[t, 1], Speed = s[t, 2], Radius = s[t, 3], DamageRadius = s[t, 4],
                    Slow = (int)s[t, 5], NumberOfTarget = (int)s[t, 6], DamageReduction = (int)s[t, 7],
                };
            }
            table[i] = new TurretManager.Turret { Name = Turrets[i], image = new Sprite(), m_Tier1 = tiers[0], m_Tier2 = tiers[1], m_Tier3 = tiers[2] };
        }
        return table;
    }

    /// <summary>A turret prefab: tagged with its name, on layer 2 (Ignore Raycast) so the mouse
    /// passes through its range.</summary>
    static GameObject TurretPrefab(string name)
    {
        var root = Obj(name);
        root.tag = name;
        // Every turret gets a one-shot AudioSource with its own shot clip.
        Sounds(root, true, new AudioClip(name + "Shot", 0.2f));
        switch (name)
        {
            case "MichelineGun":
                var gun = root.AddComponent<MichelineGun>();
                root.AddComponent<SphereCollider>();
                gun.Cylinder = Obj("Cylinder", root);
                // The two bullet spawns sit at x -0.5 and 0.5, one unit up.
                gun.BulletSpawn = new[] { Obj("BulletSpawn1", root, -0.5f, 1, 0).transform, Obj("BulletSpawn2", root, 0.5f, 1, 0).transform };
                var bullet = Obj("MichelineBullet");
                bullet.AddComponent<MichelineBullet>().speed = 40f;
                gun.BulletPrefab = Engine.Prefab(bullet);
                break;
            case "BombaSkrat":
                var bomba = root.AddComponent<BombaSkrat>();
                root.AddComponent<SphereCollider>();
                bomba.Rotator = Obj("Rotator", root);
                // The BombaSkrat's spawn point is a child of its Rotator.
                bomba.bulletSpawn = Obj("BulletSpawn", bomba.Rotator, 0, 1, 0).transform;
                var shell = Obj("Shell");
                shell.layer = 2;
                // A shell is a layer-2 prefab with a 1-second explosion effect.
                shell.AddComponent<MassiveDmg>().Explosion = Effect(Obj("Explosion"), 1f);
                shell.AddComponent<SphereCollider>();
                bomba.bullet = Engine.Prefab(shell);
                break;
            case "Sonyc":
                var pulse = Obj("Pulse");
                pulse.layer = 2;
                // The pulse starts with zero width. Only the pulse has a collider; the Sonyc root
                // gets none.
                pulse.transform.localScale = new Vector3(0, 0.1f, 0);
                pulse.AddComponent<PulseAtk>();
                pulse.AddComponent<SphereCollider>().radius = 1f;
                Sounds(pulse, true, new AudioClip("Pulse", 0.3f));
                root.AddComponent<Sonyc>().pulse = Engine.Prefab(pulse);
                break;
            case "VoltAge":
                var volt = root.AddComponent<VoltAge>();
                root.AddComponent<SphereCollider>();
                volt.bulletSpawn = Obj("BulletSpawn", root, 0, 1, 0).transform;
                volt.effect = Obj("Effect", root);
                var shot = Obj("VoltShot");
                shot.layer = 2;
                var vs = shot.AddComponent<VoltShot>();
                // The shot's VoltShotPrefab field is set to the shot object itself, and its
                // targets list starts empty.
                vs.VoltShotPrefab = shot;
                vs.targets = new List<GameObject>();
                shot.AddComponent<SphereCollider>().radius = 5f;
                volt.VoltShotPrefab = Engine.Prefab(shot);
                break;
            default:
                var slugger = root.AddComponent<Slugger>();
                // The Slugger gets a 16 by 4 by 16 box collider instead of a sphere.
                root.AddComponent<BoxCollider>().size = new Vector3(16, 4, 16);
                Obj("SlugBody", root).AddComponent<Animation>();
                var slug = Obj("Slug");
                slug.layer = 2;
                slug.AddComponent<SlugAtk>();
                slug.AddComponent<SphereCollider>().radius = 1f;
                slugger.slug = Engine.Prefab(slug);
                break;
        }
        // The layer is set after the switch, so every kind of turret root gets it.
        root.layer = 2;
        return Engine.Prefab(root);
    }

    static GameObject PrisonerPrefab()
    {
        var p = Obj("Prisoner");
        p.tag = "Prisoner";
        var pm = p.AddComponent<PrisonerManager>();
        // Prisoners move at 4 and units at 8.
        p.AddComponent<NavMeshAgent>().speed = 4f;
        p.AddComponent<AICharacterControl>();
        p.AddComponent<Animator>();
        // Hurt and death clips are played at random, once each time.
        Sounds(p, true, new AudioClip("Hurt", 0.3f), new AudioClip("Death", 0.5f)).playRandom = true;
        var box = p.AddComponent<BoxCollider>();
        box.size = new Vector3(1, 3, 1);
        box.center = new Vector3(0, 1, 0);
        // Each prisoner has 50 HP and is worth 20 money and 50 score when killed; an escape costs
        // 10 time.
        pm.HP = 50;
        pm.moneyOnKill = 20;
        pm.ScoreOnKill = 50;
        pm.TimeLostOnEscape = 10;
        pm.HpCanvas = (RectTransform)UI("HpCanvas", p).transform;
        pm.HpFill = Picture("HpFill", pm.HpCanvas.gameObject);
        pm.HpText = Label("HpText", pm.HpCanvas.gameObject, "");
        // The health colours are green, yellow and red.
        pm.fullHP = new Color(0, 1, 0);
        pm.midHP = new Color(1, 1, 0);
        pm.lowHP = new Color(1, 0, 0);
        // The blood burst lasts 1 second and the blood sprite 5 seconds.
        pm.bloodEffect = Effect(Obj("BloodEffect"), 1f);
        pm.bloodSprite = Effect(Obj("BloodSprite"), 5f);
        return Engine.Prefab(p);
    }

    /// <summary>A tower spot: Selector is child 0 and WorkStation child 1; Awake adds the default
    /// visual as child 2.</summary>
    static TourSpotManager Spot(string name, float x, GameObject visual, Material[] colors)
    {
        var g = Obj(name, null, x, 0, 5);
        g.tag = "TourSpot";
        var spot = g.AddComponent<TourSpotManager>();
        g.AddComponent<MeshRenderer>();
        g.AddComponent<BoxCollider>().size = new Vector3(6, 1, 6);
        g.AddComponent<SphereCollider>().radius = 1.5f;
        // The four spot sounds are Build, Sell, Upgrade and Click, in that order.
        Sounds(g, true, new AudioClip("Build", 0.5f), new AudioClip("Sell", 0.5f), new AudioClip("Upgrade", 0.5f), new AudioClip("Click", 0.1f));
        // Selector is made before WorkStation so that they become children 0 and 1.
        var selector = UI("Selector", g);
        spot.Selector = (RectTransform)selector.transform;
        spot.DefaultSelector = Obj("DefaultSelector", selector);
        // Button i passes i to ButtonClickTurret in Turrets order. Child 0 is the MichelineGun
        // button, tinted red, and child 1 is the BombaSkrat button; the tutorial relies on both.
        for (int i = 0; i < 5; i++) Btn(Turrets[i] + "Button", spot.DefaultSelector, spot, "ButtonClickTurret", i);
        spot.DefaultSelector.transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 0, 0, 255);
        spot.ActiveSelector = Obj("ActiveSelector", selector);
        // ActiveSelector's child 0 is Sell and child 1 is Upgrade; the tutorial takes child 1 as
        // the upgrade button.
        Btn("SellButton", spot.ActiveSelector, spot, "ButtonClickDestroyTurret");
        Btn("UpgradeButton", spot.ActiveSelector, spot, "ButtonClickUpgrade").GetComponent<Image>().color = new Color32(3, 138, 253, 255);
        spot.CentreButton = Btn("CentreButton", selector, spot, "ButtonClickDeploy");
        // The centre button's onClick runs ButtonClickDeploy, then ButtonClickConfirm.
        On(spot.CentreButton.onClick, spot, "ButtonClickConfirm");
        Label("CentreLabel", spot.CentreButton.gameObject, "");
        Label("CentrePrice", spot.CentreButton.gameObject, "");
        spot.halo = Label("Halo", selector, "halo").gameObject;
        // The work station sits 4 units in front of its spot, and spot and station point at each
        // other.
        var work = Obj("WorkStation", g, 0, 0, 4);
        work.AddComponent<WorkStation>().TourSpot = spot;
        work.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
        spot.WorkPoste = work.transform;
        spot.activeParticle = Label("ActiveParticle", work, "manned").gameObject;
        Obj("ParticleSprite", spot.activeParticle).AddComponent<SpriteRenderer>();
        spot.TowerStateColors = colors;
        spot.defaultVisuel = visual;
        return spot;
    }

    /// <summary>A unit: child 0 carries the Unit script, child 1 is the target it walks to.</summary>
    static GameObject Unit(string name, float x)
    {
        var root = Obj(name, null, x, 0, -10);
        // The body is made before the target, so the body is child 0 and the target child 1.
        var body = Obj("UnitBody", root);
        body.tag = "Unit";
        var unit = body.AddComponent<Unit>();
        body.AddComponent<NavMeshAgent>().speed = 8f;
        body.AddComponent<AICharacterControl>();
        var box = body.AddComponent<BoxCollider>();
        box.size = new Vector3(1, 3, 1);
        box.center = new Vector3(0, 1, 0);
        unit.Target = Obj("UnitTarget", root);
        unit.canMove = true;
        unit.selectEffect = Label("SelectEffect", body, "selected").gameObject;
        unit.halo = Label("UnitHalo", body, "halo").gameObject;
        unit.UnitCanvas = (RectTransform)UI("UnitCanvas", body).transform;
        unit.txtName = Label("UnitName", unit.UnitCanvas.gameObject, "");
        unit.txtNumber = Label("UnitNumber", unit.UnitCanvas.gameObject, "");
        // Every unit gets the same four names.
        unit.UnitNames = new[] { "Bruno", "Karim", "Sasha", "Mona" };
        return root;
    }

    // ---- Tuto1 ----

    static void Tutorial(GameObject gc, GameObject hud, TourSpotManager[] spots, GameObject[] units,
        CashMachine machine, GameObject model, GameObject stand, GameObject post)
    {
        // Both dialogues share these three prompt labels, in order: movement, mouse, then
        // BombaSkrat.
        var prompts = new[] { Label("MovePrompt", hud, "Press 1 to select your guard"), Label("MousePrompt", hud, "Click to act"), Label("BombaSkratPrompt", hud, "The BombaSkrat throws bombs") };
        // The spawn dialogue comes before TutorielManager, so its Start runs before the tutorial
        // hides it.
        Dialogue("OpeningDialogue", hud, true, prompts, "Welcome, guard.", "Prisoners want out.", "Use the keys and the mouse.", "Build turrets to stop them.");
        // The spawn dialogue is not active at start; its box goes to the tutorial as
        // dialogueBoxSpawn.
        var spawn = Dialogue("SpawnDialogue", hud, false, prompts, "More prisoners are coming.", "More tower spots are open now.", "A second guard joins you.", "You can build a BombaSkrat now.", "Good luck!");

        var tuto = Obj("TutorielManager").AddComponent<TutorielManager>();
        var boxes = new GameObject[4];
        var texts = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            // Index 3 is named 5, so the boxes are TutoBox1, 2, 3 and 5, each with a matching
            // TutoText.
            boxes[i] = Obj("TutoBox" + (i == 3 ? 5 : i + 1), hud);
            texts[i] = Label("TutoText" + (i == 3 ? 5 : i + 1), boxes[i], "");
        }
        tuto.tutoBox1 = boxes[0]; tuto.tutoBox2 = boxes[1]; tuto.tutoBox3 = boxes[2]; tuto.tutoBox5 = boxes[3];
        tuto.tutoText1 = texts[0]; tuto.tutoText2 = texts[1]; tuto.tutoText3 = texts[2]; tuto.tutoBox5Text = texts[3];
        string[] steps =
        {
            "Hold the left button over the empty tower spot.", "Choose the MichelineGun.", "Click the centre button to build it.",
            "Press 1 and click the work station beside the turret.", "Fallen prisoners fill the cash machine: press 1 and click it.",
            "Your guard empties the machine into your funds.", "Open the turret's selector again.", "Click the upgrade button.",
            "Click the centre button to confirm.", "Send a guard back to the turret.", "Right click to let your guard go.",
        };
        // The eleven steps go into fields step1Text to step11Text by reflection, in order.
        for (int i = 0; i < steps.Length; i++) typeof(TutorielManager).GetField("step" + (i + 1) + "Text").SetValue(tuto, steps[i]);

        var first = spots[0];
        tuto.turretTuto = first.gameObject;
        // These lookups by name find HUD objects built earlier in Level.
        tuto.buttonSkip = GameObject.Find("WaveButton");
        tuto.michelinButton = first.DefaultSelector.transform.GetChild(0).gameObject;
        tuto.middleButton = first.CentreButton.gameObject;
        tuto.upgradeButton = first.ActiveSelector.transform.GetChild(1).gameObject;
        // The BombaSkrat button starts non-interactable with its image hidden, and is handed to
        // the tutorial to switch on.
        var bomba = first.DefaultSelector.transform.GetChild(1).GetComponent<Button>();
        bomba.interactable = false;
        bomba.GetComponent<Image>().enabled = false;
        tuto.turretToActive1 = bomba;
        tuto.imageToActive1 = Label("BombaSkratIcon", hud, "BombaSkrat unlocked").gameObject;
        tuto.imageToActive1.SetActive(false);
        tuto.stationtoActive = new[] { spots[1].transform, spots[2].transform, spots[3].transform };
        // Spots 2 to 4 start with their Selector and WorkStation children inactive; the tutorial
        // gets their transforms as stationtoActive.
        for (int i = 1; i < 4; i++)
        {
            spots[i].transform.FindChild("Selector").gameObject.SetActive(false);
            spots[i].transform.FindChild("WorkStation").gameObject.SetActive(false);
        }
        tuto.gameManager = gc;
        // cashMachine is the model child; the object carrying the CashMachine script is passed
        // separately as cashMachineScript.
        tuto.cashMachine = model;
        tuto.cashMachineWorkStation = post;
        tuto.cashMachineScript = machine.gameObject;
        tuto.cashFill = machine.CashFill.gameObject;
        tuto.background = GameObject.Find("CashBackground");
        tuto.backgroundFill = GameObject.Find("CashBackgroundFill");
        tuto.cashMachineText = GameObject.Find("CashMachineText");
        tuto.cashMachineName = GameObject.Find("CashMachineName");
        tuto.stand = stand;
        tuto.firstUnit = units[0];
        // firstUnit is the root of Unit1 and unit is its body, child 0. Both unit roots start
        // inactive.
        tuto.unit = units[0].transform.GetChild(0).gameObject;
        tuto.unitToActive = units[1];
        units[0].SetActive(false);
        units[1].SetActive(false);
        tuto.dialogueBoxSpawn = spawn;
        tuto.imageToFiltre = Picture("Filter", hud).gameObject;
    }

    static GameObject Dialogue(string name, GameObject hud, bool opening, Text[] prompts, params string[] lines)
    {
        var box = Obj(name, hud);
        var dm = box.AddComponent<DialogueManager>();
        // The dialogue's own object is its box.
        dm.dBox = box;
        dm.dText = Label("DialogueText", box, "");
        dm.textPress = Label("PressSpace", box, "Press Space");
        // Only the opening dialogue is told to show itself at start.
        dm.diagBoxtoActiveStart = opening;
        dm.dialogLines = lines;
        dm.aWSD = prompts[0].gameObject;
        dm.mouse = prompts[1].gameObject;
        dm.bombatSkrat = prompts[2].gameObject;
        return box;
    }

    // ---- helpers ----

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        return Place(new GameObject(name), parent, x, y, z);
    }

    static GameObject UI(string name, GameObject parent = null)
    {
        return Place(new GameObject(name, typeof(RectTransform)), parent, 0, 0, 0);
    }

    /// <summary>
    /// The parent is set before the position, so x, y and z are relative to the parent; with no
    /// parent they are the root's own position.
    /// </summary>
    static GameObject Place(GameObject g, GameObject parent, float x, float y, float z)
    {
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        var t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Picture(string name, GameObject parent)
    {
        return UI(name, parent).AddComponent<Image>();
    }

    /// <summary>
    /// Each button also gets an Image, and its onClick gets one call; a null argument means no
    /// argument is passed.
    /// </summary>
    static Button Btn(string name, GameObject parent, Object target, string method, object argument = null)
    {
        var g = UI(name, parent);
        g.AddComponent<Image>();
        var b = g.AddComponent<Button>();
        On(b.onClick, target, method, argument);
        return b;
    }

    static void On(List<PersistentCall> calls, Object target, string method, object argument = null)
    {
        // Calls are appended, so several On calls on one list build it up in the order they are
        // made.
        calls.Add(new PersistentCall { target = target, methodName = method, argument = argument });
    }

    static AddSound Sounds(GameObject g, bool once, params AudioClip[] clips)
    {
        // AddSound is always added after an AudioSource on the same object.
        g.AddComponent<AudioSource>();
        var s = g.AddComponent<AddSound>();
        s.soundList = clips;
        s.playOnce = once;
        return s;
    }

    /// <summary>A prefab that removes itself after some seconds.</summary>
    static GameObject Effect(GameObject g, float seconds)
    {
        // The timer is set before the object is made a prefab.
        g.AddComponent<DestroyAfterTimer>().timer = seconds;
        return Engine.Prefab(g);
    }
}
