/*
 * Hides a Text component's starting content in Awake. Once startCredits is called, it waits one
 * second and then types the text back one character at a time, waiting txtSpeed seconds between
 * characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Credits : MonoBehaviour {

    public Text txt;
    public string credits;
    public float txtSpeed;
	
	void Awake () {
        txt = GetComponent<Text>();
        credits = txt.text;
        txt.text = string.Empty;
        }
    public void startCredits (){
        StartCoroutine("PlayText");
    }

    IEnumerator PlayText()
    {
        yield return new WaitForSeconds(1);
        foreach (char c in credits)
        {
            txt.text += c;
            yield return new WaitForSeconds(txtSpeed);
        }
    }

}
