/*
 * Gives each unit a number key at startup: units[i]'s first-child Unit gets Alpha(i+1), so
 * units[0] answers to 1.
 */
using UnityEngine;

public class UnitManager : MonoBehaviour
{
    [ReadOnly]
    public GameObject selectedUnit;

    public GameObject[] units; 

    void Awake()
    {
        for (int i = 0; i < units.Length; i++)
        {
            KeyCode myKeyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), "Alpha" + (i+1));
            units[i].transform.GetChild(0).GetComponent<Unit>().keycode = myKeyCode;
        }
    }
}
