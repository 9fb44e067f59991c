/*
 * A clickable traffic light: stop selects red or green. TLUpdate mirrors that state on the sprite
 * tint and the two lamp objects, and shows the stop object only while red.
 */
using UnityEngine;

public class TrafficLight : MonoBehaviour {

    public GameObject objStopTraffic;
    public GameObject LightGreen;
    public GameObject LightRed;

    private SpriteRenderer spriteRenderer;

	public bool stop;

    void Awake () {
        spriteRenderer = GetComponent<SpriteRenderer> ();
    }

    void Start () {
        TLUpdate ();
    }

    void TLUpdate () {
        if (stop)
            spriteRenderer.color = Color.red;
        else
            spriteRenderer.color = Color.green;
        LightGreen.SetActive (!stop);
        LightRed.SetActive (stop);
        objStopTraffic.SetActive (stop);
    }

    /// <summary>
    /// Clicks and SwitchLight toggle the light with a click sound, while SetTrafficLight sets it
    /// silently.
    /// </summary>
    void OnMouseDown () {
        SoundsController.myAddress.PlayOneShot (1);
        stop = !stop;
        TLUpdate ();
    }

    public void SwitchLight () {
        OnMouseDown ();
    }

	public void SetTrafficLight (bool red = true) {
		stop = red;
		TLUpdate ();
	}
}
