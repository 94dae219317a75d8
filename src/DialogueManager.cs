/*
 * Runs a tutorial dialogue box. Each frame it shows dialogLines[currentLine], and a Space press
 * moves to the next line while dialogActive is true. Start decides whether the dialogue runs: with
 * diagBoxtoActiveStart set, the box shows and Update works; otherwise dialogFirstStepdid is true
 * and Update does nothing. At chosen line indices the code toggles hint objects or sets
 * TutorielManager's step. Once the index passes the last line, it hides the box, resets
 * currentLine and hands control back to TutorielManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour
{

    public GameObject dBox;
    public Text dText;
    public Text textPress;
    /// <summary>
    /// Gates advancing only; the current line is still written to dText while this is false.
    /// </summary>
    public bool dialogActive;
    public bool diagBoxtoActiveStart;
    /// <summary>
    /// Cleared in Start, so the spawn-box branch below runs only after other code sets it; it then
    /// drives tutorial steps 14, 15 and 17 and the bombatSkrat object.
    /// </summary>
    public bool m_isSpawnBox;
    public string[] dialogLines;
    public int currentLine;
    public int currentLineWave;
    /// <summary>
    /// While false, Update shows and advances lines; each end-of-dialogue branch sets it true,
    /// which stops Update from touching the box.
    /// </summary>
    public bool dialogFirstStepdid;
    /// <summary>
    /// Set in Awake so other scripts can reach this manager from their own Start or Update.
    /// </summary>
    public static DialogueManager Instance;
    public GameObject aWSD;
    public GameObject mouse;
    public GameObject bombatSkrat;
    public float timeSkip;
  


    void Awake()
    {
        Instance = this;
        dialogActive = true;

    }
    // Use this for initialization
    void Start()
    {
        // Hint objects start hidden and are shown only at specific line indices below.
        aWSD.SetActive(false);
        mouse.SetActive(false);
        bombatSkrat.SetActive(false);
        m_isSpawnBox = false;

        if (diagBoxtoActiveStart)
        {
            dBox.SetActive(true);

            dialogFirstStepdid = false;
            
        } else
        {
            dBox.SetActive(false);
            dialogFirstStepdid = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        TutorielManager tM = TutorielManager.Instance;

        timeSkip = 4;
     

        if (!dialogFirstStepdid)
        {
            bool skipDialog = Input.GetKeyDown(KeyCode.Space);

            // This read comes before the end checks, so dialogLines must be non-empty. Those
            // checks must also return currentLine to 0 in the same frame it reaches
            // dialogLines.Length, or the next frame reads past the array.
            dText.text = dialogLines[currentLine];
            if (dialogActive)
            {
                if (skipDialog || timeSkip <= 0)
                {
                    currentLine += 1;
                }
            }

            if (m_isSpawnBox)
            {
                if (currentLine == 1)
                {
                    tM.EtapeCurent = 14;
                }
                if (currentLine == 2)
                {
                    tM.EtapeCurent = 15;

                }
                if (currentLine == 3)
                {
                    bombatSkrat.SetActive(true);
                }
                if (currentLine == 4)
                {
                    bombatSkrat.SetActive(false);
                }
                // Example: with four lines, the fourth Space press makes currentLine 4. That hides
                // bombatSkrat, ends the dialogue and sets tutorial step 17.
                if (currentLine >= dialogLines.Length)
                {
                    dBox.SetActive(false);
                    dialogActive = false;
                    textPress.enabled = false;
                    dialogFirstStepdid = true;
                    currentLine = 0;
                    tM.EtapeCurent = 17;
                }

            }
            if (diagBoxtoActiveStart)
            {
                if (currentLine == 2)
                {
                    aWSD.SetActive(true);
                    mouse.SetActive(true);
                }
                if (currentLine == 3)
                {
                    aWSD.SetActive(false);
                    mouse.SetActive(false);
                }
                if (currentLine >= dialogLines.Length)
                {
                    dBox.SetActive(false);
                    dialogActive = false;
                    textPress.enabled = false;
                    // This branch ends by setting tuto on TutorielManager rather than a step
                    // number.
                    tM.tuto = true;
                    dialogFirstStepdid = true;
                    currentLine = 0;
                    dialogActive = false;
                }
            }
        }
    }
}
