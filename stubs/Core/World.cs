// Stand-in for Unity's player loop: the live objects, the lifecycle messages, the frame order, deferred Destroy
// and Instantiate's copy of a hierarchy. Not part of Unity's API (internal to the stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal sealed class PendingInvoke
        {
            public readonly string method;
            public readonly float at;
            public PendingInvoke(string method, float at) { this.method = method; this.at = at; }
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pendingWake = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static readonly HashSet<MonoBehaviour> enabledCalled = new HashSet<MonoBehaviour>();
        static int suspended;
        static float fixedAccumulator;
        internal static readonly List<Exception> exceptions = new List<Exception>();

        internal static void Register(GameObject go) { objects.Add(go); }

        static bool InWorld(GameObject g)
        {
            return !g.destroyed && !g.transform.root.gameObject.isAsset;
        }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(InWorld).ToArray(); }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject g in LiveObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a message on a behaviour; false when it has no such method.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = withArg ? FindMethod(mb.GetType(), name, 1) : null;
            object[] args = null;
            if (m != null) args = new[] { arg };
            else
            {
                m = FindMethod(mb.GetType(), name, 0);
                if (m == null) return false;
                args = new object[0];
            }
            try
            {
                object result = m.Invoke(mb, args);
                // Every message that returns an IEnumerator is started as a coroutine here, Awake
                // and Update included. Unity accepts this only for some messages, such as Start,
                // and logs an error for others, such as Update.
                if (result is IEnumerator routine && !mb.destroyed) mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        internal static void SendLifecycle(Object o, string name)
        {
            MethodInfo m = o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            try { m.Invoke(o, null); } catch (Exception e) { Report(e); }
        }

        // ---- lifecycle ----

        internal static void Suspend() { suspended++; }

        internal static void Resume()
        {
            if (--suspended > 0) return;
            while (pendingWake.Count > 0)
            {
                Component c = pendingWake[0];
                pendingWake.RemoveAt(0);
                Wake(c);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (suspended > 0) pendingWake.Add(c);
            else Wake(c);
        }

        static void Wake(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && enabledCalled.Add(mb)) Call(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            if (enabledCalled.Remove(mb)) Call(mb, "OnDisable");
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in Hierarchy(go).ToArray())
            {
                if (g.activeInHierarchy != nowActive) continue;
                foreach (Component c in g.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    if (nowActive) ComponentAdded(mb);
                    else
                    {
                        Disable(mb);
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
            if (value) ComponentAdded(mb);
            else Disable(mb);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// <summary>
        /// An Object that is neither a GameObject nor a Component, such as a ScriptableObject, is
        /// only marked destroyed here, with no messages. Unity sends a ScriptableObject OnDisable
        /// and OnDestroy when it is destroyed.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Hierarchy(go).ToArray())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in Hierarchy(go).ToArray())
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                mb.invokes.Clear();
            }
            c.destroyed = true;
        }

        internal static void UnloadScene()
        {
            foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray())
            {
                DestroyNow(g);
            }
            destroyQueue.RemoveAll(p => p.Key.destroyed);
        }

        // ---- the frame ----

        static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject g in LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    if (c is T t && !c.destroyed && c.EngineRuns) list.Add(t);
                }
            }
            return list;
        }

        static bool Runs(Component c) { return !c.destroyed && c.gameObject != null && c.gameObject.activeInHierarchy && c.EngineRuns; }

        static void Message(string name, bool onlyStarted = true)
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (Runs(mb) && (!onlyStarted || mb.started)) Call(mb, name);
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.started || !mb.awoken || !Runs(mb)) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        static void RunCoroutines(Coroutine.Wake point)
        {
            foreach (GameObject g in LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    foreach (Coroutine co in mb.coroutines.ToArray())
                    {
                        if (!mb.destroyed && co.Ready(point)) co.Step();
                    }
                }
            }
        }

        static void RunInvokes()
        {
            foreach (GameObject g in LiveObjects())
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    foreach (PendingInvoke inv in mb.invokes.ToArray())
                    {
                        if (mb.destroyed || Time.time < inv.at || !mb.invokes.Contains(inv)) continue;
                        mb.invokes.Remove(inv);
                        Call(mb, inv.method);
                    }
                }
            }
        }

        internal static void Frame(float dt)
        {
            Time.unscaledDeltaTime = dt;
            // The host's dt is used as it is. Unity caps Time.deltaTime at Time.maximumDeltaTime,
            // so a long frame reports a smaller delta there.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;

            RunStarts();
            fixedAccumulator += Time.deltaTime;
            // This loop runs as many fixed steps as the accumulator holds: a 1-second dt at the
            // default 0.02 gives 50 FixedUpdate calls in one frame. Unity limits the fixed steps
            // per frame through Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Message("FixedUpdate");
                foreach (Component c in Live<Component>()) if (Runs(c)) c.EngineFixedUpdate();
                Physics.EngineStep(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
            }

            RunStarts();
            Message("Update");
            foreach (Component c in Live<Component>()) if (Runs(c)) c.EngineUpdate();
            RunInvokes();
            RunCoroutines(Coroutine.Wake.Frame);
            Message("LateUpdate");
            foreach (Component c in Live<Component>()) if (Runs(c)) c.EngineLateUpdate();
            // OnGUI is called once per frame here. Unity calls OnGUI several times a frame, once
            // for each GUI event such as layout and repaint.
            Message("OnGUI");
            RunCoroutines(Coroutine.Wake.EndOfFrame);
            Input.EngineEndFrame();

            foreach (KeyValuePair<Object, float> p in destroyQueue.ToArray())
            {
                if (p.Value > Time.time) continue;
                destroyQueue.Remove(p);
                DestroyNow(p.Key);
            }
            SceneManagement.SceneManager.EndOfFrame();
        }

        internal static void Reset()
        {
            foreach (GameObject g in objects)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            objects.Clear();
            pendingWake.Clear();
            destroyQueue.Clear();
            enabledCalled.Clear();
            exceptions.Clear();
            suspended = 0;
            fixedAccumulator = 0f;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldSpace)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)CloneMembers(original, new Dictionary<Object, Object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Suspend();
            try
            {
                GameObject root = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                }
                root.name = source.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                    root.transform.rotation = rotation.Value;
                }
                else if (parent != null && worldSpace)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
                foreach (GameObject g in Hierarchy(root))
                {
                    foreach (Component c in g.components) pendingWake.Add(c);
                }
            }
            finally
            {
                Resume();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActiveRaw(source.activeSelf);
            map[source] = go;
            if (source.transform.GetType() != typeof(Transform)) go.AddComponent(source.transform.GetType());
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t == typeof(Transform)) break;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (t.Assembly == engineAssembly)
                    {
                        if (f.IsInitOnly) continue;
                    }
                    else if (!IsSerialized(f)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map, t.Assembly == engineAssembly));
                }
            }
        }

        /// <summary>As Unity's serializer does for a new script: null serialized strings, arrays, lists and
        /// serializable classes (UnityEvent among them) get an empty value.</summary>
        internal static void InitSerializedFields(object target, int depth = 0)
        {
            // Filling stops below depth 7, so eight levels of nested serializable objects get
            // empty values. Unity's serializer allows a depth of ten.
            if (depth > 7) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type type = target.GetType();
            if (type.Assembly == engineAssembly) return;
            foreach (FieldInfo f in type.GetFields(flags))
            {
                if (f.DeclaringType.Assembly == engineAssembly || !IsSerialized(f) || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                else if (t.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(t);
                    InitSerializedFields(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested collections pass this check, such as arrays of arrays, multidimensional
            // arrays and lists of lists, because only the innermost element type is tested.
            // Unity's serializer serializes none of these.
            if (t.IsArray) return IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            return t.Assembly == engineAssembly || t.IsSerializable;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, bool engineOwned)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type) return v;
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, engineOwned), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CloneValue(item, map, engineOwned));
                return copy;
            }
            if (v is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[CloneValue(e.Key, map, engineOwned)] = CloneValue(e.Value, map, engineOwned);
                return copy;
            }
            if (t.IsValueType) return v;
            if (t.Assembly != engineAssembly && !t.IsSerializable) return v;
            return CloneMembers(v, map, engineOwned);
        }

        static object CloneMembers(object v, Dictionary<Object, Object> map, bool engineOwned)
        {
            MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            object copy = memberwise.Invoke(v, null);
            // Every field of a copied plain object is carried over, including private fields
            // without SerializeField and NonSerialized fields. Unity's Instantiate serializes such
            // an object and loses those fields, so they get their initial values in the copy.
            for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, CloneValue(f.GetValue(v), map, engineOwned || t.Assembly == engineAssembly));
                }
            }
            return copy;
        }
    }
}
