/*
 * Tracks two inspector-configured level challenges and marks each one completed when its condition
 * holds in the current scene. Every frame, Update re-scans tagged objects for prisoners and the
 * five turret types, sums the turret count and runs the UseAllTurrets check. The other six checks
 * run only on the first call to CheckForChallenges, because oneTime then blocks every later call.
 * Each check loops over m_Challenges, acts only on entries whose m_Variantes matches it, and only
 * ever sets isCompleted to true, so a challenge stays completed once met. Tour spot managers are
 * gathered once in Start and read by the two tier checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChallengeManager : MonoBehaviour {

    /// <summary>
    /// Fixes the challenge array length at two; End and ChallengeMenu read m_Challenges[0] and [1]
    /// directly, so they rely on this size.
    /// </summary>
    static readonly int Challenge_Count = 2;

    /// <summary>
    /// One challenge entry, serialized so it can be edited in the inspector. Only the field under
    /// the header matching m_Variantes is read, e.g. MoneyToHave only for HaveMoneyAmount;
    /// UpgradeToTier3 and UseAllTurrets read none of them.
    /// </summary>
    [Serializable]
    public class Challenge
    {
        public string ChallengeTitle;       
        [ReadOnly] public bool isCompleted;
        public Variante m_Variantes;
        [Header("UpgradeXTurretToTier3")]
        public Turrets m_TurretsToUpgrade;
        [Header("KillXNumberOfEnemy")]
        public int EnemyToKill;
        [Header("HaveXNumberOfTurrets")]
        public int NumberOfTurretsToHave;
        [Header("HaveTheseTurrets")]
        public Turrets[] m_TurretsToBuild;
        [Header("MoneyToHave")]
        public int MoneyToHave;
    }

    /// <summary>
    /// UpgradeXTurretToTier3 compares these names as text against the turret's Name, e.g.
    /// Turrets.Sonyc becomes "Sonyc", so a turret's Name must match the enum name exactly.
    /// </summary>
    public enum Turrets
    {
        MichelineGun,
        BombaSkrat,
        VoltAge,
        Sonyc,
        Slugger
    }

    public enum Variante
    {
        UpgradeToTier3,
        UpgradeXTurretToTier3,
        KillXNumberOfEnemy,
        HaveTheseTurrets,
        HaveXNumberOfTurrets,
        UseAllTurrets,
        HaveMoneyAmount
    }  

    public Challenge[] m_Challenges = new Challenge[Challenge_Count];

    /// <summary>
    /// Runs in the editor when inspector values change. Resizing back to Challenge_Count keeps the
    /// leading entries up to that length and drops any extra ones.
    /// </summary>
    void OnValidate()
    {
        if (m_Challenges.Length != Challenge_Count)
        {
            Debug.LogWarning("Don't change the 'traps' field's array size! Change the static size in the RessourceMaker code instead");
            Array.Resize<Challenge>(ref m_Challenges, Challenge_Count);
        }
    }

    [Header("Variables")]
    [ReadOnly] public GameObject[] tourSpot;    
    [ReadOnly] public GameObject[] prisoners;   

    /// <summary>
    /// Filled once in Start with one entry per TourSpot-tagged object found at that moment; tour
    /// spots that appear later are not included.
    /// </summary>
    [ReadOnly] public List<TourSpotManager> tourSpotManager;

    [ReadOnly] public GameObject[] michelineGuns;
    [ReadOnly] public GameObject[] bombaSkrat;
    [ReadOnly] public GameObject[] sonyc;
    [ReadOnly] public GameObject[] voltAge;
    [ReadOnly] public GameObject[] slugger;

    [HideInInspector] public bool levelCompleted;
    [ReadOnly] public int EnemyKilled;
    [ReadOnly] public int NumberOfTurrets;

    /// <summary>
    /// Set by UseAllTurrets and never cleared, so each turret type only has to have existed at some
    /// point, not all at the same time.
    /// </summary>
    bool usedMichelineGun;
    bool usedBombaSkrat;
    bool usedSonyc;
    bool usedVoltAge;
    bool usedSlugger;

    /// <summary>
    /// Makes CheckForChallenges evaluate its checks a single time.
    /// </summary>
    bool oneTime;
    int TempChecker;

    void Start ()
    {
        tourSpot = GameObject.FindGameObjectsWithTag("TourSpot");

        for (int a = 0; a < tourSpot.Length; a++)
        {
            tourSpotManager.Add(tourSpot[a].GetComponent<TourSpotManager>());
        }
    }

    void Update()
    {
        // Rebuilt every frame so the arrays follow turrets as they are built or removed;
        // FindGameObjectsWithTag returns only active objects.
        prisoners = GameObject.FindGameObjectsWithTag("Prisoner");        
        michelineGuns = GameObject.FindGameObjectsWithTag("MichelineGun");
        bombaSkrat = GameObject.FindGameObjectsWithTag("BombaSkrat");
        sonyc = GameObject.FindGameObjectsWithTag("Sonyc");
        voltAge = GameObject.FindGameObjectsWithTag("VoltAge");
        slugger = GameObject.FindGameObjectsWithTag("Slugger");

        // Example: 2 MichelineGun, 1 Sonyc and 3 Slugger objects give NumberOfTurrets 6.
        NumberOfTurrets = michelineGuns.Length + bombaSkrat.Length + sonyc.Length + voltAge.Length + slugger.Length;

        // Unlike the other checks, this runs every frame, so each turret type is recorded whenever
        // it is present.
        UseAllTurrets();
    }

    public void CheckForChallenges()
    {
        // Only the first call evaluates; a challenge not met at that moment is never rechecked by
        // this method.
        if (!oneTime)
        {
            UpgradeToTier3();
            UpgradeXTurretToTier3();
            KillXNumberOfEnemy();                     
            HaveTheseTurrets();
            HaveXNumberOfTurrets();            
            HaveMoneyAmount();
            oneTime = true;
        }          
    }

    void UpgradeToTier3()
    {        
        // Any single tour spot at ThirdTier completes every UpgradeToTier3 challenge.
        for (int i = 0; i < tourSpotManager.Count; i++)
        {
            if (tourSpotManager[i].TierLevel == TourSpotManager.Tier.ThirdTier)
            {
                for (int j = 0; j < m_Challenges.Length; j++)
                {
                    if (m_Challenges[j].m_Variantes == Variante.UpgradeToTier3)
                    {
                        m_Challenges[j].isCompleted = true;
                    }
                }
            }
        }
    }

    void UpgradeXTurretToTier3()
    {
        
        for (int i = 0; i < m_Challenges.Length; i++)
        {
            if (m_Challenges[i].m_Variantes == Variante.UpgradeXTurretToTier3)
            {
                for (int j = 0; j < tourSpotManager.Count; j++)
                {
                    // One tour spot at ThirdTier whose turret Name equals the enum text of
                    // m_TurretsToUpgrade is enough to complete the challenge.
                    if (tourSpotManager[j].TierLevel == TourSpotManager.Tier.ThirdTier && tourSpotManager[j].ThisTurret.Name == m_Challenges[i].m_TurretsToUpgrade.ToString())
                    {
                        m_Challenges[i].isCompleted = true;                        
                    }
                }
            }
        }
    }

    void KillXNumberOfEnemy()
    {       
        for (int i = 0; i < m_Challenges.Length; i++)
        {
            if (m_Challenges[i].m_Variantes == Variante.KillXNumberOfEnemy)
            {
                // Uses >=, so an EnemyToKill of 0 completes as soon as this check runs;
                // EnemyKilled is not incremented anywhere in this class.
                if (EnemyKilled >= m_Challenges[i].EnemyToKill)
                {
                    m_Challenges[i].isCompleted = true;
                }
            }
        }
    }

    /// <summary>
    /// TempChecker counts each challenge from zero. Duplicate entries in m_TurretsToBuild each count
    /// when that type is present.
    /// </summary>
    void HaveTheseTurrets()
    {
        for (int a = 0; a < m_Challenges.Length; a++)
        {
            if (m_Challenges[a].m_Variantes == Variante.HaveTheseTurrets)
            {
                TempChecker = 0;
                // An empty list only logs a warning and leaves the challenge incomplete.
                if (m_Challenges[a].m_TurretsToBuild.Length > 0)
                {
                    for (int i = 0; i < m_Challenges[a].m_TurretsToBuild.Length; i++)
                    {            
                        if (m_Challenges[a].m_TurretsToBuild[i] == Turrets.MichelineGun && michelineGuns.Length > 0)
                        {
                            TempChecker++;
                        }

                        if (m_Challenges[a].m_TurretsToBuild[i] == Turrets.BombaSkrat && bombaSkrat.Length > 0)
                        {
                            TempChecker++;
                        }

                        if (m_Challenges[a].m_TurretsToBuild[i] == Turrets.VoltAge && voltAge.Length > 0)
                        {
                            TempChecker++;
                        }

                        if (m_Challenges[a].m_TurretsToBuild[i] == Turrets.Sonyc && sonyc.Length > 0)
                        {
                            TempChecker++;
                        }

                        if (m_Challenges[a].m_TurretsToBuild[i] == Turrets.Slugger && slugger.Length > 0)
                        {
                            TempChecker++;
                        }

                        // Checked after every entry, but TempChecker reaches the list length only
                        // once every entry has matched, e.g. [Sonyc, Slugger] with no Sonyc built
                        // ends at 1 of 2.
                        if (TempChecker == m_Challenges[a].m_TurretsToBuild.Length)
                        {
                            m_Challenges[a].isCompleted = true;
                        }
                    }
                }

                else
                {
                    Debug.LogWarning("No turrets have been set up for this challenge variante");
                }
            }
        }
    }

    void HaveXNumberOfTurrets()
    {
        for (int a = 0; a < m_Challenges.Length; a++)
        {
            if (m_Challenges[a].m_Variantes == Variante.HaveXNumberOfTurrets)
            {
                // Compares against the total of all five turret types summed in Update.
                if (NumberOfTurrets >= m_Challenges[a].NumberOfTurretsToHave)
                {
                    m_Challenges[a].isCompleted = true;
                }
            }
        }    
    }

    void UseAllTurrets()
    {
        for (int i = 0; i < m_Challenges.Length; i++)
        {
            if (m_Challenges[i].m_Variantes == Variante.UseAllTurrets)
            {
                if (michelineGuns.Length > 0)
                {
                    usedMichelineGun = true;
                }

                if (bombaSkrat.Length > 0)
                {
                    usedBombaSkrat = true;
                }

                if (voltAge.Length > 0)
                {
                    usedVoltAge = true;
                }

                if (sonyc.Length > 0)
                {
                    usedSonyc = true;
                }

                if (slugger.Length > 0)
                {
                    usedSlugger = true;
                }
            }

            // Completion needs all five flags, which may have been set in different frames.
            if (m_Challenges[i].m_Variantes == Variante.UseAllTurrets && usedMichelineGun && usedBombaSkrat && usedSonyc && usedVoltAge && usedSlugger)
            {
                m_Challenges[i].isCompleted = true;
            }
        }
    }

    void HaveMoneyAmount()
    {
        for (int a = 0; a < m_Challenges.Length; a++)
        {
            if (m_Challenges[a].m_Variantes == Variante.HaveMoneyAmount)
            {
                // Reads money from the TurretManager on the same GameObject; e.g. money 500 meets
                // a MoneyToHave of 500.
                if (GetComponent<TurretManager>().money >= m_Challenges[a].MoneyToHave)
                {
                    m_Challenges[a].isCompleted = true;
                }
            }
        }
    }
}
