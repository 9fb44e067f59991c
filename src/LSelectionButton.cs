/*
 * Shows the best score saved under PlayerPrefsKey on a level-select button, reading 0 when nothing
 * is stored yet.
 */
using UnityEngine;

public class LSelectionButton : MonoBehaviour {

    public MenuLeble TextBestScore;
    public string PlayerPrefsKey;

    void Start () {
        int BestScore = PlayerPrefs.GetInt (PlayerPrefsKey, 0);
        TextBestScore.SetText ("Best Score: " + BestScore.ToString ());
    }
	
    void Update () {
    
    }
}
