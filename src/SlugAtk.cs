/*
 * Runs a slowing zone. Each prisoner entering the trigger takes Damage once and is marked slowed,
 * with slowSpeed set to Slow. Leaving the zone clears slowed, and destroying the zone clears it
 * for every prisoner still listed. Update keeps the object flat and sized to damageRadius on X and
 * Z.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlugAtk : MonoBehaviour
{
    [ReadOnly]
    public List<GameObject> target = new List<GameObject>();
    [ReadOnly]
    public int Damage;
    [ReadOnly]
    public float Slow;
    [ReadOnly]
    public float damageRadius;

    private float initialSpeed;
    private float delay;

    void Start()
    {
    }

    void Update()
    {

        // The scale is reapplied every frame, so a change to damageRadius shows at once. The Y
        // scale of 0 keeps the zone flat.
        transform.localScale = new Vector3(damageRadius, 0, damageRadius);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Prisoner")
        {
            // The list may be the turret's, which can already hold this prisoner.
            if (!target.Contains(other.gameObject))
            {
                target.Add(other.gameObject);
            }
            // Only the entry equal to the prisoner that just entered is affected. Damage therefore
            // comes once per entry, and leaving then re-entering hits again.
            for (int i = 0; i < target.Count; i++)
            {
                if (other.gameObject == target[i])
                {
                    target[i].GetComponent<PrisonerManager>().HP -= Damage;
                    target[i].GetComponent<PrisonerManager>().slowed = true;
                    target[i].GetComponent<PrisonerManager>().slowSpeed = Slow;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (target.Contains(other.gameObject))
        {
            // Only the slowed flag is cleared here. The prisoner's slowSpeed keeps the value Slow.
            other.gameObject.GetComponent<PrisonerManager>().slowed = false;
            target.Remove(other.gameObject);
        }
    }

    void OnDestroy()
    {
        if (target.Count > 0)
        {
            for (int i = 0; i < target.Count; i++)
            {
                // Prisoners already destroyed are skipped, so only living ones lose the slow.
                if (target[i] != null)
                {
                    target[i].GetComponent<PrisonerManager>().slowed = false;
                }
            }
        }
    }
}
