using UnityEngine;

public class CanvasRotator : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Tilts the canvas 75° on X. The Y angle is the parent's negated heading plus 1, rounded
        // to a whole number of degrees.
        transform.rotation = Quaternion.Euler(75, Mathf.RoundToInt(-transform.parent.eulerAngles.y + 1), 0);
    }

}
