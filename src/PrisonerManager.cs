/*
 * Drives one enemy that walks a wave's waypoint path, shows a health bar over itself, and handles
 * its death and slowdown. Awake finds the wave manager and the cash machine. Start records the
 * starting HP and move speed, then aims the AI at the first waypoint of wave wM.nextWave. Each
 * Update refreshes the bar and checks for death, applies or removes the slow, re-sends the current
 * waypoint every refreshTargetDelay seconds, and moves on to the next waypoint once within 3
 * units. Nothing here lowers HP: the bar, the hit sound and the death sequence all react to
 * changes in the public HP field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class PrisonerManager : MonoBehaviour
{
    //variables
    [Header("Variables")]
    public int HP;
    /// <summary>
    /// Starting HP captured in Start; it is the denominator for the bar's fill ratio.
    /// </summary>
    private int MaxHP;
    /// <summary>
    /// HP as of the last hit check; when HP falls below it, one hit sound plays and it catches up
    /// to HP.
    /// </summary>
    private int DamageHP;
    public int moneyOnKill;
    public int ScoreOnKill;
    public int TimeLostOnEscape;

    //hpBar
    [Header("HpBar")]
    public RectTransform HpCanvas;
    public Image HpFill;
    public Text HpText;
    public Color fullHP;
    public Color midHP;
    public Color lowHP;
    //effects
    public GameObject bloodEffect;
    public GameObject bloodSprite;

    //slow
    private float cooldownRefresh;
    public float refreshTargetDelay = 1f;
    [ReadOnly]
    public bool slowed;
    [ReadOnly]
    public float slowSpeed;
    /// <summary>
    /// Agent speed before any slow; SlowSystem scales it or restores it each frame.
    /// </summary>
    private float initialSpeed;

    //behavior and autres
    private bool oneTime;
    /// <summary>
    /// Index into the current wave's waypoint array; it only increases and is clamped to the last
    /// index.
    /// </summary>
    private int currentTarget;
    private UnityStandardAssets.Characters.ThirdPerson.AICharacterControl ai;
    private WaveManager wM;
    private CashMachine cM;



    private void Awake()
    {
        wM = GameObject.Find("GameController").GetComponent<WaveManager>();
        cM = GameObject.Find("CashMachine").GetComponent<CashMachine>();
    }

    private void Start()
    {
        // The Inspector HP is therefore the maximum; DamageHP starts equal so no hit sound plays
        // on the first frame.
        MaxHP = HP;
        DamageHP = HP;
        ai = GetComponent<UnityStandardAssets.Characters.ThirdPerson.AICharacterControl>();
        // Every path lookup indexes wM.m_Waves[wM.nextWave] afresh, so if nextWave changes, the
        // enemy follows the new wave's path at the same index.
        ai.SetTarget(wM.m_Waves[wM.nextWave].DaWey[currentTarget]);
        initialSpeed = GetComponent<NavMeshAgent>().speed;
        cooldownRefresh = refreshTargetDelay;
    }

    void Update()
    {
        HPSystem();
        SlowSystem();
        float distanceToTarget = Vector3.Distance(transform.position, wM.m_Waves[wM.nextWave].DaWey[currentTarget].position);
        cooldownRefresh -= Time.deltaTime;
        if (cooldownRefresh < 0)
        {
            ai.SetTarget(wM.m_Waves[wM.nextWave].DaWey[currentTarget]);
            cooldownRefresh = refreshTargetDelay;
        }
        // Reaching a waypoint advances the index; Mathf.Min holds it at the end, e.g. with 4
        // waypoints the index stops at 3 and the enemy keeps targeting it.
        if (distanceToTarget < 3)
        {
            currentTarget = Mathf.Min(currentTarget + 1, wM.m_Waves[wM.nextWave].DaWey.Length - 1);
            ai.SetTarget(wM.m_Waves[wM.nextWave].DaWey[currentTarget]);
        }
    }

    void HPSystem()
    {
        float fillValue = HP;
        float maxValue = MaxHP;
        // Fill ratio drives a two-stage colour blend, e.g. 30 of 120 HP gives s 0.25 (low to mid
        // at 0.5), 90 of 120 gives 0.75 (mid to full at 0.5).
        float s = fillValue / maxValue;
        if (s > 0.5f)
            HpFill.color = Color.Lerp(midHP, fullHP, (s - 0.5f) * 2f);
        else
            HpFill.color = Color.Lerp(lowHP, midHP, s * 2f);

        HpText.text = "HP: " + HP;
        HpFill.fillAmount = s;

        //autolook
        if (transform.rotation.y > 0)
        {
            HpCanvas.rotation = Quaternion.Euler(70, Mathf.RoundToInt(-transform.rotation.y + 1), 0);
        }
        if (transform.rotation.y < 0)
        {
            HpCanvas.rotation = Quaternion.Euler(70, Mathf.RoundToInt(-transform.rotation.y - 1), 0);
        }

        //Death management
        if (HP <= 0)
        {
            if (!oneTime)
            {
                // Reward is capped at the machine's limit, e.g. 95 inside, MaxMoney 100 and
                // moneyOnKill 10 gives 100.
                cM.moneyInside = Mathf.Min(cM.moneyInside + moneyOnKill, cM.MaxMoney);

                //DeathAnimation
                var anim = GetComponent<Animator>();
                anim.SetBool("Dying", true);
                // The integer overload of Random.Range excludes the upper bound, so RDeath is 0 to
                // 7.
                var RDeath = Random.Range(0, 8);
                anim.SetInteger("RandomDeath", RDeath);
                //Effect
                Instantiate(bloodEffect, transform.position, transform.rotation);
                GameObject splash = Instantiate(bloodSprite, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.Euler(90, 0, 0));

                if (splash != null)
                {
                    splash.transform.RotateAround(Vector3.up, Random.value * 360f);
                }

                //Audio manager
                var sound = GetComponent<AddSound>();
                sound.PlaySound(1);
                //score
                GameManager sc = GameObject.Find("GameController").GetComponent<GameManager>();
                sc.Score += ScoreOnKill;
                ChallengeManager cm = GameObject.Find("GameController").GetComponent<ChallengeManager>();
                cm.EnemyKilled += 1;


                oneTime = true;
            }

            HpCanvas.gameObject.SetActive(false);
            // The one-second delay leaves time for the death animation before removal.
            Destroy(gameObject, 1f);
        }

        if (DamageHP > HP)
        {
            var sound = GetComponent<AddSound>();
            sound.PlayAtRandom();
            DamageHP = HP;
        }
    }

    void SlowSystem()
    {

        if (slowed)
        {
            // slowSpeed is read in tenths, e.g. slowSpeed 5 halves the agent's speed.
            GetComponent<NavMeshAgent>().speed = initialSpeed * slowSpeed / 10f;
        }
        if (!slowed)
        {
            GetComponent<NavMeshAgent>().speed = initialSpeed;
        }
    }
}
