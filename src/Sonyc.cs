/*
 * Runs a pulse turret. Start copies damage, speed and damage radius from the parent
 * TourSpotManager's current tier. While that manager is active, Update keeps one pulse child and
 * pushes these stats into its PulseAtk every frame. When the manager goes inactive, the pulse is
 * destroyed, and the next activation creates a new one.
 */
using UnityEngine;

public class Sonyc : MonoBehaviour
{
    private TourSpotManager tM;
    public GameObject pulse;
    float delay = 0f;
    [ReadOnly]
    public int damage;
    [ReadOnly]
    public float fireRate;
    [ReadOnly]
    public float damageRadius;

    GameObject go;
    private bool oneTime = false;

    // Use this for initialization
    void Start()
    {
        tM = transform.parent.GetComponent<TourSpotManager>();
        if (tM.TierLevel == TourSpotManager.Tier.FirstTier)
        {
            this.damage = tM.ThisTurret.m_Tier1.Damage;
            // The tier's Speed becomes the pulse's per-frame growth rate in PulseAtk, not a time
            // between shots.
            this.fireRate = tM.ThisTurret.m_Tier1.Speed;
            this.damageRadius = tM.ThisTurret.m_Tier1.DamageRadius;
        }
        if (tM.TierLevel == TourSpotManager.Tier.SecondTier)
        {
            this.damage = tM.ThisTurret.m_Tier2.Damage;
            this.fireRate = tM.ThisTurret.m_Tier2.Speed;
            this.damageRadius = tM.ThisTurret.m_Tier2.DamageRadius;
        }
        if (tM.TierLevel == TourSpotManager.Tier.ThirdTier)
        {
            this.damage = tM.ThisTurret.m_Tier3.Damage;
            this.fireRate = tM.ThisTurret.m_Tier3.Speed;
            this.damageRadius = tM.ThisTurret.m_Tier3.DamageRadius;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (tM.isActive)
        {
            if (!oneTime)
            {
                go = Instantiate(pulse, transform.position, Quaternion.Euler(45, 0, 0));
                this.oneTime = true;
            }

            go.transform.parent = gameObject.transform;
            go.GetComponent<PulseAtk>().Damage = this.damage;
            // Radius is the scale at which the pulse resets, so damageRadius sets how far the ring
            // reaches.
            go.GetComponent<PulseAtk>().Radius = this.damageRadius;
            go.GetComponent<PulseAtk>().Speed = this.fireRate;
        }
        else
        {
            Destroy(go);
            oneTime = false;
        }
    }
}
