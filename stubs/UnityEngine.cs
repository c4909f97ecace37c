// Stand-in for the Unity engine: the members that the scripts call, a frame loop that the host
// drives with Engine.Frame, the keys it holds, and plain box physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Time
    {
        // One physics step a frame.
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Counts frames times fixedDeltaTime, not elapsed game time as in Unity.
        /// </summary>
        public static float time => Engine.frame * fixedDeltaTime;
        internal static int Frames(float seconds) => (int)Math.Round(seconds / fixedDeltaTime);
    }

    public static class Input
    {
        internal static string[] held = { }, before = { };
        public static bool GetKey(string key) => held.Contains(key);
        public static bool GetKeyDown(string key) => GetKey(key) && !before.Contains(key);
        /// <summary>
        /// The axis name is ignored and the value jumps between -1, 0 and 1, unlike Unity's named,
        /// smoothed axes.
        /// </summary>
        public static float GetAxis(string axis) => (GetKey("d") ? 1 : 0) - (GetKey("a") ? 1 : 0);
    }

    public class WaitForSeconds
    {
        internal int frames;
        public WaitForSeconds(float seconds) { frames = Time.Frames(seconds); }
    }

    public class Object
    {
        internal int destroyFrame = int.MaxValue;
        /// <summary>
        /// Only a null check here; Unity's Object also converts to false once the object is
        /// destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;
        public static void Destroy(Object obj, float t) { obj.destroyFrame = Engine.frame + Time.Frames(t); }

        /// <summary>
        /// The rotation is ignored and components are copied shallowly; Unity applies the rotation
        /// and clones child objects too.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.tag);
            copy.transform.position = position;
            // All but the Transform, which is first.
            foreach (Component c in original.components.Skip(1))
            {
                copy.Add((Component)c.MemberwiseClone());
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool started;
        public GameObject gameObject => this;

        /// <summary>
        /// The argument becomes the tag, whereas Unity's GameObject(string) sets the name and
        /// leaves the tag Untagged.
        /// </summary>
        public GameObject(string tag)
        {
            this.tag = tag;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();

        // Messages are private methods found by name, as in Unity.
        internal void Send(string message, params object[] args)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>())
            {
                // Only non-public methods are found; Unity also calls public ones.
                b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(b, args);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) { Engine.Run(routine); }
    }

    public class Camera : Component
    {
        /// <summary>
        /// With no object tagged MainCamera this throws, where Unity returns null.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")[0].GetComponent<Camera>();
    }

    public class ParticleSystem : Component
    {
        public int emitted;
        public void Emit(int count) { emitted += count; }
    }

    // A box of half-extents around its object's position, solid or a trigger.
    public class Collider : Component
    {
        public Vector3 extents;
        public bool isTrigger;
        public bool enabled = true;

        internal bool Overlaps(Collider c)
        {
            Vector3 d = transform.position - c.transform.position, e = extents + c.extents;
            return Mathf.Abs(d.x) < e.x && Mathf.Abs(d.y) < e.y && Mathf.Abs(d.z) < e.z;
        }
    }

    public class ControllerColliderHit
    {
        public Transform transform;
    }

    public class CharacterController : Collider
    {
        public bool isGrounded;

        // Coming down onto a solid box lands on its top; each solid box run into is told.
        public void Move(Vector3 motion)
        {
            Vector3 from = transform.position;
            transform.position = from + motion;
            isGrounded = false;
            foreach (Collider c in Engine.Colliders().Where(c => c != this && !c.isTrigger && Overlaps(c)))
            {
                float top = c.transform.position.y + c.extents.y;
                if (motion.y < 0 && from.y - extents.y >= top)
                {
                    transform.position.y = top + extents.y;
                    isGrounded = true;
                }
                gameObject.Send("OnControllerColliderHit", new ControllerColliderHit { transform = c.transform });
            }
        }
    }

    // The Unity player's part: the scene and its frame loop.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static int frame;
        static List<(IEnumerator routine, int wake)> routines = new List<(IEnumerator, int)>();
        static HashSet<(Collider, Collider)> entered = new HashSet<(Collider, Collider)>();

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            entered.Clear();
            frame = 0;
            Input.held = Input.before = new string[0];
        }

        internal static List<Collider> Colliders() => objects.SelectMany(o => o.components.OfType<Collider>()).ToList();

        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                routines.Add((routine, frame + (routine.Current is WaitForSeconds w ? w.frames : 1)));
            }
        }

        // One frame with the given keys held; objects that join in it start in the next.
        public static void Frame(params string[] keys)
        {
            frame++;
            Input.before = Input.held;
            Input.held = keys;
            List<GameObject> now = objects.ToList();
            foreach (GameObject o in now.Where(o => !o.started))
            {
                o.started = true;
                o.Send("Start");
            }
            now.ForEach(o => o.Send("FixedUpdate"));
            List<Collider> colliders = Colliders();
            foreach (Collider t in colliders.Where(c => c.isTrigger))
            {
                // A pair is entered once until Reset, so OnTriggerEnter never fires again after
                // the boxes part, unlike Unity.
                foreach (Collider c in colliders.Where(c => c.gameObject != t.gameObject && t.Overlaps(c) && entered.Add((t, c))))
                {
                    t.gameObject.Send("OnTriggerEnter", c);
                }
            }
            now.ForEach(o => o.Send("Update"));
            List<(IEnumerator routine, int wake)> due = routines.FindAll(r => r.wake <= frame);
            routines.RemoveAll(r => r.wake <= frame);
            due.ForEach(r => Run(r.routine));
            objects.RemoveAll(o => o.destroyFrame <= frame);
        }
    }
}
