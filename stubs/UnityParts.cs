// Stand-in for the rest of Unity that the scripts touch: sphere physics with trigger and collision
// messages and Raycast, Rigidbody, Animator, audio, materials, cameras, cursor, Application, Debug,
// the attributes, UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems and TextMesh Pro.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders are spheres: a SphereCollider has its radius, any other collider 0.5.
    /// </summary>
    public class Collider : Behaviour
    {
        public bool isTrigger;
        internal virtual float Radius => 0.5f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Radius => radius;
    }

    public class Collision
    {
        public Collider collider;
        /// <summary>
        /// Unity gives the object of the other collider's Rigidbody when it has one. This stub
        /// always gives the collider's own object.
        /// </summary>
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
        }

        /// <summary>
        /// Pairs that overlap now but did not on the step before get OnTriggerEnter when either is
        /// a trigger, else OnCollisionEnter, on both sides; colliders of one Rigidbody never pair.
        /// Trigger pairs that stop overlapping, both colliders still there, get OnTriggerExit.
        /// </summary>
        internal static void Step()
        {
            // Unity sends these messages only when at least one collider of the pair has a
            // Rigidbody or CharacterController, and it also sends Stay messages and
            // OnCollisionExit. Here overlapping colliders need no Rigidbody, and only Enter
            // messages and trigger Exit messages are sent.
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                Collider a = all[i];
                Rigidbody body = a.GetComponentInParent<Rigidbody>();
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider b = all[j];
                    if (a.gameObject == b.gameObject || (body && body == b.GetComponentInParent<Rigidbody>())
                        || Vector3.Distance(a.transform.position, b.transform.position) > a.Radius + b.Radius)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
                    Tell(a, trigger ? b : new Collision { collider = b }, message);
                    Tell(b, trigger ? a : new Collision { collider = a }, message);
                }
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && all.Contains(a) && all.Contains(b))
                {
                    Tell(a, b, "OnTriggerExit");
                    Tell(b, a, "OnTriggerExit");
                }
            }
            touching = now;
        }

        /// <summary>
        /// The message goes to the collider's object and to the object of the Rigidbody it belongs to.
        /// </summary>
        static void Tell(Collider self, object other, string message)
        {
            Host.Send(self.gameObject, message, other);
            Rigidbody body = self.GetComponentInParent<Rigidbody>();
            if (body && body.gameObject != self.gameObject)
            {
                Host.Send(body.gameObject, message, other);
            }
        }

        /// <summary>
        /// The nearest collider the ray enters within maxDistance; one holding the origin is skipped.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders())
            {
                Vector3 toCenter = c.transform.position - origin;
                float along = Vector3.Dot(toCenter, d);
                float miss = toCenter.magnitude * toCenter.magnitude - along * along;
                float r = c.Radius;
                if (toCenter.magnitude <= r || along < 0 || miss > r * r)
                {
                    continue;
                }
                float distance = along - (float)Math.Sqrt(r * r - miss);
                if (distance <= maxDistance && (!hitInfo.collider || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, point = origin + d * distance, distance = distance };
                }
            }
            return hitInfo.collider;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>
    /// No gravity: forces change the velocity, and only scripts move the body.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    // Unity collects forces and changes velocity only during the next physics
                    // step. Here velocity changes at once, so reading velocity right after
                    // AddForce already shows the change.
                    velocity += force / mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                case ForceMode.VelocityChange:
                    velocity += force;
                    break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value) => bools[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            // In Unity, isPlaying is read-only and turns false once the clip finishes. Here it is
            // a plain field that keeps whatever Play or PlayOneShot last set.
            isPlaying = clip;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            isPlaying = oneShot;
        }
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : default;
    }

    public class MeshRenderer : Component
    {
    }

    public class Camera : Behaviour
    {
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>
        /// Set by Quit; the host reads it and ends the run.
        /// </summary>
        public static bool hasQuit;

        public static void Quit()
        {
            hasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class ContentSizeFitter : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke() => calls.ToList().ForEach(c => c());
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text;
    }
}
