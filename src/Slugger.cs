/*
 * Runs a turret that, while its parent TourSpotManager is active, keeps one slug object as a
 * child. It feeds that slug the tier's damage, slow and radius, plus the prisoners inside this
 * trigger. Start copies the stats for the current TierLevel, Update spawns the slug once per
 * activation and plays sound 0, and deactivation destroys the slug and stops the child animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class Slugger : MonoBehaviour
{
    private TourSpotManager tM;
    public GameObject slug;
    float delay = 0f;
    [ReadOnly]
    public int damage;
    [ReadOnly]
    public float slow;
    [ReadOnly]
    public float damageRadius;

    GameObject go;
    private bool oneTime = false;

    [ReadOnly]
    public List<GameObject> target = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        // Requires a parent with a TourSpotManager. If TierLevel matches none of the three tiers,
        // the stats stay at zero.
        tM = transform.parent.GetComponent<TourSpotManager>();
        if (tM.TierLevel == TourSpotManager.Tier.FirstTier)
        {
            this.damage = tM.ThisTurret.m_Tier1.Damage;
            this.slow = tM.ThisTurret.m_Tier1.Slow;
            this.damageRadius = tM.ThisTurret.m_Tier1.DamageRadius;
        }
        if (tM.TierLevel == TourSpotManager.Tier.SecondTier)
        {
            this.damage = tM.ThisTurret.m_Tier2.Damage;
            this.slow = tM.ThisTurret.m_Tier2.Slow;
            this.damageRadius = tM.ThisTurret.m_Tier2.DamageRadius;
        }
        if (tM.TierLevel == TourSpotManager.Tier.ThirdTier)
        {
            this.damage = tM.ThisTurret.m_Tier3.Damage;
            this.slow = tM.ThisTurret.m_Tier3.Slow;
            this.damageRadius = tM.ThisTurret.m_Tier3.DamageRadius;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (tM.isActive)
        {
            if (tM.TierLevel == TourSpotManager.Tier.FirstTier)
            {
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animation>().enabled = true;
            }
            if (tM.TierLevel == TourSpotManager.Tier.SecondTier)
            {
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animation>().enabled = true;
            }
            if (tM.TierLevel == TourSpotManager.Tier.ThirdTier)
            {
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animation>().enabled = true;
            }
            // oneTime limits spawning to one slug per active period. It is cleared while the spot
            // is inactive, so the next activation spawns a fresh slug.
            if (!oneTime)
            {
                go = Instantiate(slug, transform.position, Quaternion.Euler(45, 0, 0));
                AddSound a = GetComponent<AddSound>();
                a.PlaySound(0);
                this.oneTime = true;
            }

            // The stats are reapplied every frame, so changes to these fields reach the live slug.
            go.transform.parent = gameObject.transform;
            go.GetComponent<SlugAtk>().Damage = this.damage;
            go.GetComponent<SlugAtk>().Slow = this.slow;
            go.GetComponent<SlugAtk>().damageRadius = this.damageRadius;
            // The assignment hands the slug this same list object, so later additions and removals
            // here are visible to it. With no targets, the loop body never runs and the slug does
            // not receive the list yet.
            for (int i = 0; i < target.Count; i++)
            {
                go.GetComponent<SlugAtk>().target = this.target;
            }
        }
        else
        {
            if (tM.TierLevel == TourSpotManager.Tier.FirstTier)
            {
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animation>().enabled = false;
            }
            if (tM.TierLevel == TourSpotManager.Tier.SecondTier)
            {
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animation>().enabled = false;
            }
            if (tM.TierLevel == TourSpotManager.Tier.ThirdTier)
            {
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animation>().enabled = false;
            }
            // Runs on every inactive frame, not just the frame the spot turns off.
            Destroy(go);
            oneTime = false;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Prisoner")
        {
            // The Contains check keeps each prisoner in the list only once, even though
            // OnTriggerStay fires repeatedly while it stays inside.
            if (!target.Contains(other.gameObject))
            {
                target.Add(other.gameObject);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (target.Contains(other.gameObject)) {
            target.Remove(other.gameObject);
        }
    }

}
