// Stand-in for Unity's player loop internals: object registry, messages, activation, destruction, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The components of type T on active scene objects.</summary>
        internal static List<T> Live<T>()
        {
            var r = new List<T>();
            foreach (GameObject g in objects)
                foreach (Component c in g.comps) if (c is T t && g.Live) r.Add(t);
            return r;
        }

        /// <summary>True while a scene is being built: its objects wake once the whole scene stands, as after a scene load.</summary>
        internal static bool loading;

        /// <summary>As the serializer does for a new component: null serialized strings, arrays, lists and [Serializable] classes get empty instances.</summary>
        internal static void Serialize(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || typeof(Object).IsAssignableFrom(ft)) continue;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) || ft.IsClass && ft.IsSerializable && ft.Namespace?.StartsWith("System") != true && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.comps.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        /// <summary>Finds a message method (any access, also in base classes) taking at most one argument.</summary>
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message on a behaviour; an IEnumerator result runs as a coroutine. Returns whether it had one.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && mb.gameObject.Live) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Activate(GameObject go)
        {
            if (loading) return;
            foreach (MonoBehaviour mb in go.comps.OfType<MonoBehaviour>().ToArray())
            {
                if (!go.Live) return;
                mb.Wake();
                if (mb.enabled && go.Live && !mb.destroyed) mb.DoEnable();
            }
            foreach (Transform ch in go.transform.children.ToArray())
                if (go.Live && ch.gameObject.Live) Activate(ch.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.comps.OfType<MonoBehaviour>().ToArray())
            {
                mb.DoDisable();
                mb.StopAllCoroutines();
            }
            foreach (Transform ch in go.transform.children.ToArray())
                if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                if (go.Live) Deactivate(go);
                GameObject[] all = go.Tree(true).ToArray();
                foreach (MonoBehaviour mb in all.SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToArray())
                    if (mb.awoken) Call(mb, "OnDestroy");
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.comps) Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                if (c is MonoBehaviour mb)
                {
                    mb.DoDisable();
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                Forget(c);
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); behaviours.Remove(mb); }
            c.destroyed = true;
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        internal static void Advance(Coroutine c)
        {
            if (c.done) return;
            bool more = false;
            if (c.owner && c.owner.gameObject.Live)
            {
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (!more || c.done)
            {
                c.Stop();
                foreach (Coroutine p in coroutines.Where(p => p.wait == c).ToArray()) Advance(p);
                return;
            }
            object w = c.routine.Current;
            c.frame = Time.frameCount;
            if (w is WaitForSeconds s) c.until = Time.time + s.seconds;
            else if (w is IEnumerator e && !(w is CustomYieldInstruction)) w = c.owner.StartCoroutine(e);
            c.wait = w;
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.Ready(endOfFrame)) Advance(c);
        }

        internal static void Broadcast(string message, bool starting = false)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.enabledLive || mb.destroyed || mb.started != !starting) continue;
                mb.started = true;
                Call(mb, message);
            }
        }

        internal static void ProcessDestroys()
        {
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>Instantiate: clones a GameObject hierarchy (or a lone object) with every field, remapping references into the clone.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                Object copy = (Object)CloneObject(original, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject[] src = srcRoot.Tree(true).ToArray();
            foreach (GameObject g in src)
            {
                var n = new GameObject(g.name, false) { tag = g.tag, layer = g.layer };
                if (!g.activeSelf) n.SetActive(false);
                map[g] = n;
                map[g.transform] = n.transform;
                foreach (Component c in g.comps.Skip(1))
                {
                    Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    Attach(n, nc);
                    map[c] = nc;
                }
            }
            foreach (GameObject g in src)
            {
                GameObject n = (GameObject)map[g];
                Transform t = g.transform, nt = n.transform;
                nt.localPosition = t.localPosition; nt.localRotation = t.localRotation; nt.localScale = t.localScale;
                if (g != srcRoot) { nt.parentT = (Transform)map[t.parentT]; nt.parentT.children.Add(nt); }
                for (int i = 1; i < g.comps.Count; i++)
                {
                    Component c = g.comps[i], nc = (Component)map[c];
                    CopyFields(c, nc, map);
                    if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                }
            }
            GameObject root = (GameObject)map[srcRoot];
            root.name = srcRoot.name + "(Clone)";
            root.transform.localPosition = position ?? srcRoot.transform.position;
            root.transform.localRotation = rotation ?? srcRoot.transform.rotation;
            foreach (GameObject g in src) { GameObject n = (GameObject)map[g]; n.inScene = true; objects.Add(n); }
            if (root.Live) Activate(root);
            return (Object)map[original];
        }

        /// <summary>
        /// Copies every instance field below MonoBehaviour, private and non-serialized ones and
        /// delegates too, where Unity's Instantiate copies only serialized fields and leaves the
        /// rest as the new component's constructor and field initializers set them; here only the
        /// objects Unserialized picks keep the clone's own value.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (!Unserialized(v) || f.GetValue(to) == null) f.SetValue(to, Remap(v, map));
                }
        }

        static bool IsList(object v) => v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Objects the engine does not serialize (dictionaries, events, non-[Serializable] classes): a clone keeps the one its constructor built.</summary>
        static bool Unserialized(object v) => v != null && !(v is string || v is Array || v is Delegate || v is Object || v.GetType().IsValueType || IsList(v)
            || v.GetType().IsSerializable && v.GetType().Namespace?.StartsWith("System") != true);

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v is LOD lod) return new LOD(lod.screenRelativeTransitionHeight, (Renderer[])Remap(lod.renderers, map));
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out object m)) return m;
            switch (v)
            {
                case StateMachineBehaviour _: return CloneObject(v, map);
                case Object _: return v;
                case Delegate d:
                    Delegate r = null;
                    foreach (Delegate x in d.GetInvocationList())
                        r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out object nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
                    return r;
                case Array a:
                    Array na = (Array)a.Clone();
                    map[a] = na;
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when IsList(v):
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    map[l] = nl;
                    foreach (object x in l) nl.Add(Remap(x, map));
                    return nl;
            }
            return Unserialized(v) ? v : CloneObject(v, map);
        }

        static object CloneObject(object v, Dictionary<object, object> map)
        {
            object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }
}
