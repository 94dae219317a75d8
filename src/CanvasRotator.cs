using UnityEngine;

public class CanvasRotator : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Tilts the canvas 75° on X. The Y angle is rounded from the negated y component of the
        // parent's rotation quaternion plus 1, so it always comes out a whole number of degrees.
        transform.rotation = Quaternion.Euler(75, Mathf.RoundToInt(-transform.parent.rotation.y + 1), 0);
    }

}
