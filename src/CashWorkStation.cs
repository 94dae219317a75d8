/*
 * Marks a cash machine as active while any object tagged Unit stays inside this trigger, and
 * inactive when one leaves. In the Tuto1 scene, that contact also moves the tutorial from step 6
 * to step 7.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CashWorkStation : MonoBehaviour
{
    public CashMachine CashMachine;
    public string currentScene;

	void Start()
	{
        currentScene = SceneManager.GetActiveScene().name;

	}

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Unit")
        {
            CashMachine.isActive = true;
            CashMachine.unitOnHisWay = false;
            if (currentScene == "Tuto1")
            {
                TutorielManager tm = TutorielManager.Instance;
                if (tm != null && tm.EtapeCurent == 6)
                {
                    tm.EtapeCurent = 7;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Unit")
        {
            CashMachine.isActive = false;
        }
    }
}
