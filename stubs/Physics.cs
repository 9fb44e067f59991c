// Stand-in for Unity's physics (UnityEngine): box colliders on their world bounds, rays,
// and the trigger and collision messages that overlapping boxes send.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public abstract class Collider : Component {
        public bool isTrigger;
        internal abstract (Vector3 min, Vector3 max) Bounds { get; }
    }

    public class BoxCollider : Collider {
        public Vector3 center, size = Vector3.one;

        /// <summary>
        /// The bounds ignore the transform's scale, unlike Unity, which scales the box's size by
        /// it.
        /// </summary>
        internal override (Vector3, Vector3) Bounds {
            get {
                // a turn about the up axis leaves the height alone
                Quaternion r = transform.rotation;
                Vector3 c = transform.position + r * center, x = r * new Vector3(size.x / 2, 0, 0), z = r * new Vector3(0, 0, size.z / 2);
                var e = new Vector3(Math.Abs(x.x) + Math.Abs(z.x), size.y / 2, Math.Abs(x.z) + Math.Abs(z.z));
                return (c - e, c + e);
            }
        }
    }

    public class Collision {
        public Collider collider;
    }

    public struct RaycastHit {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public struct LayerMask {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public static class Physics {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<(Collider collider, Vector3 min, Vector3 max)> boxes;
        static int boxesFrame = -1;

        // the active boxes and their bounds, read once a frame: nothing moves before the frame's Update
        static List<(Collider collider, Vector3 min, Vector3 max)> Boxes() {
            if (boxesFrame != Engine.frame) {
                boxes = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>())
                    .Select(c => { var (min, max) = c.Bounds; return (c, min, max); }).ToList();
                boxesFrame = Engine.frame;
            }
            return boxes;
        }

        // the nearest collider met within the distance whose layer is in the mask; a ray that starts inside a box does not meet it
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) {
            hit = default;
            foreach (var (c, min, max) in Boxes().Where(b => (layerMask & (1 << b.collider.gameObject.layer)) != 0)) {
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++) {
                    if (Math.Abs(direction[i]) < 1e-6f) {
                        if (origin[i] < min[i] || origin[i] > max[i])
                            far = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > 0 && near <= far && near <= maxDistance) {
                    maxDistance = near;
                    hit = new RaycastHit { point = origin + direction * near, collider = c };
                }
            }
            return hit.collider != null;
        }

        // once a physics step: enter and exit of a trigger, stay and exit of two solid boxes
        internal static void Step() {
            var all = Boxes();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++) {
                    var (a, amin, amax) = all[i];
                    var (b, bmin, bmax) = all[j];
                    // A pair counts here without any Rigidbody, unlike Unity, which needs one on
                    // at least one of the two; two triggers never count here, where Unity tells
                    // them when one has a Rigidbody.
                    if (!(a.isTrigger && b.isTrigger) && Enumerable.Range(0, 3).All(k => amin[k] < bmax[k] && bmin[k] < amax[k]))
                        now.Add((a, b));
                }
            foreach (var (a, b) in now) {
                // Unity also sends OnCollisionEnter and OnTriggerStay, which this stub never
                // sends, and pushes solid boxes apart, which it does not.
                if (!a.isTrigger && !b.isTrigger)
                    Tell(a, b, "OnCollisionStay");
                else if (!touching.Contains((a, b)))
                    Tell(a, b, "OnTriggerEnter");
            }
            var active = all.Select(box => box.collider).ToHashSet();
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && active.Contains(p.Item1) && active.Contains(p.Item2)))
                Tell(a, b, a.isTrigger || b.isTrigger ? "OnTriggerExit" : "OnCollisionExit");
            touching = now;
        }

        static void Tell(Collider a, Collider b, string message) {
            bool trigger = message.StartsWith("OnTrigger");
            Engine.Send(a.gameObject, message, trigger ? b : new Collision { collider = b });
            Engine.Send(b.gameObject, message, trigger ? a : new Collision { collider = a });
        }
    }
}
