using UnityEngine;

public class HaloMove : MonoBehaviour {

    public float Radius;
    public float Speed;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Speed and Radius are set on the halo in the scene.
        transform.localScale += new Vector3(Speed/10, 0, Speed/10);

        float tempX = transform.localScale.x;
        float tempZ = transform.localScale.z;

        // The ring grows on X and Z until both reach Radius, then snaps back to zero and grows
        // again.
        if (tempX >= Radius && tempZ >= Radius)
        {
            transform.localScale = Vector3.zero;
        }
    }
}
