/*
 * Drives the shell fired by BombaSkrat. It flies at 30 units per second toward target until it is
 * within 2 units, then spawns Explosion and destroys itself 0.25 seconds later. During that window
 * its sphere trigger, sized to damageRadius, takes dmg once from each prisoner inside. If the
 * target vanishes before arrival, the shell is removed at once with no blast.
 */
using System.Collections.Generic;
using UnityEngine;

public class MassiveDmg : MonoBehaviour
{

    [HideInInspector]
    public Transform target;
    public GameObject Explosion;
    [ReadOnly]
    public int dmg;
    [ReadOnly]
    public float damageRadius;

    private bool hasReached;
    private bool oneTime;
    HashSet<GameObject> prisonnerThatCollide = new HashSet<GameObject>();

    void Start()
    {
        GetComponent<SphereCollider>().radius = damageRadius;
    }

    void Update()
    {
        if (target != null)
        {
            // The step is a fixed 30 units per second, scaled by frame time so the speed does not
            // depend on frame rate.
            float distancePerFrame = 30 * Time.deltaTime;
            float distanceWithTarget = Vector3.Distance(transform.position, target.position);

            if (!hasReached)
            {
                transform.position = Vector3.MoveTowards(transform.position, target.position, distancePerFrame);
            }
            // The distance was measured before this frame's move, so arrival is registered at the
            // latest one frame after the shell gets close.
            if (distanceWithTarget < 2)
            {
                hasReached = true;
            }

            if (hasReached && !oneTime)
            {
                Instantiate(Explosion, transform.position, transform.rotation);
                // The 0.25 second delay leaves time for OnTriggerStay to run over everything
                // inside the blast radius.
                Destroy(gameObject, .25f);
                oneTime = true;
            }
        }
        else if (!oneTime)
        {
            // The target is gone before the shell reached it.
            Destroy(gameObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // The HashSet lets each shell hurt a given prisoner only once, even though Stay fires
        // every physics step.
        if (hasReached && other.tag == "Prisoner" && !prisonnerThatCollide.Contains(other.gameObject))
        {
            other.GetComponent<PrisonerManager>().HP -= dmg;
            prisonnerThatCollide.Add(other.gameObject);
        }
    }
}
