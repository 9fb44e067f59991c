/*
 * Flips a UI image between red and green on each call; any colour other than exact red becomes
 * red.
 */
using UnityEngine;

using UnityEngine.UI;

public class TrafficLightUIButton : MonoBehaviour {

    public Image image;

    void Start () {
    
    }

    public void UpdateButton () {
        if (image.color == Color.red) {
            image.color = Color.green;
        } else {
            image.color = Color.red;
        }  
    }
}
