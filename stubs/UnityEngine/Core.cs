// Stand-in for the Unity engine: not the engine itself. It holds only the members the game's code
// calls, written from those calls, and the engine behaviour the code relies on (end-of-frame
// Destroy after which an object compares equal to null, Start before the first Update, Update on
// active objects only, a transform parent chain). The frame itself is run by the Player through
// Frame.step().
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        public string name = "";

        /// <summary>Takes effect at the end of the current frame, as in the engine.</summary>
        public static void Destroy(Object obj)
        {
            if (!((object)obj == null) && !obj.destroyed) Frame.pendingDestroys.Add(obj);
        }

        static bool dead(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (dead(a) || dead(b)) return dead(a) && dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !dead(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            attach(transform);
            all.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only sets the flag: unlike Unity, no OnEnable or OnDisable is sent to the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        void attach(Component c) { c.gameObject = this; c.name = name; components.Add(c); }

        /// <summary>
        /// Unlike Unity, which runs Awake and OnEnable on a new MonoBehaviour at once, this stub
        /// calls neither; the first call a script gets is Start from Frame.step.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            attach(c);
            if (c is EventSystems.EventSystem es) EventSystems.EventSystem.current = es;
            // The first camera added becomes Camera.main whatever its tag, where Unity picks an
            // enabled camera tagged MainCamera.
            if (c is Camera cam && Camera.main == null) Camera.main = cam;
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return null;
        }

        public T GetComponentInChildren<T>() where T : class
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            List<T> found = new List<T>();
            collect(this, found);
            return found.ToArray();
        }

        /// <summary>
        /// Inactive children are searched as well, whereas Unity's GetComponentInChildren and
        /// GetComponentsInChildren skip inactive objects by default.
        /// </summary>
        static void collect<T>(GameObject go, List<T> found) where T : class
        {
            foreach (Component c in go.components) if (c is T t && !c.destroyed) found.Add(t);
            foreach (Transform child in go.transform.children) collect(child.gameObject, found);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if ((object)parentT != null) parentT.children.Remove(this);
            parentT = p;
            if ((object)p != null) p.children.Add(this);
            // Only the world position is kept; Unity would also keep world rotation and scale.
            if (worldPositionStays) position = world;
        }

        public Vector3 lossyScale
        {
            get
            {
                if ((object)parentT == null) return localScale;
                Vector3 s = parentT.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        /// <summary>
        /// Rotation is ignored here: localEulerAngles never enters the position, unlike Unity's
        /// transform.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if ((object)parentT == null) return localPosition;
                Vector3 s = parentT.lossyScale;
                return parentT.position + new Vector3(s.x * localPosition.x, s.y * localPosition.y, s.z * localPosition.z);
            }
            set
            {
                if ((object)parentT == null) { localPosition = value; return; }
                Vector3 s = parentT.lossyScale;
                Vector3 d = value - parentT.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public void Translate(Vector3 by) { position = position + by; }
        public void Rotate(Vector3 euler) { localEulerAngles = localEulerAngles + euler; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public float widthMultiplier = 1;
        public int numPositions;
        public Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] points) { positions = (Vector3[])points.Clone(); }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>A blank placeholder image: it has a name and a size, no pixels.</summary>
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot argument is ignored, unlike Unity, which stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main;
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float x = (p.x - c.x) / (orthographicSize * aspect) * Screen.width / 2f + Screen.width / 2f;
            float y = (p.y - c.y) / orthographicSize * Screen.height / 2f + Screen.height / 2f;
            return new Vector3(x, y, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            float x = (s.x - Screen.width / 2f) / (Screen.width / 2f) * orthographicSize * aspect + c.x;
            float y = (s.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize + c.y;
            return new Vector3(x, y, s.z + c.z);
        }
    }
}
