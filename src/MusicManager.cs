/*
 * Plays the intro source, then starts the loop source 0.1 seconds before the intro clip ends.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

    public AudioSource musicStart;
    public AudioSource musicLoop;

	void Start ()
    {
        musicStart.Play();
        musicLoop.PlayDelayed(musicStart.clip.length - 0.1f);

    }
	
}
