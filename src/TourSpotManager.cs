/*
 * A build spot where the player places a turret, upgrades it through three tiers, or sells it for
 * a refund. Holding the left mouse button over the spot opens a selector, one version for an empty
 * spot and another for an occupied one, plus a centre button. UI buttons call ButtonClickTurret,
 * ButtonClickUpgrade or ButtonClickDestroyTurret to choose an action and fill the info panel, then
 * ButtonClickDeploy or ButtonClickConfirm carries it out against TurretManager.money. The spot's
 * current model is taken to be child index 2 and is swapped on each build, upgrade and sale. In
 * the "Tuto1" scene, some of these actions move the tutorial to its next step.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class TourSpotManager : MonoBehaviour
{
    //Variables
    public GameObject defaultVisuel;
    #region Selector
    [Header("Selector")]
    public RectTransform Selector;
    public GameObject DefaultSelector;
    public GameObject ActiveSelector;
    public GameObject activeParticle;
    /// <summary>
    /// Indices 0 to 4 follow five specific turret names in Update, and index 5 is used at start and
    /// for an active spot with no turret, so the array needs at least six entries.
    /// </summary>
    public Material[] TowerStateColors;
    public Button CentreButton;
    #endregion
    private TurretManager tM;
    private UnitManager uM;
    private string currentScene;
    /// <summary>
    /// Height above the spot at which every model, placeholder or turret, is spawned.
    /// </summary>
    private float SpawnOffsetY = 2f;

    [Header("WorkStation")]
    public Transform WorkPoste;

    [Header("Variables")]
    [ReadOnly]
    public bool isActive;
    [ReadOnly]
    public bool unitOnHisWay;
    [HideInInspector]
    public bool hasTurret;

    [Header("Debug")]
    public Tier TierLevel;
    private GameObject InfoUpgrade;
    private Image TrapInfoImage;
    private Text TrapInfoName;
    private Text TrapInfoDescription;
    private Text TrapInfoPrice;
    private Text TrapInfoRange;
    private Text TrapInfoDamage;
    private Text TrapInfoSpeed;
    private Text TrapInfoDPS;
    private bool hasHalo;

    [ReadOnly]
    public TurretManager.Turret ThisTurret;

    public GameObject halo;
    /// <summary>
    /// Gates ButtonClickDeploy. ButtonClickTurret sets it; SelectorCleanUp and a successful upgrade
    /// or sale clear it.
    /// </summary>
    private bool turretSelected;
    /// <summary>
    /// These two flags tell ButtonClickConfirm whether to upgrade or sell; each button that sets
    /// one clears the other.
    /// </summary>
    private bool wantToUpgrade;
    private bool wantToDestroy;


    public enum Tier
    {
        FirstTier,
        SecondTier,
        ThirdTier
    }

    private void Awake()
    {
        // GameObject.Find returns only active objects, so these panel parts must be active when
        // Awake runs; Start hides InfoUpgrade afterwards.
        InfoUpgrade = GameObject.Find("InfoUpgrade");
        TrapInfoImage = GameObject.Find("TrapInfoImage").GetComponent<Image>();
        TrapInfoName = GameObject.Find("TrapInfoName").GetComponent<Text>();
        TrapInfoDescription = GameObject.Find("TrapInfoDescription").GetComponent<Text>();
        TrapInfoPrice = GameObject.Find("TrapInfoPrice").GetComponent<Text>();
        TrapInfoRange = GameObject.Find("TrapInfoRange").GetComponent<Text>();
        TrapInfoDamage = GameObject.Find("TrapInfoDamage").GetComponent<Text>();
        TrapInfoSpeed = GameObject.Find("TrapInfoSpeed").GetComponent<Text>();
        TrapInfoDPS = GameObject.Find("TrapInfoDPS").GetComponent<Text>();


        DefaultSelector.SetActive(false);
        ActiveSelector.SetActive(false);
        // The spot's own mesh is hidden, and the placeholder spawned below is shown in its place.
        GetComponent<MeshRenderer>().enabled = false;
        tM = GameObject.Find("GameController").GetComponent<TurretManager>();
        uM = GameObject.Find("GameController").GetComponent<UnitManager>();

        // The placeholder is parented to the spot and becomes the child that later build, upgrade
        // and sell code removes by index 2.
        var go=Instantiate(defaultVisuel, new Vector3(transform.position.x, transform.position.y + SpawnOffsetY, transform.position.z), transform.rotation);
        go.transform.parent = transform;
    }

    void Start()
    {
        InfoUpgrade.SetActive(false);
        CentreButton.gameObject.SetActive(false);
        currentScene = SceneManager.GetActiveScene().name;
        CentreButton.interactable = false;
        activeParticle.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = TowerStateColors[5].color;
    }

    void Update()
    {
        // Keeps the selector at 75 degrees of tilt with a yaw chosen from the sign of the
        // rotation's y component.
        if (transform.rotation.y > 0)
        {
            Selector.rotation = Quaternion.Euler(75, Mathf.RoundToInt(-transform.eulerAngles.y + 1), 0);
        }
        if (transform.rotation.y < 0)
        {
            Selector.rotation = Quaternion.Euler(75, Mathf.RoundToInt(-transform.eulerAngles.y - 1), 0);
        }
        if (uM.selectedUnit == null)
        {
            unitOnHisWay = false;
        }
        // A right click drops the selected unit, but only while global mouse input is enabled.
        if(TutorielManager.GENERAL_ENABLE_MOUSE_INPUT && Input.GetMouseButtonDown(1) && uM.selectedUnit != null)
        {
            uM.selectedUnit = null;
        }

        // While the centre button is not interactable, both of its labels are blanked, so no old
        // action or price stays on show.
        if (CentreButton.interactable == false)
        {
            CentreButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = string.Empty;
            CentreButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = string.Empty;
        }
        //particlesColors
        if (isActive)
        {
            activeParticle.SetActive(true);
            if(ThisTurret != null)
            {
                if (ThisTurret.Name == "MichelineGun")
                {
                    activeParticle.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = TowerStateColors[0].color;
                }
                if (ThisTurret.Name == "BombaSkrat")
                {
                    activeParticle.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = TowerStateColors[1].color;
                }
                if (ThisTurret.Name == "Sonyc")
                {
                    activeParticle.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = TowerStateColors[2].color;
                }
                if (ThisTurret.Name == "VoltAge")
                {
                    activeParticle.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = TowerStateColors[3].color;
                }
                if (ThisTurret.Name == "Slugger")
                {
                    activeParticle.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = TowerStateColors[4].color;
                }
            }
            else
            {
                activeParticle.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = TowerStateColors[5].color;
            }
        }
        if (!isActive)
        {
            activeParticle.SetActive(false);
        }

        halo.SetActive(hasHalo);
    }

    /// <summary>
    /// Called by Unity on every frame the cursor is over the collider. While the left button is
    /// held, it opens the empty-spot or occupied-spot selector depending on hasTurret.
    /// </summary>
    void OnMouseOver()
    {
        if (!TutorielManager.GENERAL_ENABLE_MOUSE_INPUT)return;

        hasHalo = true;
        if (Input.GetMouseButton(0))
        {
            if (!hasTurret)
            {
                DefaultSelector.SetActive(true);
                CentreButton.gameObject.SetActive(true);
                ActiveSelector.SetActive(false);
                if (currentScene == "Tuto1")
                {
                    TutorielManager refTuto = TutorielManager.Instance;
                    if (refTuto != null)
                    {
                        if(refTuto.EtapeCurent == 1)
                        {
                            refTuto.EtapeCurent = 2;
                        }
                    }
                }

            }
            if (hasTurret)
            {
                DefaultSelector.SetActive(false);
                CentreButton.gameObject.SetActive(true);
                ActiveSelector.SetActive(true);
                if(currentScene == "Tuto1")
                {
                    TutorielManager refTuto = TutorielManager.Instance;
                    if (refTuto != null)
                    {
                        if (refTuto.EtapeCurent == 8)
                        {
                            refTuto.EtapeCurent = 9;
                        }
                    }
                }
            }

        }

        // Re-enables the collider that SelectorCleanUp turns off.
        GetComponent<BoxCollider>().enabled = true;


    }
    /// <summary>
    /// Leaving the spot closes all selector UI. An unbuilt spot also forgets the turret it was
    /// previewing.
    /// </summary>
    private void OnMouseExit()
    {
        hasHalo = false;
        SelectorCleanUp();
        if (!hasTurret)
        {
            ThisTurret = null;
        }

    }

    /// <summary>
    /// Hides the selector, info panel and centre button, disables the button and collider, and
    /// drops any pending build choice.
    /// </summary>
    void SelectorCleanUp()
    {
        DefaultSelector.SetActive(false);
        ActiveSelector.SetActive(false);
        InfoUpgrade.SetActive(false);
        CentreButton.gameObject.SetActive(false);
        CentreButton.interactable = false;
        GetComponent<BoxCollider>().enabled = false;
        turretSelected = false;
    }

    /// <summary>
    /// Resets the spot after a sale. It shows ActiveSelector child 1 again, which the third-tier
    /// upgrade hid. If a unit is selected, it moves that unit's child 1 to the position of its
    /// child 0 and then deselects the unit.
    /// </summary>
    void CleanUpTower()
    {
        hasTurret = false;
        ThisTurret = null;
        TierLevel = Tier.FirstTier;
        ActiveSelector.transform.GetChild(1).gameObject.SetActive(true);
        if (uM.selectedUnit != null)
        {
            uM.selectedUnit.transform.GetChild(1).transform.position = uM.selectedUnit.transform.GetChild(0).transform.position;
            uM.selectedUnit = null;
        }
    }

    /// <summary>
    /// Turret is an index into tM.m_Turret. The panel is filled only at FirstTier, which every
    /// empty spot has because CleanUpTower resets the tier on sale.
    /// </summary>
    public void ButtonClickTurret(int Turret)
    {
        var sound = GetComponent<AddSound>();
        sound.PlaySound(3);

        CentreButton.interactable = true;
        ThisTurret = tM.m_Turret[Turret];
        CentreButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Build";
        turretSelected = true;
        InfoUpgrade.SetActive(true);
        TrapInfoImage.sprite = ThisTurret.image;
        TrapInfoName.text = ThisTurret.Name;
        if(currentScene == "Tuto1")
        {
            TutorielManager refTuto = TutorielManager.Instance;
            if (refTuto != null)
            {
                if (refTuto.EtapeCurent == 2)
                {
                    refTuto.EtapeCurent = 3;
                }
            }
        }

        if (TierLevel == Tier.FirstTier)
        {
            CentreButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = ThisTurret.m_Tier1.Price.ToString() + "$";
            TrapInfoDescription.text = ThisTurret.m_Tier1.Description;
            TrapInfoPrice.text = "Price: " + ThisTurret.m_Tier1.Price.ToString() + "$";
            TrapInfoRange.text = "Range: " + ThisTurret.m_Tier1.Radius.ToString() + "m";
            TrapInfoDamage.text = "Dmg: " + ThisTurret.m_Tier1.Damage.ToString();
            TrapInfoSpeed.text = "Speed: " + ThisTurret.m_Tier1.Speed.ToString() + "s";
            // DPS is Damage divided by Speed, e.g. Damage 20 and Speed 2 show "DPS: 10".
            float TrapinfoDPS = ThisTurret.m_Tier1.Damage / ThisTurret.m_Tier1.Speed;
            TrapInfoDPS.text = "DPS: " + TrapinfoDPS.ToString();


        }
    }

    /// <summary>
    /// Previews the next tier: Tier2 data at FirstTier, Tier3 data at SecondTier. At ThirdTier only
    /// the name, image and "Upgrade" label change.
    /// </summary>
    public void ButtonClickUpgrade()
    {
        wantToUpgrade = true;
        wantToDestroy = false;

        CentreButton.interactable = true;
        CentreButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Upgrade";

        InfoUpgrade.SetActive(true);
        TrapInfoImage.sprite = ThisTurret.image;
        TrapInfoName.text = ThisTurret.Name;

        var sound = GetComponent<AddSound>();
        sound.PlaySound(3);

        if(currentScene == "Tuto1")
        {
            TutorielManager refTuto = TutorielManager.Instance;
            if (refTuto != null)
            {
                if(refTuto.EtapeCurent == 9)
                {
                    refTuto.EtapeCurent = 10;
                }
            }
        }


        if (TierLevel == Tier.FirstTier)
        {
            CentreButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = ThisTurret.m_Tier2.Price.ToString() + "$";
            TrapInfoDescription.text = ThisTurret.m_Tier2.Description;
            TrapInfoPrice.text = "Price: " + ThisTurret.m_Tier2.Price.ToString() + "$";
            TrapInfoRange.text = "Range: " + ThisTurret.m_Tier2.Radius.ToString() + "m";
            TrapInfoDamage.text = "Dmg: " + ThisTurret.m_Tier2.Damage.ToString();
            TrapInfoSpeed.text = "Speed: " + ThisTurret.m_Tier2.Speed.ToString() + "s";
            float TrapinfoDPS = ThisTurret.m_Tier2.Damage / ThisTurret.m_Tier2.Speed;
            TrapInfoDPS.text = "DPS: " + TrapinfoDPS.ToString();

        }

        if (TierLevel == Tier.SecondTier)
        {
            CentreButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = ThisTurret.m_Tier3.Price.ToString() + "$";
            TrapInfoDescription.text = ThisTurret.m_Tier3.Description;
            TrapInfoPrice.text = "Price: " + ThisTurret.m_Tier3.Price.ToString() + "$";
            TrapInfoRange.text = "Range: " + ThisTurret.m_Tier3.Radius.ToString() + "m";
            TrapInfoDamage.text = "Dmg: " + ThisTurret.m_Tier3.Damage.ToString();
            TrapInfoSpeed.text = "Speed: " + ThisTurret.m_Tier3.Speed.ToString() + "s";
            float TrapinfoDPS = ThisTurret.m_Tier3.Damage / ThisTurret.m_Tier3.Speed;
            TrapInfoDPS.text = "DPS: " + TrapinfoDPS.ToString();
        }

    }

    /// <summary>
    /// Builds the previewed turret at tier 1 if one was chosen and tM.money covers the price.
    /// Otherwise the label reads "Bankrupt" and nothing is spent; the sound plays either way.
    /// </summary>
    public void ButtonClickDeploy()
    {
        if (turretSelected)
        {
            var sound = GetComponent<AddSound>();
            sound.PlaySound(0);
            if (TierLevel == Tier.FirstTier && tM.money >= ThisTurret.m_Tier1.Price)
            {
                SelectorCleanUp();
                // Removes the current model at child index 2 and parents the turret prefab to the
                // spot in its place.
                Destroy(transform.GetChild(2).gameObject);
                GameObject go = Instantiate(ThisTurret.m_Tier1.Prefab, new Vector3(transform.position.x, transform.position.y + SpawnOffsetY, transform.position.z), transform.rotation);
                go.transform.parent = transform;
                if(currentScene == "Tuto1")
                {
                    TutorielManager refTuto = TutorielManager.Instance;
                    if (refTuto != null)
                    {
                        if (refTuto.EtapeCurent == 3)
                        {
                            refTuto.EtapeCurent = 4;
                        }
                    }
                }
                tM.money -= ThisTurret.m_Tier1.Price;
                tM.SpendTxt.text = "- " + ThisTurret.m_Tier1.Price.ToString() + "$";
                tM.SpendTxt.gameObject.GetComponent<Animation>().Play();
                hasTurret = true;
                // Building clears the unit selection.
                uM.selectedUnit = null;
            }
            else
            {
                CentreButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Bankrupt";
            }
        }
    }

    /// <summary>
    /// Carries out whichever action was armed last: an upgrade, or a sale.
    /// </summary>
    public void ButtonClickConfirm()
    {
        if (wantToUpgrade)
        {
            wantToUpgrade = false;
            // Upgrades one tier at a time if affordable. A failed check, including already being
            // at ThirdTier, leaves tier and money unchanged and shows "Bankrupt".
            if (TierLevel == Tier.FirstTier && tM.money >= ThisTurret.m_Tier2.Price)
            {
                SelectorCleanUp();
                TierLevel = Tier.SecondTier;
                var sound = GetComponent<AddSound>();
                sound.PlaySound(2);
                Destroy(transform.GetChild(2).gameObject);
                GameObject go = Instantiate(ThisTurret.m_Tier2.Prefab, new Vector3(transform.position.x, transform.position.y + SpawnOffsetY, transform.position.z), transform.rotation);
                go.transform.parent = transform;
                tM.money -= ThisTurret.m_Tier2.Price;
                tM.SpendTxt.text = "- " + ThisTurret.m_Tier2.Price.ToString() + "$";
                tM.SpendTxt.gameObject.GetComponent<Animation>().Play();
                turretSelected = false;
            }
            else if (TierLevel == Tier.SecondTier && tM.money >= ThisTurret.m_Tier3.Price)
            {
                SelectorCleanUp();
                TierLevel = Tier.ThirdTier;
                var sound = GetComponent<AddSound>();
                sound.PlaySound(2);
                Destroy(transform.GetChild(2).gameObject);
                GameObject go = Instantiate(ThisTurret.m_Tier3.Prefab, new Vector3(transform.position.x, transform.position.y + SpawnOffsetY, transform.position.z), transform.rotation);
                go.transform.parent = transform;
                // At the top tier, ActiveSelector child 1 is hidden; CleanUpTower shows it again
                // after a sale.
                ActiveSelector.transform.GetChild(1).gameObject.SetActive(false);
                tM.money -= ThisTurret.m_Tier3.Price;
                tM.SpendTxt.text = "- " + ThisTurret.m_Tier3.Price.ToString() + "$";
                tM.SpendTxt.gameObject.GetComponent<Animation>().Play();
                turretSelected = false;
            }
            else
            {
                CentreButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Bankrupt";
            }
            // The tutorial moves from step 10 to 11 whether or not the upgrade went through.
            if(currentScene == "Tuto1")
                {
                TutorielManager refTuto = TutorielManager.Instance;
                if (refTuto != null)
                {
                    if (refTuto.EtapeCurent == 10)
                    {
                        refTuto.EtapeCurent = 11;
                    }
                }
            }
        }
        // A sale refunds half of each tier price paid, with integer division per tier. For
        // example, with prices 75, 150 and 300 at ThirdTier, the refund is 37 + 75 + 150 = 262.
        // The placeholder model is restored.
        if (wantToDestroy)
        {
            var sound = GetComponent<AddSound>();
            sound.PlaySound(1);
            wantToDestroy = false;
            SelectorCleanUp();
            turretSelected = false;
            if (TierLevel == Tier.FirstTier)
            {
                Destroy(transform.GetChild(2).gameObject);
                GameObject go = Instantiate(defaultVisuel, new Vector3(transform.position.x, transform.position.y + SpawnOffsetY, transform.position.z), transform.rotation);
                go.transform.parent = transform;
                int amount = ThisTurret.m_Tier1.Price / 2;
                tM.money += amount;
                tM.GainTxt.text = "+ " + amount + "$";
                tM.GainTxt.gameObject.GetComponent<Animation>().Play();
            }

            if (TierLevel == Tier.SecondTier)
            {
                Destroy(transform.GetChild(2).gameObject);
                GameObject go = Instantiate(defaultVisuel, new Vector3(transform.position.x, transform.position.y + SpawnOffsetY, transform.position.z), transform.rotation);
                go.transform.parent = transform;
                int amount = (ThisTurret.m_Tier1.Price / 2) + (ThisTurret.m_Tier2.Price / 2);
                tM.money += amount;
                tM.GainTxt.text = "+ " + amount + "$";
                tM.GainTxt.gameObject.GetComponent<Animation>().Play();
            }
            if (TierLevel == Tier.ThirdTier)
            {
                Destroy(transform.GetChild(2).gameObject);
                GameObject go = Instantiate(defaultVisuel, new Vector3(transform.position.x, transform.position.y + SpawnOffsetY, transform.position.z), transform.rotation);
                go.transform.parent = transform;
                int amount = (ThisTurret.m_Tier1.Price / 2) + (ThisTurret.m_Tier2.Price / 2) + (ThisTurret.m_Tier3.Price / 2);
                tM.money += amount;
                tM.GainTxt.text = "+ " + amount + "$";
                tM.GainTxt.gameObject.GetComponent<Animation>().Play();
            }
            // Runs last because the refund above reads ThisTurret and TierLevel, which it resets.
            CleanUpTower();
        }
    }

    /// <summary>
    /// Arms a sale and shows the refund using the same per-tier formula as ButtonClickConfirm, so
    /// the two must be changed together.
    /// </summary>
    public void ButtonClickDestroyTurret()
    {
        var sound = GetComponent<AddSound>();
        sound.PlaySound(3);
        wantToDestroy = true;
        wantToUpgrade = false;
        CentreButton.interactable = true;
        if (TierLevel == Tier.FirstTier)
        {
            int amount = ThisTurret.m_Tier1.Price / 2;
            CentreButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = amount.ToString() + "$";
        }
        if (TierLevel == Tier.SecondTier)
        {
            int amount = (ThisTurret.m_Tier1.Price / 2) + (ThisTurret.m_Tier2.Price / 2);
            CentreButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = amount.ToString() + "$";
        }
        if (TierLevel == Tier.ThirdTier)
        {
            int amount = (ThisTurret.m_Tier1.Price / 2) + (ThisTurret.m_Tier2.Price / 2) + (ThisTurret.m_Tier3.Price / 2);
            CentreButton.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = amount.ToString() + "$";
        }
        CentreButton.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Refund";
    }
}
