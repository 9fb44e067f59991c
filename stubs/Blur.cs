// Stand-in for the renderer's blur image effect that Menu.mbBlur switches: nothing is drawn here; a look shows it while enabled.
public class Blur : UnityEngine.MonoBehaviour {
    internal override string Shows => enabled ? "blur" : null;
}
