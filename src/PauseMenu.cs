/*
 * Runs a pause overlay that persists across scenes, with Awake keeping the first instance in a
 * static field and destroying later ones. Each frame, Escape toggles pause outside MainMenu. The
 * paused state then drives Time.timeScale, the canvas and a one-off sound, and the challenge stars
 * and titles are refreshed from the scene's GameController. Buttons unpause, reload the scene,
 * toggle the controls panel or return to MainMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{


	Canvas PauseCanvas;
	[HideInInspector]
	public bool paused = false;

	public GameObject Controls;
    [Header("Levels")]
	public List<string> levelOrder;
    [ReadOnly]
    public int levelCount = 0;

    [Header("Challenge")]
    [ReadOnly]
    public ChallengeManager.Challenge m_Challenge1, m_Challenge2;
    public Text ChallengeName1, ChallengeName2, ChallengeName3;
    public GameObject ChallengeStar1, ChallengeStar2, ChallengeStar3;
    /// <summary>
    /// Set back to true on every unpaused frame, so the pause sound plays once at the start of each
    /// pause rather than on every paused frame.
    /// </summary>
    bool oneTime;

	public static GameObject globalOptionMenu = null;

	private void Awake()
	{
		if (globalOptionMenu == null)
		{
			globalOptionMenu = this.gameObject;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start ()
	{
		PauseCanvas = GameObject.Find("PauseCanvas").GetComponent<Canvas>();
        PauseCanvas.enabled = false;
    }
	
	// Update is called once per frame
	void Update ()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneManager.GetActiveScene().name != "MainMenu")
            {
                paused = !paused;
            }

        }

        if (paused)
        {
            // While paused, scaled time stops, which also halts WaitForSeconds waits and anything
            // driven by Time.deltaTime.
            Time.timeScale = 0f;
            if (oneTime)
            {
                this.GetComponent<AudioSource>().PlayOneShot(this.GetComponent<AudioSource>().clip);
                oneTime = false;
            }
			PauseCanvas.enabled = true;
		}

		if (!paused)
		{
            oneTime = true;
			Time.timeScale = 1;
            this.GetComponent<AudioSource>().Stop();
			PauseCanvas.enabled = false;
		}

        Challenge();
	}

    public void onClickResume()
    {
        paused = false;
    }

    public void onClickRetry()
    {
        // This object survives the reload, and clearing paused lets the next Update restore
        // timeScale to 1.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        paused = false;
    }

    public void onClickControls()
    {
        if (!Controls.activeSelf) 
        {
            Controls.SetActive(true);
        }
        else if (Controls.activeSelf)
        {
            Controls.SetActive(false);
        }
    }

    public void onClickMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
        paused = false;
    }

    private void Challenge()
    {
        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            // Runs every frame outside MainMenu. Each such scene therefore needs an object named
            // GameController whose ChallengeManager holds at least two challenges.
            GameObject gC = GameObject.Find("GameController");
            ChallengeManager challenge = gC.GetComponent<ChallengeManager>();
            this.m_Challenge1 = challenge.m_Challenges[0];
            this.m_Challenge2 = challenge.m_Challenges[1];

            ChallengeStar1.SetActive(challenge.levelCompleted);
            ChallengeStar2.SetActive(m_Challenge1.isCompleted);
            ChallengeStar3.SetActive(m_Challenge2.isCompleted);

            ChallengeName2.text = m_Challenge1.ChallengeTitle;
            ChallengeName3.text = m_Challenge2.ChallengeTitle;
        }
    }
}
