/*
 * Lets the player send the selected unit to this work station and tracks whether a unit occupies
 * it. A click while the station's TourSpot is free moves the selected unit's second child onto the
 * station and marks the spot as awaited. Trigger callbacks then mark the spot active while a
 * Unit-tagged collider stays inside and free once it leaves.
 */
using UnityEngine;

public class WorkStation : MonoBehaviour
{
    public TourSpotManager TourSpot;

    UnitManager uM;

    void Start()
    {
        uM = GameObject.Find("GameController").GetComponent<UnitManager>();
    }

    //si click sur workstation et que tourspot dispo
    void OnMouseOver()
    {
        if(uM.selectedUnit != null && TutorielManager.GENERAL_ENABLE_MOUSE_INPUT)
        {
            // Ignored while the spot is occupied, so two units cannot be sent to the same active
            // spot.
            if (Input.GetMouseButtonDown(0) && !TourSpot.isActive)
            {
                uM.selectedUnit.transform.GetChild(1).transform.position = transform.position;
                TourSpot.unitOnHisWay = true;

                TutorielManager tm = TutorielManager.Instance;
                // Steps 4 and 11 advance to 5 and 12 here.
                if (tm != null)
                    if(tm.EtapeCurent == 4)
                        tm.EtapeCurent = 5;

                if (tm != null)
                    if (tm.EtapeCurent == 11)
                        tm.EtapeCurent = 12;

            }
        }

    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Unit")
        {
            // Runs each physics step while the unit stays, so arrival clears unitOnHisWay.
            TourSpot.isActive = true;
            TourSpot.unitOnHisWay = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Unit")
        {
            TourSpot.isActive = false;
        }
    }
}
