// Stand-in for the Unity engine's player loop: not the engine itself. One step is one frame:
// Start once before a component's first Update, Update on every enabled component of an active
// object, OnMouseOver/OnMouseExit for an enabled BoxCollider2D under the mouse, then the destroys.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Frame
    {
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MonoBehaviour mouseOver;

        /// <summary>The live game objects, in creation order.</summary>
        public static List<GameObject> objects { get { return GameObject.all; } }

        static void call(MonoBehaviour m, string method)
        {
            Type t = m.GetType();
            if (!methods.TryGetValue((t, method), out MethodInfo mi))
            {
                for (Type s = t; s != null && mi == null; s = s.BaseType)
                    mi = s.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(t, method)] = mi;
            }
            if (mi == null) return;
            try { mi.Invoke(m, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static bool live(MonoBehaviour m) { return !m.destroyed && m.enabled && m.gameObject.activeInHierarchy; }

        public static void step()
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour m) || !live(m)) continue;
                    if (!m.started) { m.started = true; call(m, "Start"); }
                    // Unlike Unity, no Awake, OnEnable, FixedUpdate or LateUpdate is ever called;
                    // only Start and Update.
                    if (live(m)) call(m, "Update");
                }
            }

            MonoBehaviour hit = underMouse();
            if (mouseOver != null && (object)mouseOver != (object)hit && !mouseOver.destroyed) call(mouseOver, "OnMouseExit");
            mouseOver = hit;
            if (hit != null) call(hit, "OnMouseOver");

            runDestroys();
            Input.down.Clear();
        }

        static MonoBehaviour underMouse()
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
            MonoBehaviour best = null;
            float bestZ = float.MaxValue;
            foreach (GameObject go in GameObject.all)
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled || !go.activeInHierarchy) continue;
                Vector3 c = go.transform.position;
                Vector3 s = go.transform.lossyScale;
                if (Math.Abs(p.x - c.x) > box.size.x * Math.Abs(s.x) / 2 || Math.Abs(p.y - c.y) > box.size.y * Math.Abs(s.y) / 2) continue;
                foreach (Component comp in go.components)
                {
                    // Only the first live script on the hit object is chosen, and no OnMouseEnter
                    // is ever sent, whereas Unity sends mouse events to every script on the
                    // collider's object.
                    if (comp is MonoBehaviour m && live(m) && c.z < bestZ) { best = m; bestZ = c.z; break; }
                }
            }
            return best;
        }

        /// <summary>
        /// Drops every object, as loading a new scene does.
        /// </summary>
        public static void clear()
        {
            GameObject.all.Clear();
            pendingDestroys.Clear();
            mouseOver = null;
            Camera.main = null;
            EventSystems.EventSystem.current = null;
            Input.held.Clear();
            Input.down.Clear();
            Input.mouseButtons = new bool[3];
            Application.quitRequested = false;
        }

        public static void runDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object[] now = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object o in now) destroyNow(o);
            }
        }

        /// <summary>
        /// Unlike Unity, no OnDestroy or OnDisable is sent to destroyed components.
        /// </summary>
        static void destroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) destroyNow(child.gameObject);
                go.transform.SetParent(null, false);
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                GameObject.all.Remove(go);
            }
            else if (o is Transform t) destroyNow(t.gameObject);
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }
    }
}
