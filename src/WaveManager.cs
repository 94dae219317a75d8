/*
 * Runs the waves as a state machine. In Counting it counts waveCountdown down and shows the timer;
 * at zero the SpawnWave coroutine (Spawning) creates the wave's prisoners one every rate seconds,
 * then switches to Waiting. Waiting polls for objects tagged Prisoner. When none remain,
 * WaveCompleted sets the next delay, adds the wave score, and either advances nextWave or switches
 * to Stopping. In Stopping, Update calls End.GoodGame every frame and, once, runs challenges and
 * adds the remaining money to the score.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WaveManager : MonoBehaviour
{
    private GameManager gM;
    private End goodGame;

    private TurretManager tM;
    /// <summary>
    /// Static, so the name suffix keeps counting across every WaveManager in the running game.
    /// </summary>
    private static int uniqueID = 0;
    private string currentScene;

    public GameObject CountDownTimer;
    public GameObject appreciationAudience;

    [System.Serializable]
    public class Wave
    {
        public string name;
        /// <summary>
        /// Only element 0 is used here, as the spawn position and rotation.
        /// </summary>
        public Transform[] DaWey;

        [Header("")]
        public GameObject[] prisoner;
        /// <summary>
        /// Seconds between spawns within the wave; delay is the countdown that follows this wave.
        /// </summary>
        public float rate;
        public float delay;

        [Header("Score")]
        public int WaveScoreAmount;
    }

    public Wave[] m_Waves;

    public enum SpawnState { Spawning, Waiting, Counting, Stopping };
    bool waveStopped;

    [HideInInspector]
    public int nextWave;
    [ReadOnly]
    public int prisonerCounter;
    [ReadOnly]
    public int CurrentWave;
    [HideInInspector]
    public float waveCountdown;
    float startCountDown;
    /// <summary>
    /// Never reset, so PrisonerIsAlive only searches after one second of Waiting has passed in
    /// total and then searches on every call.
    /// </summary>
    private float searchCountdown = 1f;
    [ReadOnly]
    public float m_waveCountdown;
    /// <summary>
    /// oneTime guards the end-of-game rewards; oneTime2 makes CountDownTimer appear only once per
    /// countdown.
    /// </summary>
    bool oneTime, oneTime2;

    [ReadOnly]
    public SpawnState state = SpawnState.Counting;

    void Start()
    {
        gM = GetComponent<GameManager>();
        // Starting at 0 makes the first wave spawn on the first Update, with no countdown shown.
        waveCountdown = 0f;
        startCountDown = waveCountdown;
        tM = GetComponent<TurretManager>();

        goodGame = GetComponent<End>();
        currentScene = SceneManager.GetActiveScene().name;

        appreciationAudience.SetActive(false);
    }

    void OnValidate()
    {
        if (m_Waves.Length == 0)
        {
            Debug.LogWarning("No waves are set up...");
        }       
    }

    private void Update()
    {
        // nextWave is zero-based; the display adds one, so index 0 shows as wave 1.
        CurrentWave = nextWave + 1;
        gM.WaveNumber.text = CurrentWave.ToString();
        m_waveCountdown = waveCountdown;
        m_waveCountdown = Mathf.RoundToInt(m_waveCountdown);

        if (state == SpawnState.Stopping)
        {
            goodGame.GoodGame();
            if (!oneTime)
            {
                GetComponent<ChallengeManager>().CheckForChallenges();
                gM.Score += tM.money;
                oneTime = true;
            }
        }

        // While prisoners remain, Update returns here, so the countdown and timer UI stay
        // untouched during a wave.
        if (state == SpawnState.Waiting)
        {
            oneTime2 = false;
            //verif si tous les ennemies mort
            if (!PrisonerIsAlive())
            {
                WaveCompleted();
                gM.pressedThisTurn = false;
            }
            else
            {
                return;
            }
        }

        if (state != SpawnState.Stopping)
        {
            // StartCoroutine runs SpawnWave up to its first yield at once, so state becomes
            // Spawning and the first prisoner appears this frame. Later frames skip the start
            // because of the Spawning check.
            if (waveCountdown <= 0)    //comme while ca execut qu une seule fois
            {
                if (state != SpawnState.Spawning)
                {
                    gM.TimerTitle.enabled = false;
                    gM.TimerText.enabled = false;
                    gM.Clock.enabled = false;
                    gM.SkipButton.gameObject.SetActive(false);
                    gM.FastForwardButton.gameObject.SetActive(true);
                    //wave suivante tous les X secondes
                    StartCoroutine(SpawnWave(m_Waves[nextWave]));
                }
            }
            else
            {
                gM.TimerTitle.enabled = true;
                gM.TimerText.enabled = true;
                gM.Clock.enabled = true;
                gM.SkipButton.gameObject.SetActive(true);
                gM.FastForwardButton.gameObject.SetActive(false);

                gM.TimerTitle.text = "Next Wave In: ";
                // Example: 75 seconds left shows "01 : 15".
                string minutes = Mathf.Floor(waveCountdown / 60).ToString("00");
                string seconds = Mathf.Floor(waveCountdown % 60).ToString("00");
                gM.TimerText.text = minutes + " : " + seconds;
                // startCountDown holds the delay this countdown started from.
                gM.Clock.fillAmount = waveCountdown / startCountDown;

                if (currentScene == "Tuto1")
                {
                    TutorielManager tm = TutorielManager.Instance;
                    // At these tutorial steps the whole Update returns, which freezes the
                    // countdown and also skips the CountDownTimer check below.
                    if (tm != null)
                        if (tm.EtapeCurent == 6  || tm.EtapeCurent == 7 || tm.EtapeCurent == 8 || tm.EtapeCurent == 9 || tm.EtapeCurent == 10 || tm.EtapeCurent == 11 || tm.EtapeCurent == 13 || tm.EtapeCurent == 14 || tm.EtapeCurent == 15)
                        return; 

                    waveCountdown -= Time.deltaTime;
                }

                if (currentScene != "Tuto1")
                {
                    waveCountdown -= Time.deltaTime;
                }
            }

        }

        // Fires once when under three seconds remain; it is re-armed only when a new Waiting phase
        // resets oneTime2.
        if(waveCountdown < 3 && state == SpawnState.Counting && !oneTime2)
        {
            Instantiate(CountDownTimer);
            oneTime2 = true;
        }
    }

    void WaveCompleted()
    {
        state = SpawnState.Counting;
        // The delay comes from the wave just finished, read before nextWave is advanced, and is
        // kept as the full clock.
        waveCountdown = m_Waves[nextWave].delay;
        startCountDown = waveCountdown;

        // Level2 flips its door at the end of every wave.
        if(currentScene == "Level2")
        {
            FlippingDoor.Instance.FlippingSides();
        }

        // Tutorial steps 5 and 12 move on to 6 and 13 when a wave ends.
        if (currentScene == "Tuto1")
        {
            TutorielManager tm = TutorielManager.Instance;
            if (tm != null)
                if (tm.EtapeCurent == 5)
                    tm.EtapeCurent = 6;

            if (tm != null)
                if (tm.EtapeCurent == 12)
                    tm.EtapeCurent = 13;
        }

        // The finished wave's score is added; on the last wave the game stops.
        gM.Score += m_Waves[nextWave].WaveScoreAmount;
        // Example: with three waves and nextWave at 2, 3 > 2, so the game stops instead of
        // advancing.
        if (nextWave + 1 > m_Waves.Length - 1)
        {
            state = SpawnState.Stopping;
        }
        else
        {
            nextWave++;
            // Shows the audience object for two seconds between waves.
            StartCoroutine(ApparitionAudience());
        }
    }

    bool PrisonerIsAlive()
    {
        // Reports alive until the search runs and finds no Prisoner-tagged object.
        searchCountdown -= Time.deltaTime;
        if(searchCountdown <= 0f)
        {
            if (GameObject.FindGameObjectWithTag("Prisoner") == null)
            {
                return false;
            }
        }

        return true;
    }

    IEnumerator SpawnWave(Wave _wave)
    {
        state = SpawnState.Spawning;

        //spawn
        for (int i = 0; i < _wave.prisoner.Length; i++)
        {
            // prisonerCounter rises with i and is reset after the loop, so it indexes the same
            // entry as i.
            SpawnPrisoner(_wave.prisoner[prisonerCounter]);
            prisonerCounter++;
            // The wait also follows the last spawn, so Waiting begins rate seconds after the final
            // prisoner.
            yield return new WaitForSeconds(_wave.rate);
        }

        prisonerCounter = 0;
        state = SpawnState.Waiting;

        yield break;
    }

    void SpawnPrisoner(GameObject _prisoner)
    {
        // Uses nextWave's first waypoint, which is the wave being spawned because nextWave only
        // advances in WaveCompleted.
        GameObject _sEnemy = Instantiate(_prisoner, m_Waves[nextWave].DaWey[0].position, m_Waves[nextWave].DaWey[0].rotation);
        // The suffix keeps spawned names distinct, e.g. "Guard(Clone)_0", then "_1".
        _sEnemy.name = _sEnemy.name + "_" + uniqueID;
        uniqueID++;
    }

    IEnumerator ApparitionAudience()
    {
        appreciationAudience.SetActive(true);
        yield return new WaitForSeconds(2);
        appreciationAudience.SetActive(false);
    }
}
