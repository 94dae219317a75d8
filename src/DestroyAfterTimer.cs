/*
 * Each frame asks Unity to destroy this object after timer seconds.
 */
using UnityEngine;

public class DestroyAfterTimer : MonoBehaviour
{

    public float timer;

    void Update()
    {
        Destroy(gameObject, timer);
    }
}
