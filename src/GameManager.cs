/*
 * Runs the pre-wave countdown, the wave clock UI, fast forward, the six-digit score display and
 * the end-of-level menu buttons. Update lowers StartTimer each frame and shows it as minutes and
 * seconds. It spawns WaveManager's countdown prefab once the timer drops under three seconds and
 * enables WaveManager when it reaches zero. Outside the editor it uses the PauseMenu clone found
 * by name and follows its paused flag for music and time scale; in the editor pM stays null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    
    public float StartTimer;
    float StartTimerMax;
    string currentScene;

    [Header("UI")]
    [HideInInspector] public Image Clock;
    [HideInInspector] public Text TimerTitle;
    [HideInInspector] public Text TimerText;
    [HideInInspector] public Text WaveNumber;
    [HideInInspector] public Button SkipButton;
    [HideInInspector] public Button FastForwardButton;
    GameObject CashMachine;
    [Header("Score")]
    public Text[] ScoreTxt;
    public Animation endAnimation;
    [ReadOnly] public int Score;

    GameObject pauseMenu;
    PauseMenu pM;

    bool oneTime;
    [ReadOnly]
    public bool pressedThisTurn;
    bool pressedButton;
    bool fast;        
    
    void Start () {

        // The starting value is kept as the full-clock reference for Clock.fillAmount.
        StartTimerMax = StartTimer;
        CashMachine = GameObject.Find("CashMachine");
        currentScene = SceneManager.GetActiveScene().name;

        if (CashMachine == null)

            Debug.Log("CashMachine is not imported");


        // UI objects are looked up by name, so each of them must exist and be active when Start
        // runs.
        Clock = GameObject.Find ("WaveClock").GetComponent<Image>();

        TimerTitle = GameObject.Find ("WaveTitle").GetComponent<Text>();
        TimerText = GameObject.Find ("WaveTimer").GetComponent<Text>();
        SkipButton = GameObject.Find ("WaveButton").GetComponent<Button>();
        WaveNumber = GameObject.Find("Wave#").GetComponent<Text>();
        FastForwardButton = GameObject.Find("FastForwardButton").GetComponent<Button>();
        FastForwardButton.gameObject.SetActive (false);

        if (!Application.isEditor)
        {
            pauseMenu = GameObject.Find("PauseMenu(Clone)");
            pM = pauseMenu.GetComponent<PauseMenu>();
        }
    }
	
	void Update () {


        // Example: StartTimer 75.4 gives minute 1 and seconde 15, shown as "01 : 15".
        float minute = Mathf.Floor(StartTimer/60);
        float seconde = Mathf.Floor(StartTimer%60);

        TimerText.text = minute.ToString("00") + " : " + seconde.ToString("00");

        var tutoM = TutorielManager.Instance;

        // In Tuto1 the timer waits until the tutorial step passes 4, while other scenes count down
        // at once. Time.deltaTime is scaled, so fast forward shortens the countdown in real time.
        if (currentScene == "Tuto1" && tutoM != null && tutoM.EtapeCurent > 4)
            StartTimer = Mathf.Max(StartTimer - Time.deltaTime, 0f);

        if (currentScene != "Tuto1")
            StartTimer = Mathf.Max(StartTimer - Time.deltaTime, 0f);

        Clock.fillAmount = StartTimer/StartTimerMax;

        //Lance la fonction si la wave est pour se lancer
        if (StartTimer < 3 && !oneTime) {
			Instantiate (GetComponent<WaveManager>().CountDownTimer);
			oneTime = true;
		}



        // Runs every frame once the timer is at zero; enabling a WaveManager that is already
        // enabled changes nothing.
        if (StartTimer <= 0) {
			StartWaves ();
		}

		//Permet d'avancer dans le temps.
        FastForward();

        ScoreManager();

        if (!Application.isEditor)
        {
            if (pM.paused)
            {
                GetComponent<AudioSource>().Pause();
            }

            if (!pM.paused)
            {
                GetComponent<AudioSource>().UnPause();
            }
        }

    }

	public void OnButtonClickSkip()
    {
		// The first press jumps the countdown to 3 seconds. Once waves are running, a press sets
		// the wave countdown to 3, but only while pressedThisTurn is false.
		if (!pressedButton)
        {			
				StartTimer = 3;
				pressedButton = true;			
		}

		if (GetComponent<WaveManager>().enabled == true && pressedThisTurn == false)
        {		
			GetComponent<WaveManager>().waveCountdown = 3;
			pressedThisTurn = true;
		}
	}

    void StartWaves(){
		GetComponent <WaveManager> ().enabled = true;
	}

    public void MenuButtonExit()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void MenuButtonNext()
    {
        // Loads the next scene in levelOrder, or the main menu after the last one or in the editor.
        if (pM != null && pM.levelCount + 1 < pM.levelOrder.Count)
        {
            pM.levelCount++;
            SceneManager.LoadScene(pM.levelOrder[pM.levelCount]);
        }

        else

            SceneManager.LoadScene("MainMenu");
    }

    public void MenuButtonRetry()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(sceneName);
    }

    void ScoreManager()
    {
        string score = Score.ToString();

        // Writes the score right-aligned into six digit slots with leading zeros, ScoreTxt[0]
        // being the leftmost; e.g. 472 sets [5] to "2", [4] to "7", [3] to "4" and the rest to
        // "0". Negative scores and scores above 999999 match no branch and leave the digits
        // unchanged.
        if (Score < 10)
        {
            ScoreTxt[5].text = score[0].ToString();
            ScoreTxt[4].text = "0";
            ScoreTxt[3].text = "0";
            ScoreTxt[2].text = "0";
            ScoreTxt[1].text = "0";
            ScoreTxt[0].text = "0";
        }

        if (Score > 9 && Score < 100)
        {
            ScoreTxt[5].text = score[1].ToString();
            ScoreTxt[4].text = score[0].ToString();
            ScoreTxt[3].text = "0";
            ScoreTxt[2].text = "0";
            ScoreTxt[1].text = "0";
            ScoreTxt[0].text = "0";
        }

        if (Score > 99 && Score < 1000)
        {
            ScoreTxt[5].text = score[2].ToString();
            ScoreTxt[4].text = score[1].ToString();
            ScoreTxt[3].text = score[0].ToString();
            ScoreTxt[2].text = "0";
            ScoreTxt[1].text = "0";
            ScoreTxt[0].text = "0";
        }

        if (Score > 999 && Score < 10000)
        {
            ScoreTxt[5].text = score[3].ToString();
            ScoreTxt[4].text = score[2].ToString();
            ScoreTxt[3].text = score[1].ToString();
            ScoreTxt[2].text = score[0].ToString();
            ScoreTxt[1].text = "0";
            ScoreTxt[0].text = "0";
        }

        if (Score > 9999 && Score < 100000)
        {
            ScoreTxt[5].text = score[4].ToString();
            ScoreTxt[4].text = score[3].ToString();
            ScoreTxt[3].text = score[2].ToString();
            ScoreTxt[2].text = score[1].ToString();
            ScoreTxt[1].text = score[0].ToString();
            ScoreTxt[0].text = "0";
        }

        if (Score > 99999 && Score < 1000000)
        {
            ScoreTxt[5].text = score[5].ToString();
            ScoreTxt[4].text = score[4].ToString();
            ScoreTxt[3].text = score[3].ToString();
            ScoreTxt[2].text = score[2].ToString();
            ScoreTxt[1].text = score[1].ToString();
            ScoreTxt[0].text = score[0].ToString();
        }
    }

	public void FastForward()
    {
        if (Application.isEditor)
        {
            // Time scale follows fast: 2 while it is set and 1 otherwise. Hiding the fast forward
            // button clears fast, so the next frame returns to 1.
            if (fast)
            {
                Time.timeScale = 2;
            }

            if (!fast)
            {
                Time.timeScale = 1;
            }

            if (!FastForwardButton.gameObject.activeSelf)
            {
                fast = false;
            }
        }

        else
        {
            PauseMenu pauseMenu = GameObject.Find("PauseMenu(Clone)").GetComponent<PauseMenu>();

            // In builds, Time.timeScale is not touched while the pause menu reports paused.
            if (fast && !pauseMenu.paused)
            {
                Time.timeScale = 2;
            }

            if (!fast && !pauseMenu.paused)
            {
                Time.timeScale = 1;
            }

            if (!FastForwardButton.gameObject.activeSelf)
            {
                fast = false;
            }
        }
    }
	
	public void OnButtonClickFF(){
		if (!fast) {
			fast = true;
		}
	}

	/// <summary>
	/// Clears fast, so the next FastForward call sets the time scale back to 1.
	/// </summary>
	public void OnButtonReleaseFF(){
			fast = false;
	}
}
