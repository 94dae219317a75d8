/*
 * Counts the level timer down, shows it as "mm : ss", ends the game when it reaches zero, and
 * takes time off when an object tagged Prisoner enters this object's trigger. Awake publishes the
 * instance in Instance, and ActivateTimer and DeactivateTimer toggle whether time passes. In the
 * scene named "Tuto1", the clock runs only at tutorial steps 5 and 12, or whenever no tutorial
 * manager exists.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class TimerManager : MonoBehaviour
{
    //variables
    private Text timerTxt;

    public float Timer = 600f;
    private End end;

    private bool timerStoped;

    public static TimerManager Instance;
    private string currentScene;

    public GameObject TimeLoss;


    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        timerTxt = GameObject.Find("Timer").GetComponent<Text>();
        end = GameObject.Find("GameController").GetComponent<End>();
        currentScene = SceneManager.GetActiveScene().name;
    }

    void Update()
    {
        // DeactivateTimer stops the countdown until ActivateTimer.
        float elapsed = timerStoped ? 0f : Time.deltaTime;
        // In the tutorial scene, a tutorial still at step 0 is moved to step 1 by the first
        // Update.
        if (currentScene == "Tuto1")
        {
            if(TutorielManager.Instance != null)
            {
                if(TutorielManager.Instance.EtapeCurent == 0)
                {
                    TutorielManager.Instance.EtapeCurent = 1;
                }
            }
            TutorielManager refTuto = TutorielManager.Instance;

            if (refTuto != null)
            {
                if(refTuto.EtapeCurent == 5 || refTuto.EtapeCurent == 12)
                {
                    Timer -= elapsed;
                }
            }
            if(refTuto == null)
            {
                Timer -= elapsed;
            }

        }
        else
        {
            Timer -= elapsed;
        }
        // Clamped to zero, and GameOver is called again on every frame that the timer stays at
        // zero.
        if (Timer <= 0)
        {
            Timer = 0;
            end.GameOver();
        }
        // Example: 125.7 seconds displays as "02 : 05".
        string minutes = Mathf.Floor(Timer / 60).ToString("00");
        string secondes = Mathf.Floor(Timer % 60).ToString("00");
        timerTxt.text = minutes + " : " + secondes;
    }

    public void ActivateTimer()
    {
        timerStoped = false;
    }
    public void DeactivateTimer()
    {
        timerStoped = true;
    }

    /// <summary>
    /// An escaping prisoner costs its TimeLostOnEscape seconds, shown as "- N s" on a spawned
    /// TimeLoss object, and is then destroyed; the timer may go below zero here until the next
    /// Update clamps it.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Prisoner")
        {
            GameObject smoky = Instantiate(TimeLoss);
            smoky.transform.GetChild(0).GetComponent<Text>().text = "- " + other.gameObject.GetComponent<PrisonerManager>().TimeLostOnEscape.ToString() + " s";

            Timer -= other.gameObject.GetComponent<PrisonerManager>().TimeLostOnEscape;
            var sound = GetComponent<AddSound>();
            sound.PlaySound(0);
            Destroy(other.gameObject);
        }
    }
}
