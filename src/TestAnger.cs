/*
 * Keeps a UI element pinned each frame to this object's screen position under the main camera.
 */
using UnityEngine;

using UnityEngine.UI;

public class TestAnger : MonoBehaviour {

    [SerializeField]
    public RectTransform rectTransform;

    void Start () {
    
    }
    
    void Update () {
        rectTransform.position = Camera.main.WorldToScreenPoint (transform.position);
    }
}
