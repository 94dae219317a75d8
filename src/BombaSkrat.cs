/*
 * Runs a turret that lobs area-damage shells at prisoners. Start copies damage, target count, fire
 * interval, detection radius and blast radius from the tier data of the parent TourSpotManager,
 * then sizes its own sphere trigger to the detection radius. The trigger callbacks keep
 * prisonersAffected as the prisoners currently in range. While that list is non-empty and the spot
 * is active, Update accumulates time and fires a MassiveDmg shell when the interval passes, and
 * each frame it turns the Rotator toward the prisoner that ChooseTarget picks.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombaSkrat : MonoBehaviour
{

    public GameObject bullet;
    public Transform bulletSpawn;
    public GameObject Rotator;

    [ReadOnly]
    public int damage;
    [ReadOnly]
    public int numberOfTarget;
    [ReadOnly]
    public float fireRate;
    [ReadOnly]
    public float damageRadius;
    [ReadOnly]
    public List<GameObject> prisonersAffected = new List<GameObject>();

    /// <summary>
    /// Time gathered toward the next shot. It only grows while prisoners are in range, and it is
    /// not reset when they leave, so leftover time carries over to the next prisoner.
    /// </summary>
    private float delay;
    private float radius;
    private TourSpotManager tM;

    private void Start()
    {
        // The turret must be a child of an object holding a TourSpotManager. The tier is read once
        // here, so a later tier change does not update these stats.
        tM = transform.parent.GetComponent<TourSpotManager>();

        if (tM.TierLevel == TourSpotManager.Tier.FirstTier)
        {
            damage = tM.ThisTurret.m_Tier1.Damage;
            numberOfTarget = tM.ThisTurret.m_Tier1.NumberOfTarget;
            fireRate = tM.ThisTurret.m_Tier1.Speed;
            radius = tM.ThisTurret.m_Tier1.Radius;
            damageRadius = tM.ThisTurret.m_Tier1.DamageRadius;
        }

        if (tM.TierLevel == TourSpotManager.Tier.SecondTier)
        {
            damage = tM.ThisTurret.m_Tier2.Damage;
            numberOfTarget = tM.ThisTurret.m_Tier2.NumberOfTarget;
            fireRate = tM.ThisTurret.m_Tier2.Speed;
            radius = tM.ThisTurret.m_Tier2.Radius;
            damageRadius = tM.ThisTurret.m_Tier2.DamageRadius;
        }

        if (tM.TierLevel == TourSpotManager.Tier.ThirdTier)
        {
            damage = tM.ThisTurret.m_Tier3.Damage;
            numberOfTarget = tM.ThisTurret.m_Tier3.NumberOfTarget;
            fireRate = tM.ThisTurret.m_Tier3.Speed;
            radius = tM.ThisTurret.m_Tier3.Radius;
            damageRadius = tM.ThisTurret.m_Tier3.DamageRadius;
        }

        // Until Start runs, the trigger keeps its prefab radius. If TierLevel matched none of the
        // three tiers, radius is still 0 here.
        GetComponent<SphereCollider>().radius = radius;
    }

    private void Update()
    {
        if (prisonersAffected.Count > 0 && tM.isActive)
        {
            delay += Time.deltaTime;
            // The comparison is strict, so with fireRate 1.5 at 60 fps the shot comes on about the
            // 91st frame. Firing before the aim below means the shell goes out along last frame's
            // heading.
            if (delay > fireRate)
            {
                AttackTarget();
                delay = 0;
            }

            GameObject target = ChooseTarget();
            if (target != null && tM.isActive)
            {
                // Keeping the Rotator's own height makes LookAt turn it only about the vertical
                // axis.
                Vector3 newPos = new Vector3(target.transform.position.x, Rotator.transform.position.y, target.transform.position.z);
                Rotator.transform.LookAt(newPos);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // OnTriggerStay also catches prisoners that were already inside when the trigger appeared.
        // The Contains check keeps each prisoner in the list only once.
        if (other.tag == "Prisoner")
        {
            if (!prisonersAffected.Contains(other.gameObject))
            {
                prisonersAffected.Add(other.gameObject);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (prisonersAffected.Contains(other.gameObject))
        {
            prisonersAffected.Remove(other.gameObject);
        }
    }

    private GameObject ChooseTarget()
    {
        // The loop walks backwards so that RemoveAt does not shift an unvisited entry into the
        // index just checked.
        for (int i = prisonersAffected.Count - 1; i >= 0; i--)
        {
            GameObject target = prisonersAffected[i];
            if (target == null)
            {
                prisonersAffected.RemoveAt(i);
                continue;
            }
        }

        // Picks the prisoner with the smallest mean distance to all the others, so the shell lands
        // where the group is densest. For prisoners on a line at x = 0, 1 and 10, the means are
        // 5.5, 5 and 9.5, so the one at x = 1 is chosen.
        if (prisonersAffected.Count > 1)
        {
            float minValue = 9999999f;
            GameObject chosenPrisoner = null;

            foreach (var casePrisoner in prisonersAffected)
            {
                float currentDis = 0;
                int nbOfCalcul = 0;
                foreach (var caseTarget in prisonersAffected)
                {
                    if (caseTarget != null && casePrisoner != null && casePrisoner != caseTarget)
                    {
                        currentDis += Vector3.Distance(caseTarget.transform.position, casePrisoner.transform.position);
                        nbOfCalcul++;
                    }
                }
                currentDis /= nbOfCalcul;
                if (currentDis < minValue)
                {
                    minValue = currentDis;
                    chosenPrisoner = casePrisoner;
                }
            }
            return chosenPrisoner;
        }
        else if (prisonersAffected.Count > 0)
        {
            return prisonersAffected[0];
        }
        else
        {
            return null;
        }
    }

    private void AttackTarget()
    {
        // Update calls this before its own ChooseTarget in the same frame, so both pick from the
        // same list.
        GameObject target = ChooseTarget();
        if (target != null)
        {
            // The shell's Start has not run yet when the three assignments below happen, so
            // MassiveDmg sizes its blast trigger from the damageRadius given here.
            GameObject bulletGO = Instantiate(bullet, bulletSpawn.position, bulletSpawn.rotation);
            AddSound sound = GetComponent<AddSound>();
            sound.PlaySound(0);
            bulletGO.GetComponent<MassiveDmg>().dmg = damage;
            bulletGO.GetComponent<MassiveDmg>().damageRadius = damageRadius;
            bulletGO.GetComponent<MassiveDmg>().target = target.transform;
        }
    }
}
