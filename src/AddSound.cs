using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AddSound : MonoBehaviour
{

    AudioSource audioSource;

    public AudioClip[] soundList;

    [Header("Modes")]
    public bool playOnce;
    public bool playRandom;
    public bool playSoundInOrder;
    public bool loop;

    //// Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        PlaySequentially();
    }

    //// Update is called once per frame
    void Update()
    {
        // Needs a non-empty soundList; an empty array throws here every frame.
        if (audioSource.clip == soundList[soundList.Length - 1] && loop)
        {
            audioSource.loop = true; //On fait une loop du dernier son 
        }
    }

    IEnumerator playSoundSequentially()  //On joue une sound apres l'autre
    {
        yield return null;
        for (int i = 0; i < soundList.Length; i++) //On joue le son de 0 à soundList.Length
        {
            audioSource.clip = soundList[i];
            audioSource.Play();
            // Advances only after the current clip stops; a looping clip stops the sequence at
            // that point.
            while (audioSource.isPlaying)
            {
                yield return null;
            }
        }
    }

    public void PlaySequentially()
    {
        if (playSoundInOrder)
        {
            StartCoroutine(playSoundSequentially());
        }
    }

    public void PlaySound(int soundNumber) //On joue le n'eme son
    {
        // When playOnce is off, PlaySound is silently ignored.
        if (playOnce)
        {
            if (soundNumber >= soundList.Length)  //Erreur
            {
                // Debug.Break pauses only inside the Editor; the indexing after it still throws.
                Debug.Break();
                Debug.Log("The sound number asked is higher than the length of the sound list");
            }
            audioSource.clip = soundList[soundNumber];
            audioSource.Play();
        }
    }

    public void PlayAtRandom() //On joue un son au hasard
    {
        if (playRandom)
        {
            int randomSound = Random.Range(0, soundList.Length);
            audioSource.clip = soundList[randomSound];
            audioSource.PlayOneShot(audioSource.clip);

            //On échange le son pour jouer n'importe quoi (sauf le premier)
            soundList[randomSound] = soundList[0];
            soundList[0] = audioSource.clip;
        }
    }

}
