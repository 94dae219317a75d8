/*
 * Swings the Tourniquet object like a turnstile. FlippingSides rotates it 112 degrees about Y one
 * way, then back on the next call, and keeps isRight in step. Start records WaveManager.nextWave,
 * and Instance points to whichever FlippingDoor ran Awake last.
 */
using UnityEngine;

public class FlippingDoor : MonoBehaviour
{
    public bool isRight;

    public int waveInfo;
    public GameObject Tourniquet;
    public static FlippingDoor Instance;
    public float targetRotate;
    public float speed = 0.5f;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        waveInfo = GameObject.Find("GameController").GetComponent<WaveManager>().nextWave;
        isRight = false;
    }

    void Update()
    {
    }

    public void FlippingSides()
    {
        if (isRight == false)
        {
            // The rotations are relative, so two calls bring the tourniquet back to its starting
            // angle.
            Tourniquet.gameObject.transform.Rotate(0f, -112f, 0f);
            isRight = true;
            return;
        }
        else if (isRight == true)
        {
            Tourniquet.gameObject.transform.Rotate(0f, +112f, 0f);
            isRight = false;
            return;
        }
    }
}
