/*
 * Fires chaining volt shots at a single prisoner while the parent TourSpotManager is active. Start
 * copies the current tier's stats and sizes the SphereCollider trigger to the tier radius, which
 * sets the range for picking a target. Update counts time and, once the delay passes fireRate,
 * spawns a VoltShot carrying the damage, chain count, damage reduction and that target.
 */
using System.Collections.Generic;
using UnityEngine;

public class VoltAge : MonoBehaviour
{
    public GameObject VoltShotPrefab;
    public Transform bulletSpawn;
    public GameObject effect;
    [ReadOnly]
    public int damage;
    [ReadOnly]
    public float fireRate;
    [ReadOnly]
    public int numberOfTarget;
    [ReadOnly]
    public int damageReduction;

    private float delay = 0;
    private float radius;

    private TourSpotManager tM;

    [ReadOnly]
    public List<GameObject> target = new List<GameObject>();
    // Use this for initialization
    void Start()
    {
        tM = transform.parent.GetComponent<TourSpotManager>();
        if (tM.TierLevel == TourSpotManager.Tier.FirstTier)
        {
            this.damage = tM.ThisTurret.m_Tier1.Damage;
            this.numberOfTarget = tM.ThisTurret.m_Tier1.NumberOfTarget;
            this.fireRate = tM.ThisTurret.m_Tier1.Speed;
            this.radius = tM.ThisTurret.m_Tier1.Radius;
            this.damageReduction = tM.ThisTurret.m_Tier1.DamageReduction;
        }
        if (tM.TierLevel == TourSpotManager.Tier.SecondTier)
        {
            this.damage = tM.ThisTurret.m_Tier2.Damage;
            this.numberOfTarget = tM.ThisTurret.m_Tier2.NumberOfTarget;
            this.fireRate = tM.ThisTurret.m_Tier2.Speed;
            this.radius = tM.ThisTurret.m_Tier2.Radius;
            this.damageReduction = tM.ThisTurret.m_Tier2.DamageReduction;
        }
        if (tM.TierLevel == TourSpotManager.Tier.ThirdTier)
        {
            this.damage = tM.ThisTurret.m_Tier3.Damage;
            this.numberOfTarget = tM.ThisTurret.m_Tier3.NumberOfTarget;
            this.fireRate = tM.ThisTurret.m_Tier3.Speed;
            this.radius = tM.ThisTurret.m_Tier3.Radius;
            this.damageReduction = tM.ThisTurret.m_Tier3.DamageReduction;
        }
        GetComponent<SphereCollider>().radius = radius;
    }

    // Update is called once per frame
    void Update()
    {
        // The effect object is shown exactly while the spot is active, whether or not a target
        // exists.
        effect.SetActive(tM.isActive);
        if (target.Count > 0 && tM.isActive)
        {
            // delay grows only while a target exists and the spot is active, and it keeps its
            // value otherwise. With fireRate 1.5, a shot leaves on the first frame after 1.5
            // accumulated seconds, and the count then restarts at zero.
            delay += Time.deltaTime;
            if (delay > fireRate)
            {
                GameObject go = Instantiate(VoltShotPrefab, bulletSpawn.position, bulletSpawn.rotation);
                AddSound a = GetComponent<AddSound>();
                a.PlaySound(0); 
                go.GetComponent<VoltShot>().damage = damage;
                go.GetComponent<VoltShot>().numberOfTarget = numberOfTarget;
                go.GetComponent<VoltShot>().damageReduction = damageReduction;
                go.GetComponent<VoltShot>().firstTarget = target[0];
                delay = 0;

            }
            // A destroyed prisoner compares equal to null in Unity, so this frees the slot for the
            // next prisoner. A shot fired on that same frame gets a null firstTarget and removes
            // itself in its Start.
            if (target[0] == null)
            {
                target.Remove(target[0]);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Prisoner")
        {
            // Count < 1 caps the list at one prisoner, so target[0] is the one being shot.
            if (!target.Contains(other.gameObject) && target.Count < 1)
            {
                target.Add(other.gameObject);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (target.Contains(other.gameObject))
        {
            target.Remove(other.gameObject);
        }
    }
}
