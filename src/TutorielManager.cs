/*
 * Runs a numbered tutorial as a chain of steps. Writing EtapeCurent only takes effect while tuto
 * is true. It tears down the previous step and sets up the new one through paired
 * OnEtapeNActived/OnEtapeNDeactived methods, which switch tutorial boxes, texts, scene objects,
 * the shared timer and the static mouse-input flag. Start hides the cash machine, the boxes and
 * the skip button, and blocks mouse input until step 1. Update blinks whichever button the current
 * step highlights on one shared 0.3 s countdown, and from step 7 it polls the cash machine to show
 * the step 11 text once its money runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorielManager : MonoBehaviour
{
    // Etape Actual
    int etapeCurrent;
    /// <summary>
    /// Reading returns the last accepted step. Writing goes through OnSetEtape, so an assignment
    /// made while tuto is false is dropped and the getter keeps its old value.
    /// </summary>
    public int EtapeCurent
    {
        get
        {
            return etapeCurrent;
        }

        set
        {
            OnSetEtape(value);
        }
    }

    // Instance
    public static TutorielManager Instance = null;
    /// <summary>
    /// Gate for EtapeCurent: Start clears it and only ActiveTuto sets it, so no step runs before
    /// ActiveTuto has been called.
    /// </summary>
    public bool tuto = false;

    // Tuto box
    public GameObject tutoBox1;
    public GameObject tutoBox2;
    public GameObject tutoBox3;
    public Text tutoText1;
    public Text tutoText2;
    public Text tutoText3;

    // Game Manager
    public static bool GENERAL_ENABLE_MOUSE_INPUT = true;

    // Turret
    public GameObject turretTuto;
    // Button Activation
    public bool isActived;
    public GameObject buttonSkip;

    // STEP TEXT
    public string step1Text;
    public string step2Text;
    public string step3Text;
    public string step4Text;
    public string step5Text;
    public string step6Text;
    public string step7Text;
    public string step8Text;
    public string step9Text;
    public string step10Text;
    public string step11Text;

    public Button turretToActive1;
    public GameObject imageToActive1;
    public GameObject unitToActive;

    public Transform[] stationtoActive;
    public GameObject gameManager;

    // For Cash Machine
    public GameObject cashMachine;
    public GameObject cashMachineWorkStation;

    // Outline
    public GameObject michelinButton;
    public GameObject middleButton;
    public GameObject upgradeButton;
    /// <summary>
    /// Current blink phase of each highlighted button; true means the button is shown yellow.
    /// </summary>
    bool michelinOn;
    bool middleOn;
    bool upgradeOn;
    /// <summary>
    /// One countdown shared by all three blink flags. Each active flag subtracts the frame time, so
    /// the 0.3 s period holds only while a single flag is on.
    /// </summary>
    float timeOutline;

    /// <summary>
    /// Which button, if any, Update is blinking. Steps 2, 3, 9, 10 and 11 switch these so that, in
    /// the order the steps run, only one is on at a time.
    /// </summary>
    bool highMichelin_Actived;
    bool highMiddle_Actived;
    bool highUpgrade_Actived;

    /// <summary>
    /// Resting colours the Michelin and upgrade buttons return to when not yellow; the middle
    /// button rests at white instead.
    /// </summary>
    Color32 restColorMicheline = new Color32(255, 0, 0, 255);
    Color32 restColorUpgrade = new Color32(3, 138, 253, 255);

    /// <summary>
    /// Set by step 7 so that Update starts polling the cash machine's money.
    /// </summary>
    bool cash_isActived;
    public GameObject tutoBox5;
    public Text tutoBox5Text;

    // For Unit
    public GameObject unit;

    // For Cash Machine Script
    public GameObject cashMachineScript;
    /// <summary>
    /// Makes the empty-cash-machine message appear only once.
    /// </summary>
    public bool alreadyDid = false;

    bool isSelectedTuto;

    // Dialogue
    public GameObject dialogueBoxSpawn;

    // Filtre
    public GameObject imageToFiltre;

    public GameObject cashFill;
    public GameObject cashMachineText;
    public GameObject background;
    public GameObject backgroundFill;
    public GameObject cashMachineName;
    public GameObject stand;

    public GameObject firstUnit;

    /// <summary>
    /// Publishes this component as the static instance before any Start runs, so other scripts can
    /// set EtapeCurent; a later Awake of another instance replaces it.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }


    /// <summary>
    /// Editor context-menu toggle for the static mouse flag, which is shared by every script that
    /// reads it rather than held per instance.
    /// </summary>
    [ContextMenu("Toggle GENERAL_ENABLE_MOUSE_INPUT")]
    void ToggleMouseInput ()
    {
        GENERAL_ENABLE_MOUSE_INPUT = !GENERAL_ENABLE_MOUSE_INPUT;
    }

    /// <summary>
    /// Puts the scene in its pre-tutorial state: cash machine and its UI hidden, all tutorial boxes
    /// and the skip button hidden, filter image shown, timer stopped, and mouse input blocked until
    /// step 1 re-enables it.
    /// </summary>
    void Start ()
    {
        cashMachine.SetActive(false);
        cashMachineWorkStation.SetActive(false);

        tutoBox1.SetActive(false);
        tutoBox2.SetActive(false);
        tutoBox3.SetActive(false);
        tutoBox5.SetActive(false);

        cashFill.SetActive(false);
        backgroundFill.SetActive(false);
        background.SetActive(false);
        cashMachineText.SetActive(false);
        cashMachineName.SetActive(false);
        stand.SetActive(false);


        imageToFiltre.SetActive(true);

        TimerManager.Instance.DeactivateTimer();

        tuto = false;

        buttonSkip.SetActive(false);

        VisuelDesactive();

        GENERAL_ENABLE_MOUSE_INPUT = false;

        // Starts the blink countdown at its 0.3 s period.
        timeOutline = 0.3f;

        // Copies the unit's selection flag once, so later selection changes are not reflected in
        // this bool.
        isSelectedTuto = unit.GetComponent<Unit>().isSelected;

        dialogueBoxSpawn.SetActive(false);
    }

    /// <summary>
    /// Requires stationtoActive to hold at least three stations, each with a child named
    /// VisuelDefault(Clone) present when Start runs.
    /// </summary>
    void VisuelDesactive()
    {
        stationtoActive[0].transform.FindChild("VisuelDefault(Clone)").gameObject.SetActive(false);
        stationtoActive[1].transform.FindChild("VisuelDefault(Clone)").gameObject.SetActive(false);
        stationtoActive[2].transform.FindChild("VisuelDefault(Clone)").gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: at 60 frames per second timeOutline drops from 0.3 to 0 in about 18 frames. The
    /// Switch method then flips the button and resets the countdown, so a full yellow-and-back
    /// cycle takes about 0.6 s.
    /// </summary>
    void Update()
    {
        if (highMichelin_Actived)
        {
            timeOutline -= Time.deltaTime;

            if (timeOutline <= 0)
            {
                SwitchOutline(!michelinOn);
            }
        }

        if (highMiddle_Actived)
        {
            timeOutline -= Time.deltaTime;

            if (timeOutline <= 0)
            {
                SwitchOutlineMiddle(!middleOn);
            }
        }

        if (highUpgrade_Actived)
        {
            timeOutline -= Time.deltaTime;

            if (timeOutline <= 0)
            {
                SwitchOutlineUpgrade(!upgradeOn);
            }
        }

        if (cash_isActived)
        {
            // Reads CashMachine.moneyInside every frame. Once it reaches zero or below, polling
            // stops and tutoBox3 is swapped for tutoBox5 showing step11Text.
            if(cashMachineScript.GetComponent<CashMachine>().moneyInside <= 0)
            {
                cash_isActived = false;
                if (alreadyDid == false)
                {
                    alreadyDid = true;
                    tutoBox3.SetActive(false);
                    tutoBox5.SetActive(true);
                    tutoBox5Text.text = step11Text;
                }
            }
        }
    }

    /// <summary>
    /// Sets the Michelin button to yellow or to its resting colour, records the phase and restarts
    /// the shared countdown, so calling it with !michelinOn toggles the blink.
    /// </summary>
    void SwitchOutline(bool newState)
    {
        if (newState == true)
        {
            michelinButton.GetComponent<Image>().color = Color.yellow;
        }
        else
        {
            michelinButton.GetComponent<Image>().color = restColorMicheline;
        }

        michelinOn = newState;
        timeOutline = 0.3f;
    }

    /// <summary>
    /// Same pattern for the middle button, which rests at white.
    /// </summary>
    void SwitchOutlineMiddle(bool newState)
    {
        if (newState == true)
        {
            middleButton.GetComponent<Image>().color = Color.yellow;
        }
        else
        {
            middleButton.GetComponent<Image>().color = Color.white;
        }

        middleOn = newState;
        timeOutline = 0.3f;
    }

    /// <summary>
    /// Same pattern for the upgrade button and its resting colour.
    /// </summary>
    void SwitchOutlineUpgrade(bool newState)
    {
        if (newState == true)
        {
            upgradeButton.GetComponent<Image>().color = Color.yellow;
        }
        else
        {
            upgradeButton.GetComponent<Image>().color = restColorUpgrade;
        }

        upgradeOn = newState;
        timeOutline = 0.3f;
    }


    /// <summary>
    /// Each accepted value n deactivates step n-1 and activates step n. Values outside 1 to 17 are
    /// stored but run nothing. Values 15 and 16 run the same pair, and 17 reaches OnEtape16Actived.
    /// </summary>
    void OnSetEtape(int value)
    {
        if (tuto == true)
        {
            etapeCurrent = value;

            switch (etapeCurrent)
            {
                case 1:
                    OnEtape0Deactived();
                    OnEtape1Actived();
                    break;
                case 2:
                    OnEtape1Deactived();
                    OnEtape2Actived();
                    break;
                case 3:
                    OnEtape2Deactived();
                    OnEtape3Actived();
                    break;
                case 4:
                    OnEtape3Deactived();
                    OnEtape4Actived();
                    break;
                case 5:
                    OnEtape4Deactived();
                    OnEtape5Actived();
                    break;
                case 6:
                    OnEtape5Deactived();
                    OnEtape6Actived();
                    break;
                case 7:
                    OnEtape6Deactived();
                    OnEtape7Actived();
                    break;
                case 8:
                    OnEtape7Deactived();
                    OnEtape8Actived();
                    break;
                case 9:
                    OnEtape8Deactived();
                    OnEtape9Actived();
                    break;
                case 10:
                    OnEtape9Deactived();
                    OnEtape10Actived();
                    break;
                case 11:
                    // If the turret spot is already active, step 11 is passed through and the
                    // manager moves straight on to step 12.
                    if(turretTuto.GetComponent<TourSpotManager>().isActive == true)
                    {
                        // Stores 12 rather than 11 so the getter reports the step actually
                        // reached. Step 11's activate and deactivate still run, so its text is set
                        // and the timer restarted before step 12 shows the skip button.
                        etapeCurrent = 12;
                        OnEtape10Deactived();
                        OnEtape11Actived();
                        OnEtape11Deactived();
                        OnEtape12Actived();
                    }
                    else
                    {
                        OnEtape10Deactived();
                        OnEtape11Actived();
                    }
                    break;
                case 12:
                    OnEtape11Deactived();
                    OnEtape12Actived();
                    break;
                case 13:
                    OnEtape12Deactived();
                    OnEtape13Actived();
                    break;
                case 14:
                    OnEtape13Deactived();
                    OnEtape14Actived();
                    break;
                case 15:
                    OnEtape14Deactived();
                    OnEtape15Actived();
                    break;
                case 16:
                    OnEtape14Deactived();
                    OnEtape15Actived();
                    break;
                case 17:
                    OnEtape15Deactived();
                    OnEtape16Actived();
                    break;
            }
        }
        
    }

    #region Etape
    void OnEtape0Deactived ()
    {
    }

    /// <summary>
    /// Lets the player click again and removes the filter image shown since Start, then opens the
    /// first box with step1Text.
    /// </summary>
    void OnEtape1Actived ()
    {
        GENERAL_ENABLE_MOUSE_INPUT = true;

        imageToFiltre.SetActive(false);

        tutoBox1.SetActive(true);
        tutoText1.text = step1Text;
    }

    void OnEtape1Deactived ()
    {
        tutoBox1.SetActive(false);
    }

    void OnEtape2Actived ()
    {
        // Reopens tutoBox1, which step 1's deactivation closed, and starts the Michelin button
        // blinking.
        tutoBox1.SetActive(true);
        tutoText1.text = step2Text;

        highMichelin_Actived = true;
    }

    void OnEtape2Deactived()
    {
        // Resets the colour explicitly because blinking may stop while the button is yellow.
        michelinButton.GetComponent<Image>().color = restColorMicheline;

        highMichelin_Actived = false;
    }


    void OnEtape3Actived()
    {
        // tutoBox1 is still open from step 2, so only the text changes while the middle button
        // starts blinking.
        highMiddle_Actived = true;
        tutoText1.text = step3Text;
    }

    void OnEtape3Deactived ()
    {
        tutoBox1.SetActive(false);

        middleButton.GetComponent<Image>().color = Color.white;

        highMiddle_Actived = false;
    }

    private void ActiveTuto ()
    {
        tuto = true;
    }

    // UNIT + ETAPE 4
    void OnEtape4Actived()
    {
        // Shows the first unit, with step 4's text in tutoBox2.
        firstUnit.SetActive(true);

        tutoBox2.SetActive(true);
        tutoText2.text = step4Text;
    }

    void OnEtape4Deactived ()
    {
        // Hands control back to the game: the skip button appears and the timer runs until step 6
        // stops it.
        tutoBox2.SetActive(false);
        buttonSkip.SetActive(true);

        TimerManager.Instance.ActivateTimer();
    }

    void OnEtape5Actived ()
    {
        
    }

    void OnEtape5Deactived()
    {

    }

    /// <summary>
    /// Reveals the cash machine, its station and UI, hides the skip button, releases fast-forward
    /// on GameManager, stops the timer and shows step5Text in tutoBox3.
    /// </summary>
    void OnEtape6Actived ()
    {
        cashMachine.SetActive(true);
        cashMachineWorkStation.SetActive(true);

        cashMachineText.SetActive(true);
        cashMachineName.SetActive(true);
        stand.SetActive(true);

        cashFill.SetActive(true);
        background.SetActive(true);
        backgroundFill.SetActive(true);

        buttonSkip.SetActive(false);
        gameManager.GetComponent<GameManager>().OnButtonReleaseFF();

        TimerManager.Instance.DeactivateTimer();

        tutoBox3.SetActive(true);
        tutoText3.text = step5Text;
    }

    void OnEtape6Deactived ()
    {
    }

    void OnEtape7Actived ()
    {
        // Arms the cash polling in Update, which later replaces tutoBox3 with tutoBox5.
        tutoText3.text = step6Text;
        cash_isActived = true;
        
    }

    void OnEtape7Deactived ()
    {

    }

    void OnEtape8Actived ()
    {
        // Hides tutoBox5, opened when the cash machine emptied, and returns to tutoBox1.
        tutoBox5.SetActive(false);
        tutoBox1.SetActive(true);
        tutoText1.text = step7Text;
    }

    void OnEtape8Deactived ()
    {
    }

    void OnEtape9Actived ()
    {
        // Starts the upgrade button blinking; tutoBox1 stays open from step 8.
        highUpgrade_Actived = true;

        tutoText1.text = step8Text;
    }

    void OnEtape9Deactived ()
    {
        tutoBox1.SetActive(false);
    }

    void OnEtape10Actived ()
    {
        // Reopens tutoBox1, closed by step 9's deactivation. Blinking moves from the upgrade
        // button, reset to its resting colour, to the middle button.
        tutoBox1.SetActive(true);

        upgradeButton.GetComponent<Image>().color = restColorUpgrade;

        highUpgrade_Actived = false;

        highMiddle_Actived = true;

        tutoText1.text = step9Text;
    }

    void OnEtape10Deactived ()
    {
        // Resets the middle button colour; step 11's activation then stops its blink within the
        // same setter call.
        middleButton.GetComponent<Image>().color = Color.white;
    }

    void OnEtape11Actived ()
    {
        highMiddle_Actived = false;

        tutoText1.text = step10Text;
    }

    void OnEtape11Deactived ()
    {
        // Closes the box and restarts the timer for play.
        tutoBox1.SetActive(false);

        TimerManager.Instance.ActivateTimer();
    }

    void OnEtape12Actived ()
    {
        // Keeps the box closed and shows the skip button again.
        tutoBox1.SetActive(false);
        buttonSkip.SetActive(true);
    }

    void OnEtape12Deactived ()
    {

    }

    void OnEtape13Actived ()
    {
        // Blocks clicks and shows the filter image again, then opens the spawn dialogue with its
        // first dialogue step reset.
        GENERAL_ENABLE_MOUSE_INPUT = false;

        imageToFiltre.SetActive(true);

        dialogueBoxSpawn.SetActive(true);
        dialogueBoxSpawn.GetComponent<DialogueManager>().m_isSpawnBox = true;
        dialogueBoxSpawn.GetComponent<DialogueManager>().dialogFirstStepdid = false;
    }

    void OnEtape13Deactived ()
    {
        
    }

    void OnEtape14Actived ()
    {
        // Opens the board: each of the first three stations gets its selector, work station and
        // default visual enabled, and the turret button becomes clickable and visible.
        ActiveSelector();
        ActiveWorkStation();
        ActiveVisuelDefault();

        turretToActive1.interactable = true;
        turretToActive1.gameObject.GetComponent<Image>().enabled = true;

        imageToActive1.SetActive(true);
    }

    void OnEtape14Deactived ()
    {
    }

    void OnEtape15Actived ()
    {
        // Shows unitToActive while clicks stay blocked from step 13 until value 17 runs step 15's
        // deactivation.
        unitToActive.SetActive(true);
    }

    void OnEtape15Deactived ()
    {
        // Undoes step 13's block: mouse input back on and filter image hidden.
        GENERAL_ENABLE_MOUSE_INPUT = true;

        imageToFiltre.SetActive(false);
    }

    void OnEtape16Actived ()
    {
        // Removes only this component, not its GameObject, ending the tutorial.
        Destroy(this);
    }

    void OnEtape16Desactived ()
    {
       
    }
#endregion

#region Active Board
    /// <summary>
    /// Like VisuelDesactive, these expect children named Selector, WorkStation and
    /// VisuelDefault(Clone) under each of the first three stations.
    /// </summary>
    void ActiveSelector ()
    {
        stationtoActive[0].transform.FindChild("Selector").gameObject.SetActive(true);
        stationtoActive[1].transform.FindChild("Selector").gameObject.SetActive(true);
        stationtoActive[2].transform.FindChild("Selector").gameObject.SetActive(true);
    }

    void ActiveWorkStation ()
    {
        stationtoActive[0].transform.FindChild("WorkStation").gameObject.SetActive(true);
        stationtoActive[1].transform.FindChild("WorkStation").gameObject.SetActive(true);
        stationtoActive[2].transform.FindChild("WorkStation").gameObject.SetActive(true);
    }

    void ActiveVisuelDefault ()
    {
        stationtoActive[0].transform.FindChild("VisuelDefault(Clone)").gameObject.SetActive(true);
        stationtoActive[1].transform.FindChild("VisuelDefault(Clone)").gameObject.SetActive(true);
        stationtoActive[2].transform.FindChild("VisuelDefault(Clone)").gameObject.SetActive(true);
    }
    #endregion

}
