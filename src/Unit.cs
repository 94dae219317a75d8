/*
 * Controls one selectable unit. The script sits on a child, and UnitManager.selectedUnit holds the
 * parent GameObject. A unit is selected by its number key, set by UnitManager in Awake, or by
 * clicking it. While selected, a left click on the MainFloor collider moves the Target object,
 * which AICharacterControl follows. The script also shows a hover halo, a random name and its key
 * number on a canvas, and moves tutorial step 7 to 8.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Unit : MonoBehaviour
{
    NavMeshAgent agent;
    UnitManager uM;
    public KeyCode keycode;
    /// <summary>
    /// The movement goal; Update hands its transform to AICharacterControl every frame, so moving
    /// this object moves the unit.
    /// </summary>
    public GameObject Target;
    public bool canMove;
    public GameObject selectEffect;
    GameObject Visuel;
    public GameObject halo;
    AICharacterControl ai;
    public RectTransform UnitCanvas;
    public Text txtName, txtNumber;
    public string[] UnitNames;
    public bool isSelected;
    private string currentScene;

    TurretManager tpM;

    /// <summary>
    /// Set by OnMouseOver and cleared by OnMouseExit; Update copies it onto the halo.
    /// </summary>
    bool hasHalo;

    void Start()
    {
        uM = GameObject.Find("GameController").GetComponent<UnitManager>();
        agent = GetComponent<NavMeshAgent>();
        ai = GetComponent<AICharacterControl>();

        // Each pass overwrites txtName, so the shown name is the last random pick; Random.Range
        // with ints excludes the upper bound.
        for (int i = 0; i < UnitNames.Length; i++)
        {
            txtName.text = UnitNames[Random.Range(0, UnitNames.Length)];
        }

        // Counted from Alpha0, so Alpha1 shows as "#1"; this relies on UnitManager assigning
        // Alpha keys in Awake, before this Start runs.
        txtNumber.text = "#" + ((int)keycode - (int)KeyCode.Alpha0);

        currentScene = SceneManager.GetActiveScene().name;
    }

    void Update()
    {
        ai.target = Target.transform;

        // Compared against the parent because both selection paths store the parent object.
        if (this.transform.parent.gameObject == uM.selectedUnit)
        {
            selectEffect.SetActive(true);
            isSelected = true;

            //Input Bouton Gauche = input deplacement unit

            if (TutorielManager.GENERAL_ENABLE_MOUSE_INPUT)
            {
                if (Input.GetMouseButtonDown(0) && canMove)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit = new RaycastHit();

                    // Clicks that hit any other tag or nothing leave Target where it is.
                    if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider.tag == "MainFloor")
                    {
                        // Y is forced to 0, so the target is placed on the ground plane whatever
                        // height was hit.
                        Target.transform.position = new Vector3(hit.point.x, 0, hit.point.z);
                    }
                }
            }
        }
        else
        {
            selectEffect.SetActive(false);

            TutorielManager tm = TutorielManager.Instance;

            // In Tuto1, once alreadyDid is set, any unit that is not selected moves step 7 to 8.
            if(tm != null && TutorielManager.Instance.alreadyDid)
                if (currentScene == "Tuto1" && tm.EtapeCurent == 7)
                {
                    tm.EtapeCurent = 8; 
                }
            
        }

        //check si dans la liste keycode
        if (Input.GetKeyDown(keycode))
        {
            // isSelected is cleared here but set true again next frame by the selected branch
            // above.
            uM.selectedUnit = this.transform.parent.gameObject;
            isSelected = false;
        }

        
        //Rotation du canvas
        if (this.transform.rotation.y > 0)
        {
            UnitCanvas.rotation = Quaternion.Euler(70, Mathf.RoundToInt(-this.transform.rotation.y + 1), 0);
        }
        if (this.transform.rotation.y < 0)
        {
            UnitCanvas.rotation = Quaternion.Euler(70, Mathf.RoundToInt(-this.transform.rotation.y - 1), 0);
        }

        // Applied every frame, so the halo follows hover state with up to a frame of delay.
        halo.SetActive(hasHalo);
    }

    bool isMoving()
    {
        if (agent.velocity != Vector3.zero)
            return true;

        return false;
    }

    void OnMouseOver()
    {
        if (TutorielManager.GENERAL_ENABLE_MOUSE_INPUT)
        {
            hasHalo = true;

            // Clicking the unit itself selects it, which also changes the selection when another
            // unit was chosen.
            if(Input.GetMouseButtonDown(0))
            {
                uM.selectedUnit = this.transform.parent.gameObject;
            }
        }
    }

    void OnMouseExit()
    {
        hasHalo = false;
    }
}
