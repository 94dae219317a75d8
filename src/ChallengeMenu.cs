/*
 * Keeps per-level challenge and completion flags and shows them on the level select screen. Every
 * frame, Update reads the active scene name. In MainMenu it writes the two challenge descriptions
 * and sets three star objects on the GameLoader's LevelManager for the level picked by PauseMenu's
 * levelCount. In a gameplay scene it copies the GameController's ChallengeManager flags into that
 * level's fields. Flags are only ever set to true here, so a later failed attempt never clears
 * progress while this component lives. The stored flags reach the menu only if this same component
 * is still alive when MainMenu loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChallengeMenu : MonoBehaviour {

    Scene scene;
     /// <summary>
     /// PauseMenu on the same GameObject; its levelCount selects which level's text and stars the
     /// menu shows.
     /// </summary>
     PauseMenu pM;

    /// <summary>
    /// In each level group, the ReadOnly bools mirror ChallengeManager state, while the Description
    /// strings are set in the inspector and shown as the challenge text.
    /// </summary>
    [Header("Tuto1")]
    [ReadOnly] public bool Tuto1Chal1;    
    public string Tuto1Chal1Description;
    [ReadOnly] public bool Tuto1Chal2;
    public string Tuto1Chal2Description;
    [ReadOnly] public bool Tuto1Completed;

    [Header("Level1")]
    [ReadOnly] public bool Level1Chal1;   
    public string Level1Chal1Description;
    [ReadOnly] public bool Level1Chal2;
    public string Level1Chal2Description;
    [ReadOnly] public bool Level1Completed;

    [Header("Level2")]
    [ReadOnly] public bool Level2Chal1;   
    public string Level2Chal1Description;
    [ReadOnly] public bool Level2Chal2;
    public string Level2Chal2Description;
    [ReadOnly] public bool Level2Completed;

    [Header("Level3")]
    [ReadOnly] public bool Level3Chal1;
    public string Level3Chal1Description;
    [ReadOnly] public bool Level3Chal2;
    public string Level3Chal2Description;
    [ReadOnly] public bool Level3Completed;

    [Header("Level4")]
    [ReadOnly] public bool Level4Chal1;
    public string Level4Chal1Description;
    [ReadOnly] public bool Level4Chal2;
    public string Level4Chal2Description;
    [ReadOnly] public bool Level4Completed;

    [Header("Level5")]
    [ReadOnly] public bool Level5Chal1;
    public string Level5Chal1Description;
    [ReadOnly] public bool Level5Chal2;
    public string Level5Chal2Description;
    [ReadOnly] public bool Level5Completed;

    [Header("Level6")]
    [ReadOnly] public bool Level6Chal1;
    public string Level6Chal1Description;
    [ReadOnly] public bool Level6Chal2;
    public string Level6Chal2Description;
    [ReadOnly] public bool Level6Completed;

    void Start ()
    {
        pM = GetComponent<PauseMenu>();

    }
	
	void Update ()
    {
        // Fetched every frame because the active scene changes as levels load.
        scene = SceneManager.GetActiveScene();

        if (scene.name == "MainMenu")
        {
            // Looked up by name every frame, so the menu scene needs an active GameLoader object
            // with a LevelManager component.
            LevelManager lM = GameObject.Find("GameLoader").GetComponent<LevelManager>();

            // levelCount 0 is the tutorial and 1 through 6 select the Level1 to Level6 fields; any
            // other value leaves the texts and stars as they were.
            if (pM.levelCount == 0)
            {
                lM.Challenge1.text = Tuto1Chal1Description;
                lM.Challenge2.text = Tuto1Chal2Description;

                // Star1 shows level completion, Star2 the first challenge and Star3 the second,
                // each set independently of the others.
                lM.Star1.SetActive(Tuto1Completed);
                lM.Star2.SetActive(Tuto1Chal1);
                lM.Star3.SetActive(Tuto1Chal2);
            }

            if (pM.levelCount == 1)
            {
                lM.Challenge1.text = Level1Chal1Description;
                lM.Challenge2.text = Level1Chal2Description;

                lM.Star1.SetActive(Level1Completed);
                lM.Star2.SetActive(Level1Chal1);
                lM.Star3.SetActive(Level1Chal2);
            }

            if (pM.levelCount == 2)
            {
                lM.Challenge1.text = Level2Chal1Description;
                lM.Challenge2.text = Level2Chal2Description;

                lM.Star1.SetActive(Level2Completed);
                lM.Star2.SetActive(Level2Chal1);
                lM.Star3.SetActive(Level2Chal2);
            }

            if (pM.levelCount == 3)
            {
                lM.Challenge1.text = Level3Chal1Description;
                lM.Challenge2.text = Level3Chal2Description;

                lM.Star1.SetActive(Level3Completed);
                lM.Star2.SetActive(Level3Chal1);
                lM.Star3.SetActive(Level3Chal2);
            }

            if (pM.levelCount == 4)
            {
                lM.Challenge1.text = Level4Chal1Description;
                lM.Challenge2.text = Level4Chal2Description;

                lM.Star1.SetActive(Level4Completed);
                lM.Star2.SetActive(Level4Chal1);
                lM.Star3.SetActive(Level4Chal2);
            }

            if (pM.levelCount == 5)
            {
                lM.Challenge1.text = Level5Chal1Description;
                lM.Challenge2.text = Level5Chal2Description;

                lM.Star1.SetActive(Level5Completed);
                lM.Star2.SetActive(Level5Chal1);
                lM.Star3.SetActive(Level5Chal2);
            }

            if (pM.levelCount == 6)
            {
                lM.Challenge1.text = Level6Chal1Description;
                lM.Challenge2.text = Level6Chal2Description;

                lM.Star1.SetActive(Level6Completed);
                lM.Star2.SetActive(Level6Chal1);
                lM.Star3.SetActive(Level6Chal2);
            }
        }

        // Each gameplay scene feeds one field group: Tuto1 to Tuto1, Tuto2 to Level1, Level4 to
        // Level2, Level2 to Level3, Level5 to Level4, Level77 to Level5 and Level6 to Level6.
        // Renaming a scene or a field group means keeping this pairing and the MainMenu branch in
        // step.
        if (scene.name == "Tuto1")
        {
            // Needs a GameController with a ChallengeManager holding at least two challenges,
            // which that class enforces through Challenge_Count.
            ChallengeManager cM = GameObject.Find("GameController").GetComponent<ChallengeManager>();

            // Only promotes to true; if the challenge later reads false, the stored flag is not
            // cleared.
            if (cM.m_Challenges[0].isCompleted)
            {
                Tuto1Chal1 = true;
            }

            if (cM.m_Challenges[1].isCompleted)
            {
                Tuto1Chal2 = true;
            }

            // levelCompleted is set by End.GoodGame when the level is won.
            if (cM.levelCompleted)
            {
                Tuto1Completed = true;
            }
        }

        if (scene.name == "Tuto2")
        {
            ChallengeManager cM = GameObject.Find("GameController").GetComponent<ChallengeManager>();

            if (cM.m_Challenges[0].isCompleted)
            {
                Level1Chal1 = true;
            }

            if (cM.m_Challenges[1].isCompleted)
            {
                Level1Chal2 = true;
            }

            if (cM.levelCompleted)
            {
                Level1Completed = true;
            }
        }

        if (scene.name == "Level4")
        {
            ChallengeManager cM = GameObject.Find("GameController").GetComponent<ChallengeManager>();

            if (cM.m_Challenges[0].isCompleted)
            {
                Level2Chal1 = true;
            }

            if (cM.m_Challenges[1].isCompleted)
            {
                Level2Chal2 = true;
            }

            if (cM.levelCompleted)
            {
                Level2Completed = true;
            }
        }

        if (scene.name == "Level2")
        {
            ChallengeManager cM = GameObject.Find("GameController").GetComponent<ChallengeManager>();

            if (cM.m_Challenges[0].isCompleted)
            {
                Level3Chal1 = true;
            }

            if (cM.m_Challenges[1].isCompleted)
            {
                Level3Chal2 = true;
            }

            if (cM.levelCompleted)
            {
                Level3Completed = true;
            }
        }

        if (scene.name == "Level5")
        {
            ChallengeManager cM = GameObject.Find("GameController").GetComponent<ChallengeManager>();

            if (cM.m_Challenges[0].isCompleted)
            {
                Level4Chal1 = true;
            }

            if (cM.m_Challenges[1].isCompleted)
            {
                Level4Chal2 = true;
            }

            if (cM.levelCompleted)
            {
                Level4Completed = true;
            }
        }

        if (scene.name == "Level77")
        {
            ChallengeManager cM = GameObject.Find("GameController").GetComponent<ChallengeManager>();

            if (cM.m_Challenges[0].isCompleted)
            {
                Level5Chal1 = true;
            }

            if (cM.m_Challenges[1].isCompleted)
            {
                Level5Chal2 = true;
            }

            if (cM.levelCompleted)
            {
                Level5Completed = true;
            }
        }

        if (scene.name == "Level6")
        {
            ChallengeManager cM = GameObject.Find("GameController").GetComponent<ChallengeManager>();

            if (cM.m_Challenges[0].isCompleted)
            {
                Level6Chal1 = true;
            }

            if (cM.m_Challenges[1].isCompleted)
            {
                Level6Chal2 = true;
            }

            if (cM.levelCompleted)
            {
                Level6Completed = true;
            }
        }
    }
}
