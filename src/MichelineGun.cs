/*
 * Runs a turret that damages prisoners the moment it fires. Start loads the tier stats and sets
 * the trigger radius from the parent TourSpotManager. The trigger callbacks keep targets as the
 * living prisoners in range. While the spot is active, Update removes destroyed or dead entries,
 * calls Shooting every fireRate seconds and turns the Cylinder toward the target, or at tier three
 * with two targets, toward their midpoint. Shooting takes HP from the first one or two targets
 * straight away. The MichelineBullet it spawns only flies to the target for show.
 */
using System.Collections.Generic;
using UnityEngine;

public class MichelineGun : MonoBehaviour
{
    public GameObject BulletPrefab;
    public Transform[] BulletSpawn;
    public GameObject Cylinder;

    /// <summary>
    /// This timer accumulates only while living targets remain. It is not reset when they leave.
    /// </summary>
    private float delay;
    [ReadOnly]
    public List<GameObject> targets = new List<GameObject>();
    [ReadOnly]
    public int damage;
    [ReadOnly]
    public int numberOfTarget;
    [ReadOnly]
    public float fireRate;

    private float radius;
    private TourSpotManager tM;


    private void Start()
    {
        // The turret must be a child of an object holding a TourSpotManager. The stats are read
        // once at Start.
        tM = transform.parent.GetComponent<TourSpotManager>();

        if (tM.TierLevel == TourSpotManager.Tier.FirstTier)
        {
            damage = tM.ThisTurret.m_Tier1.Damage;
            numberOfTarget = tM.ThisTurret.m_Tier1.NumberOfTarget;
            fireRate = tM.ThisTurret.m_Tier1.Speed;
            radius = tM.ThisTurret.m_Tier1.Radius;
        }

        if (tM.TierLevel == TourSpotManager.Tier.SecondTier)
        {
            damage = tM.ThisTurret.m_Tier2.Damage;
            numberOfTarget = tM.ThisTurret.m_Tier2.NumberOfTarget;
            fireRate = tM.ThisTurret.m_Tier2.Speed;
            radius = tM.ThisTurret.m_Tier2.Radius;
        }

        if (tM.TierLevel == TourSpotManager.Tier.ThirdTier)
        {
            damage = tM.ThisTurret.m_Tier3.Damage;
            numberOfTarget = tM.ThisTurret.m_Tier3.NumberOfTarget;
            fireRate = tM.ThisTurret.m_Tier3.Speed;
            radius = tM.ThisTurret.m_Tier3.Radius;
        }

        // If no tier matched, radius stays 0 and the trigger shrinks to nothing.
        GetComponent<SphereCollider>().radius = radius;
    }

