// Stand-in for the rest of Unity that the scripts use (UnityEngine, UnityEngine.UI): PlayerPrefs in memory,
// the camera, sound that prints the clip it plays, sprites, UI texts and images, debug drawing and the editor's attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public class Camera : Behaviour {
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // the camera looks straight down: across, up the screen, and the depth below it
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x - transform.position.x, p.z - transform.position.z, transform.position.y - p.y);
    }

    public class AudioClip : Object {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
    }

    public class SpriteRenderer : Component {
        public Color color = Color.white;
        internal override string Shows => "sprite " + color;
    }

    public class Animator : Component { }

    public static class Debug {
        public static void DrawRay(Vector3 start, Vector3 direction) { }
    }

    public static class Gizmos {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum TextAnchor { UpperCenter }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
        internal override string Shows => enabled ? $"\"{text}\"" : null;
    }

    public class Image : Behaviour {
        public Color color = Color.white;
        internal override string Shows => enabled ? "image " + color : null;
    }
}
