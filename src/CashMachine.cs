/*
 * Runs a money station that fills over time and pays out while it is active. A repeating invoke
 * adds MoneyPerXSecond to moneyInside every XSecondForMoney seconds, capped at MaxMoney, and a
 * fill image shows the ratio each frame. While isActive is true, Grabbing coroutines run one at a
 * time: each waits, then moves a share of moneyInside into the TurretManager's money. Mouse input
 * picks the station. Hovering shows a halo, left-click sends the selected unit to WorkPoste, and
 * right-click anywhere sends it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CashMachine : MonoBehaviour
{

    private UnitManager uM;
    private TurretManager tM;
    private GameObject GameController;

    [Header("WorkStation")]
    public Transform WorkPoste;
    public GameObject ActiveParticle;
    public GameObject halo;

    [Header("Variables")]
    [ReadOnly]
    public bool isActive;
    [ReadOnly]
    public bool unitOnHisWay;
    float timer;
    /// <summary>
    /// Set false before the one-second wait and true after it, so a payout is applied only once per
    /// run.
    /// </summary>
    bool oneTime;
    /// <summary>
    /// This flag is set only inside Grabbing when isActive is true. While the station is inactive,
    /// Update starts a coroutine every frame that ends at once.
    /// </summary>
    bool isGrabbing;

    [Header("Money")]
    public Image CashFill;
    [ReadOnly]
    public int moneyInside;
    public int MaxMoney;
    public int MoneyPerXSecond;
    public float XSecondForMoney;
    public int SecondToGrab;

    private string currentScene;
    private GameObject unitTutoriel;
    private bool hasHalo;

    private void Awake()
    {
        // Needs a scene object named GameController with UnitManager and TurretManager. This
        // happens in Awake so the references exist before any Start or Update uses them.
        GameController = GameObject.Find("GameController");
        uM = GameController.GetComponent<UnitManager>();
        tM = GameController.GetComponent<TurretManager>();
    }

    private void Start()
    {
        // The first call comes after XSecondForMoney seconds. The string must match the method
        // name MoneySecond.
        InvokeRepeating("MoneySecond", XSecondForMoney, XSecondForMoney);
        //currentScene
        currentScene = SceneManager.GetActiveScene().name;

        if (currentScene == "Tuto1")
        {
            unitTutoriel = TutorielManager.Instance.unit;
        }
    }

    private void Update()
    {
        // One Grabbing run at a time: each waits SecondToGrab before paying, and the next starts
        // once it ends.
        if (!isGrabbing)
        {
            StartCoroutine(Grabbing());
        }

        //FILL
        float FMoney = moneyInside;
        // Converting to float avoids integer division. In ints, 30 / 100 would give 0 instead of
        // 0.3.
        float FMaxMoney = MaxMoney;
        CashFill.fillAmount = FMoney / FMaxMoney;

        //Unit path
        if (uM.selectedUnit == null)
        {
            unitOnHisWay = false;
        }

        //unit placement
        if (TutorielManager.GENERAL_ENABLE_MOUSE_INPUT && Input.GetMouseButtonDown(1) && uM.selectedUnit != null)
        {
            // Every CashMachine runs this, so a right-click anywhere moves the selected unit's
            // child 1 back onto child 0 and clears the selection.
            uM.selectedUnit.transform.GetChild(1).transform.position = uM.selectedUnit.transform.GetChild(0).transform.position;
            uM.selectedUnit = null;
        }

        //Feedback
        if (isActive)
        {
            ActiveParticle.SetActive(true);
        }
        if (!isActive)
        {
            ActiveParticle.SetActive(false);
        }
        halo.SetActive(hasHalo);
    }

    private void OnMouseOver()
    {
        if (TutorielManager.GENERAL_ENABLE_MOUSE_INPUT)
        {
            //Halo
            hasHalo = true;

            //Place unit
            if (uM.selectedUnit != null && Input.GetMouseButtonDown(0) && !isActive)
            {
                // Only an inactive station accepts a unit, which moves the selected unit's child 1
                // to the work post.
                uM.selectedUnit.transform.GetChild(1).transform.position = WorkPoste.transform.position;
                unitOnHisWay = true;
            }
        }
    }

    private void OnMouseExit()
    {
        hasHalo = false;
    }

    void MoneySecond()
    {
        // With MaxMoney 100, a current 95 and MoneyPerXSecond 10, the result is 100. The sound
        // then plays on every tick while the station stays full, not only the first time.
        moneyInside = Mathf.Min(moneyInside + MoneyPerXSecond, MaxMoney);
        if (moneyInside == MaxMoney)
        {
            AddSound sound = GetComponent<AddSound>();
            sound.PlaySound(0);
        }
    }

    //RECOLT
    IEnumerator Grabbing()
    {
        if (isActive)
        {
            isGrabbing = true;
            // Each run waits SecondToGrab seconds, then one more second for the gain animation
            // before money moves.
            yield return new WaitForSeconds(SecondToGrab);
            if (moneyInside >= MoneyPerXSecond)
            {
                oneTime = false;
                tM.GainTxt.text = "+ " + MoneyPerXSecond + "$";
                tM.GainTxt.gameObject.GetComponent<Animation>().Play();
                yield return new WaitForSeconds(1f);
                if (!oneTime)
                {
                    moneyInside = Mathf.Max(moneyInside - MoneyPerXSecond, 0);
                    tM.money += MoneyPerXSecond;
                    oneTime = true;
                }
            }
            else if (moneyInside > 0)
            {
                oneTime = false;
                // Used when less than a full share is inside. Integer division means
                // MoneyPerXSecond 5 shows and pays 2. With 3 inside and a share of 10, the player
                // gains 5 while moneyInside only drops to 0.
                tM.GainTxt.text = "+ " + MoneyPerXSecond/2 + "$";
                tM.GainTxt.gameObject.GetComponent<Animation>().Play();
                yield return new WaitForSeconds(1f);
                if (!oneTime)
                {
                    moneyInside = Mathf.Max(moneyInside - MoneyPerXSecond/2, 0);
                    tM.money += MoneyPerXSecond/2;
                    oneTime = true;
                }
            }
            // This line is reached only on the active path, which lets Update start the next run.
            isGrabbing = false;
        }
    }
}
