/*
 * Holds the turret catalogue edited in the Inspector and the player's money. Start copies
 * StartMoney into money and looks up three UI Text objects by name. Update then writes the balance
 * into MoneyTxt every frame, so any change to money appears on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretManager : MonoBehaviour
{
    /// <summary>
    /// One buyable turret: a display name, an image and three upgrade tiers with the same set of
    /// stats.
    /// </summary>
    [System.Serializable]
    public class Turret
    {
        public string Name;
        public Sprite image;

        [System.Serializable]
        public class Tier1
        {
            /// <summary>
            /// A multi-line text box in the Inspector, from 0 up to 10 lines.
            /// </summary>
            [TextArea(0, 10)]
            public string Description;
            public GameObject Prefab;
            public int Price;

            public int Damage;
            public float Speed;
            public float Radius;
            public float DamageRadius;
            /// <summary>
            /// The Inspector limits this to 0–10; DamageReduction below is limited to 0–100.
            /// </summary>
            [Range(0, 10)]
            public int Slow;
            public int NumberOfTarget;
            [Range(0, 100)]
            public int DamageReduction;
        }
		public Tier1 m_Tier1;

		[System.Serializable]
        public class Tier2
        {
            [TextArea(0, 10)]
            public string Description;
            public GameObject Prefab;
            public int Price;
            public int Damage;
            public float Speed;
            public float Radius;
            public float DamageRadius;
            [Range(0, 10)]
            public int Slow;

            public int NumberOfTarget;
            [Range(0, 100)]
            public int DamageReduction;
        }
		/// <summary>
		/// Typed Tier1, like m_Tier1 and m_Tier3, so all three tiers show Tier1's fields in the
		/// Inspector.
		/// </summary>
		public Tier1 m_Tier2;

		[System.Serializable]
        public class Tier3
        {
            [TextArea(0, 10)]
            public string Description;
            public GameObject Prefab;
            public int Price;

            public int Damage;
            public float Speed;
            public float Radius;
            public float DamageRadius;
            [Range(0, 10)]
            public int Slow;
            public int NumberOfTarget;
            [Range(0, 100)]
            public int DamageReduction;
        }
		public Tier1 m_Tier3;
    }

    [Header("Variables")]
    public int StartMoney;
    /// <summary>
    /// The running balance; WaveManager adds what is left of it to the score when the game stops.
    /// </summary>
    [ReadOnly]
    public int money;

    [Header("UI")]
    [HideInInspector]
    public Text MoneyTxt;
    [HideInInspector]
    public Text SpendTxt;
    [HideInInspector]
    public Text GainTxt;

    [Header("Turret Variables")]
    public Turret[] m_Turret;

    void Start()
    {
        money = StartMoney;
        // Each lookup needs an active scene object with this exact name and a Text component;
        // otherwise GetComponent is called on null and throws.
        MoneyTxt = GameObject.Find("RessourceNumber").GetComponent<Text>();
        SpendTxt = GameObject.Find("SpendingText").GetComponent<Text>();
        GainTxt = GameObject.Find("GainingText").GetComponent<Text>();
    }

    void Update()
    {
        MoneyTxt.text = money + " $";
    }
}
