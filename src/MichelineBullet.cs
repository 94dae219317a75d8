/*
 * Moves a purely visual bullet toward target at speed units per second and destroys it on arrival,
 * or at once if the target is gone. MichelineGun has already taken the HP when it fired.
 */
using UnityEngine;

public class MichelineBullet : MonoBehaviour
{
    [HideInInspector]
    public Transform target;
    public float speed;

    void Start()
    {

    }

    void Update()
    {
        if (target != null)
        {
            float distancePerFrame = speed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, target.position, distancePerFrame);
            // MoveTowards lands exactly on the target once it is within one step, so this equality
            // does become true.
            if (transform.position == target.position)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