    private void Update()
    {
        if (targets.Count > 0 && tM.isActive)
        {
            // Destroyed prisoners are cleared before any index access below.
            if (targets.Contains(null))
            {
                targets.RemoveAll(target => target == null);
            }

            // The i-- after a removal re-checks the slot the next item slid into. For [A dead, B],
            // A is removed, i goes back to 0, and B is checked.
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].GetComponent<PrisonerManager>().HP <= 0)
                {
                    targets.Remove(targets[i]);
                    i--;
                }
            }
            // With no living target left there is nothing to aim at or shoot.
            if (targets.Count == 0)
            {
                return;
            }

            delay += Time.deltaTime;
            // Shooting runs before aiming, and the pruning above has already guaranteed that
            // targets[0] exists.
            if (delay > fireRate)
            {
                Shooting();
                delay = 0;
            }

            // At the first two tiers, the cylinder aims only when set to one target.
            if (tM.TierLevel == TourSpotManager.Tier.FirstTier && numberOfTarget == 1 && targets[0] != null)
            {
                Vector3 newPos = new Vector3(targets[0].transform.position.x, Cylinder.transform.position.y, targets[0].transform.position.z);
                Cylinder.transform.LookAt(newPos);
            }
            if (tM.TierLevel == TourSpotManager.Tier.SecondTier && numberOfTarget == 1 && targets[0] != null)
            {
                Vector3 targetPosition = new Vector3(targets[0].transform.position.x, Cylinder.transform.position.y, targets[0].transform.position.z);
                Cylinder.transform.LookAt(targetPosition);
            }
            if (tM.TierLevel == TourSpotManager.Tier.ThirdTier)
            {
                if (numberOfTarget == 1 && targets[0] != null)
                {
                    Vector3 targetPosition = new Vector3(targets[0].transform.position.x, Cylinder.transform.position.y, targets[0].transform.position.z);
                    Cylinder.transform.LookAt(targetPosition);
                }
                if (numberOfTarget == 2 && targets.Count >= 2 && targets[0] != null && targets[1] != null)
                {
                    // This is the midpoint on the ground plane. Targets at x 2 and 6 give x 4, so
                    // the cylinder faces between the two targets.
                    float posX = (targets[0].transform.position.x + targets[1].transform.position.x) / 2;
                    float posZ = (targets[0].transform.position.z + targets[1].transform.position.z) / 2;
                    Vector3 middle = new Vector3(posX, Cylinder.transform.position.y, posZ);
                    Cylinder.transform.LookAt(middle);
                }
            }
        }
    }

    void Shooting()
    {
        //Simple attack
        if (numberOfTarget == 1)
        {
            if (targets[0] != null)
            {
                // LookRotation points the bullet's forward axis straight up and its up axis toward
                // the target.
                GameObject bulletGO = Instantiate(BulletPrefab, BulletSpawn[0].position, Quaternion.LookRotation(Vector3.up, targets[0].transform.position - transform.position));
                bulletGO.GetComponent<MichelineBullet>().target = targets[0].transform;
                AddSound sound = GetComponent<AddSound>();
                sound.PlaySound(0);
                // Damage lands at the moment of firing, so the prisoner loses HP before the bullet
                // arrives.
                targets[0].GetComponent<PrisonerManager>().HP -= damage;
            }
            else if (targets[0] == null)
            {
                targets.Remove(targets[0]);
            }
        }

        //Double attack
        if (numberOfTarget == 2)
        {
            //Attack one prisoner
            if (targets[0] != null)
            {
                GameObject bullet1 = Instantiate(BulletPrefab, BulletSpawn[0].position, Quaternion.LookRotation(Vector3.up, targets[0].transform.position - transform.position));
                bullet1.GetComponent<MichelineBullet>().target = targets[0].transform;
                AddSound sound = GetComponent<AddSound>();
                sound.PlaySound(0);
                targets[0].GetComponent<PrisonerManager>().HP -= damage;
            }
            else if (targets[0] == null)
            {
                targets.Remove(targets[0]);
            }

            //Attack a second prisoner
            if (targets.Count > 1 && targets[1] != null)
            {
                GameObject bullet2 = Instantiate(BulletPrefab, BulletSpawn[1].position, Quaternion.LookRotation(Vector3.up, targets[1].transform.position - transform.position));
                bullet2.GetComponent<MichelineBullet>().target = targets[1].transform;
                AddSound sound = GetComponent<AddSound>();
                sound.PlaySound(0);
                targets[1].GetComponent<PrisonerManager>().HP -= damage;
            }
            else if (targets.Count > 1 && targets[1] == null)
            {
                targets.Remove(targets[1]);
            }
        }
    }


    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Prisoner")
        {
            // Only prisoners with HP above 0 join. Running this on Stay also brings back a
            // prisoner who was pruned but is still inside.
            if (!targets.Contains(other.gameObject) && other.gameObject.GetComponent<PrisonerManager>().HP > 0)
            {
                targets.Add(other.gameObject);
            }
        }

    }

    void OnTriggerExit(Collider other)
    {
        if (targets.Contains(other.gameObject))
        {
            targets.Remove(other.gameObject);
        }
    }
}
