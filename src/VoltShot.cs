/*
 * Deals damage to firstTarget as soon as it starts, then moves toward a point two units above that
 * target at 40 units per second and requests its own removal one second out. If the target is
 * gone, it destroys itself at once. Prisoners it touches on the way spawn chained shots, up to
 * numberOfTarget minus one.
 */
using System.Collections.Generic;
using UnityEngine;

public class VoltShot : MonoBehaviour
{
    public GameObject ChainPrefab;
    public GameObject VoltShotPrefab;

    [ReadOnly]
    public List<GameObject> targets;

    [ReadOnly]
    public int damage;
    [ReadOnly]
    public int numberOfTarget;
    [ReadOnly]
    public int damageReduction;

    [HideInInspector]
    public GameObject firstTarget;

    bool oneTime = false;
    float delay = 0;
    bool oneTarget = false;

    // Use this for initialization
    void Start()
    {
        if (firstTarget != null)
        { 
            firstTarget.GetComponent<PrisonerManager>().HP -= damage;
        } 
        else
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (firstTarget != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(firstTarget.transform.position.x, firstTarget.transform.position.y + 2, firstTarget.transform.position.z), 40 * Time.deltaTime);
            Destroy(gameObject, 1);
        } 
        else
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Prisoner")
        {
            // Chained shots get numberOfTarget 0, which makes the limit -1, so they never chain
            // further.
            if (targets.Count < numberOfTarget - 1 && !targets.Contains(other.gameObject) && other.gameObject != firstTarget.gameObject)
            {
                targets.Add(other.gameObject);
                GameObject chainedShot = Instantiate(VoltShotPrefab, other.gameObject.transform.position, Quaternion.identity);
                chainedShot.GetComponent<VoltShot>().firstTarget = other.gameObject;
                chainedShot.GetComponent<VoltShot>().numberOfTarget = 0;
                // This uses integer math: damage 7 with damageReduction 50 gives 350 / 100 = 3.
                chainedShot.GetComponent<VoltShot>().damage = damage * damageReduction / 100;
            }
        }
    }
}
