/*
 * Single persistent audio player: the first instance registers itself in myAddress and survives
 * scene loads, and later ones destroy themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundsController : MonoBehaviour {
    public static SoundsController myAddress;

    public static bool Sounds = true;

    public AudioClip ButtonClick;

    public AudioSource audioSource;

    public List<AudioClip> ListAudio = new List<AudioClip> ();

    public List<AudioClip> SignalListAudio = new List<AudioClip> ();

    private bool accident = false;

    void Awake () {
        if (myAddress != null) {
            Destroy (gameObject);
            return;
        }
        myAddress = this;
        DontDestroyOnLoad (gameObject);
    }

    void OnLevelWasLoaded (int level) {
        accident = false;
    }

    public void PlayOneShot (int idAudio) {
        // Id 0 is the accident sound, randomly ListAudio[0] or [1], played at most once per scene
        // until OnLevelWasLoaded clears the flag.
        if (idAudio == 0) {
            if (accident)
                return;
            else {
                accident = true;
                audioSource.PlayOneShot (ListAudio [UnityEngine.Random.Range (0, 2)]);
                return;
            }
        }
        // Other ids are shifted by one, so id 1 plays ListAudio[2] and id 2 plays ListAudio[3].
        idAudio++;
        audioSource.PlayOneShot(ListAudio[idAudio]);
    }

    public void Bibip () {
        audioSource.PlayOneShot (SignalListAudio [UnityEngine.Random.Range (0, SignalListAudio.Count)]);
    }
}
