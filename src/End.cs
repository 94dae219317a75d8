/*
 * Shows the win or loss screen and the star rating for a level, and freezes play when the level
 * ends. Start caches the two panels before hiding them, and Update lights stars from the
 * ChallengeManager on the same GameObject. GameOver and GoodGame each call StopGame and show their
 * panel, and whichever comes first blocks the other through winProof and lossProof.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class End : MonoBehaviour {

    GameObject UIGameOver;
    GameObject UIGameVictory;
    public GameObject[] uIStars;

    ChallengeManager chalM;

    bool winProof;
    bool lossProof;

    void Start()
    {
        // Found by name before being deactivated, because GameObject.Find does not return inactive
        // objects, so the references must be cached here.
        UIGameOver = GameObject.Find("GameOver");
        UIGameVictory = GameObject.Find("Victory");
        UIGameOver.SetActive(false);
        UIGameVictory.SetActive(false);

        uIStars[0].SetActive(false);
        uIStars[1].SetActive(false);
        uIStars[2].SetActive(false);

        chalM = GetComponent<ChallengeManager>();
    }

    void Update()
    {
        if (chalM.levelCompleted)
        {
            uIStars[0].SetActive(true);
        }

        // Stars count completed challenges rather than which ones: either challenge alone lights
        // uIStars[1], and both together light uIStars[1] and [2].
        if (chalM.m_Challenges[0].isCompleted)
        {
            uIStars[1].SetActive(true);
        }

        if (chalM.m_Challenges[1].isCompleted && !chalM.m_Challenges[0].isCompleted) 
        {
            uIStars[1].SetActive(true);
        }

        if (chalM.m_Challenges[1].isCompleted && chalM.m_Challenges[0].isCompleted)
        {
            uIStars[1].SetActive(true);
            uIStars[2].SetActive(true);
        }
    }


    public void GameOver()
    {
        if (!winProof)
        {
            StopGame();
            UIGameOver.SetActive(true);
            lossProof = true;
        }
    }

    public void GoodGame()
    {
        if (!lossProof)
        {
            StopGame();
            // Marks the level as won, so ChallengeMenu can store it and Update keeps star 0 lit.
            GetComponent<ChallengeManager>().levelCompleted = true;            
            UIGameVictory.SetActive(true);
            uIStars[0].SetActive(true);
            winProof = true;
        }
    }

    /// <summary>
    /// Deactivates every TourSpot and Unit object, then stops the GameController's music, waves,
    /// units and turrets; objects that are already inactive are not found and stay as they are.
    /// </summary>
    void StopGame()
    {
        GameObject[] t_Spot = GameObject.FindGameObjectsWithTag("TourSpot");
        GameObject[] unit = GameObject.FindGameObjectsWithTag("Unit");
        GameObject GameController = GameObject.Find("GameController");
        GameObject CashMachine = GameObject.Find("CashMachine");
        GameObject Exit = GameObject.Find("Exit");
        
        if (!Application.isEditor)
        {
            GameObject PauseMenu = GameObject.Find("PauseMenu(Clone)");
        }

        for (int i = 0; i < t_Spot.Length; i++)
        {
            t_Spot[i].SetActive(false);
        }

        for (int j = 0; j < unit.Length; j++)
        {
            unit[j].SetActive(false);
        }

        GameController.GetComponent<AudioSource>().Stop();
        GameController.GetComponent<WaveManager>().enabled = false;
        GameController.GetComponent<UnitManager>().enabled = false;        
        GameController.GetComponent<TurretManager>().enabled = false;                
    }
}
