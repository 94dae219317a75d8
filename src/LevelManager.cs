/*
 * Drives a level-select menu. Buttons record a chosen scene name, the play button loads that scene
 * after a one-second delay, and exit quits after the same delay. Start creates the persistent
 * pause menu once per run and finds the challenge labels and stars by object name. LevelUI shows
 * one level's layout and logo, and LevelOrder passes an index to the pause menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class LevelManager : MonoBehaviour 
{
    public GameObject MainMenu;
    public GameObject UpgradeMenu;
    public GameObject LevelMenu;
    private Animator m_Anim;

    [ReadOnly]
    public string levelSelectedName;

	public GameObject pauseMenuPrefab;

    public static LevelManager Instance;

    public List<GameObject> LevelLogo;

    public List<GameObject> LevelLayout;

    [HideInInspector]
    public Text Challenge1, Challenge2;
    [HideInInspector]
    public GameObject Star1, Star2, Star3;

    bool LevelIsSelected = false;

    private void Awake()
    {
        // Each new instance replaces the static reference, so the most recently awoken manager is
        // the one others reach.
        Instance = this;
    }

	void Start () {
		// PauseMenu sets globalOptionMenu in its own Awake, so a copy is only created when none
		// has survived from an earlier scene.
		if (PauseMenu.globalOptionMenu == null)
		{
			GameObject pauseMenu = Instantiate(pauseMenuPrefab);
			DontDestroyOnLoad(pauseMenu);
		}

        this.Challenge1 = GameObject.Find("Challenge1NameMenu").GetComponent<Text>();
        this.Challenge2 = GameObject.Find("Challenge2NameMenu").GetComponent<Text>();
        Star1 = GameObject.Find("StarOn1Menu");
        Star2 = GameObject.Find("StarOn2Menu");
        Star3 = GameObject.Find("StarOn3Menu");
    }


    #region Update
    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
            Debug.Log("Exit");
        }

    }
    #endregion

    public void OnClick (string levelName)
    {
        LevelIsSelected = true;
        levelSelectedName = levelName;
    }

	public void OnClickPlayLevel()
	{
		if (LevelIsSelected)
		{
			StartCoroutine(DelayChangeLevel());
		}
	}

	public void LevelOrder(int levelOrderNumber)
	{
		PauseMenu pause = GameObject.Find("PauseMenu(Clone)").GetComponent<PauseMenu>();
        pause.levelCount = levelOrderNumber;
	}

	private IEnumerator DelayChangeLevel()
	{
		yield return new WaitForSeconds(1);
		SceneManager.LoadScene(levelSelectedName);
	}

	public void onClickExit()
	{
		StartCoroutine(DelayExit());
		Debug.Log("Delay Exit");
	}

    private IEnumerator DelayExit()
    {
        yield return new WaitForSeconds(1);
        Debug.Log("Exit");
        Application.Quit();
    }

    public void LevelUI (int levelNumber)
    {
        // LevelLogo is indexed with LevelLayout's count, so it needs at least as many entries, and
        // levelNumber must be a valid index in both lists.
        for (int i = 0; i < LevelLayout.Count; i++)
        {
            LevelLayout[i].SetActive(false);
            LevelLogo[i].SetActive(false);
        }

        LevelLayout[levelNumber].SetActive(true);
        LevelLogo[levelNumber].SetActive(true);
    }
}
