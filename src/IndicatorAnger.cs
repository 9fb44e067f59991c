/*
 * Screen-space marker over a car. SetPosition moves it above the car and shows it again.
 * UpdateIndicator tints it from green toward red as anger time grows. Hide turns its images off
 * until the next SetPosition.
 */
using UnityEngine;

using UnityEngine.UI;

public class IndicatorAnger : MonoBehaviour {

    [SerializeField]
    public RectTransform rectTransform;
    public Image BeckIndicator;
    public Image AngerIndicator;

    [SerializeField]
    public Image Indicator;

    [SerializeField]
    public Animator animator;

    private Color color = new Color (1f, 1f, 1f, 0);

    private bool visible = true;

    void Start () {
    }
    
    void Update () {
    }

    public void SetPosition (Vector3 posCar) {
        posCar.y += 1.5f;
        rectTransform.position = Camera.main.WorldToScreenPoint (posCar);
        if (!visible) {
            BeckIndicator.enabled = true;
            AngerIndicator.enabled = true;
            Indicator.gameObject.SetActive (true);
            visible = true;
        }
    }

    public void UpdateIndicator (float angerTime) {
        color.a = 0.2f * angerTime;
        // Lerp clamps its factor to 0..1, so at angerTime 3 the tint is about halfway (0.48), and
        // from 6.25 on it is pure red.
        Indicator.color = Color.Lerp (Color.green, Color.red, 0.16f * angerTime);
    }

    public void Hide () {
        BeckIndicator.enabled = false;
        AngerIndicator.enabled = false;
        Indicator.gameObject.SetActive (false);
        visible = false;
    }
}
