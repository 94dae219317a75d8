/*
 * Expands its object on x and z every frame by Speed/10 until both axes reach Radius, then snaps
 * the scale to zero and starts again. It plays sound 0 on the first frame and on each restart. A
 * prisoner entering the trigger loses Damage HP once per expansion, tracked by instance ID and
 * cleared at each reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class PulseAtk : MonoBehaviour
{
    [ReadOnly]
    public int Damage;
    [ReadOnly]
    public float Radius;
    [ReadOnly]
    public float Speed;

    private AddSound SoundPlayer;

    private bool oneTime = false;

    private Dictionary<int, bool> appliedDamage = new Dictionary<int, bool>();

    // Use this for initialization
    void Start()
    {
        SoundPlayer = GetComponent<AddSound>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!oneTime)
        {
            SoundPlayer.PlaySound(0);
            oneTime = true;
        }
       
        transform.localScale += new Vector3(Speed / 10, 0, Speed / 10);
        float ScaleX = transform.localScale.x;
        float ScaleZ = transform.localScale.z;

        // For example, starting from zero with Speed 2, the scale grows 0.2 per frame, so Radius 5
        // is reached after about 25 frames. Growth is per frame, not per second.
        if ((ScaleX >= Radius) && (ScaleZ >= Radius))
        {
            transform.localScale = Vector3.zero;
            appliedDamage.Clear();
            SoundPlayer.PlaySound(0);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Prisoner")
        {
            if (!appliedDamage.ContainsKey(other.gameObject.GetInstanceID())) 
            {
                appliedDamage.Add(other.gameObject.GetInstanceID(), true);
                other.GetComponent<PrisonerManager>().HP -= Damage;
            }            
        }
    }
}
