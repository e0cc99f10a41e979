// Stand-in for Unity's player loop: the host (the example, the tests) calls Step(dt) for each frame.
// Also holds the scene state: root objects, live behaviours, coroutines, Invoke timers, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Advanced only by the dt passed to Step, not read from a real clock as in Unity, so time
        /// spent outside Step never shows here.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class EngineLoop
    {
        internal sealed class PendingInvoke
        {
            internal readonly MonoBehaviour m_Owner;
            internal readonly string m_Method;
            internal readonly float m_Due;

            internal PendingInvoke(MonoBehaviour owner, string method, float due)
            {
                m_Owner = owner;
                m_Method = method;
                m_Due = due;
            }
        }

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        internal static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        /// <summary>Per-frame work of other stand-ins (tweens), run after the coroutines.</summary>
        internal static readonly List<Action> s_Tickers = new List<Action>();
        internal static bool s_Cloning;
        private static float s_FixedAccumulator;

        /// <summary>Advances one frame by dt seconds of real time.</summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            // Unlike Unity, dt is not capped by Time.maximumDeltaTime, so one long Step advances
            // Time.time by the whole scaled dt and runs roughly dt / fixedDeltaTime FixedUpdate
            // rounds below.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            s_FixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && s_FixedAccumulator >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                TriggerContacts.Step();
            }

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started && Live(mb))
                {
                    mb.m_Started = true;
                    mb.SendMessageInternal("Start");
                }
            }
            Broadcast("Update");
            RunCoroutines(false);
            foreach (PendingInvoke inv in s_Invokes.ToArray())
            {
                if (Time.time >= inv.m_Due && s_Invokes.Remove(inv) && !inv.m_Owner.m_Destroyed)
                {
                    inv.m_Owner.SendMessageInternal(inv.m_Method);
                }
            }
            foreach (Action tick in s_Tickers.ToArray())
            {
                tick();
            }
            Broadcast("LateUpdate");
            RunCoroutines(true);

            foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
            {
                if (Time.time >= d.Value)
                {
                    s_Destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        /// <summary>Empties the scene and resets the clock (between tests).</summary>
        public static void Reset()
        {
            foreach (GameObject root in s_Roots.ToArray())
            {
                DestroyNow(root);
            }
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Tickers.Clear();
            s_FixedAccumulator = 0f;
            Time.timeScale = 1f;
            Time.time = 0f;
        }

        private static bool Live(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && Live(mb))
                {
                    mb.SendMessageInternal(message);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy)
                {
                    c.m_Done = true;
                }
                else if (c.Ready(endOfFrame))
                {
                    c.Advance();
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyTree(go);
                Transform parent = go.transform.m_Parent;
                if (parent != null)
                {
                    parent.m_Children.Remove(go.transform);
                }
                s_Roots.Remove(go);
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses
                // to destroy a Transform component and logs an error.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                DestroyComponent(c);
            }
            go.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.SendDisable();
                if (mb.m_Awoken)
                {
                    mb.SendMessageInternal("OnDestroy");
                }
                s_Invokes.RemoveAll(i => i.m_Owner == mb);
            }
            c.m_Destroyed = true;
        }

        /// <summary>Every object of the subtree that is active in the hierarchy now.</summary>
        internal static List<GameObject> ActiveSubtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            CollectActive(go, list);
            return list;
        }

        private static void CollectActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                CollectActive(child.gameObject, list);
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to the objects whose active state changed.</summary>
        internal static void ApplyActivation(GameObject go, List<GameObject> before)
        {
            if (s_Cloning)
            {
                return;
            }
            List<GameObject> after = ActiveSubtree(go);
            foreach (GameObject g in before)
            {
                if (!after.Contains(g))
                {
                    foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                    {
                        mb.SendDisable();
                    }
                }
            }
            foreach (GameObject g in after)
            {
                if (before.Contains(g))
                {
                    continue;
                }
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                {
                    if (!g.activeInHierarchy)
                    {
                        break;
                    }
                    mb.SendAwake();
                    if (mb.enabled && !mb.m_Destroyed)
                    {
                        mb.SendEnable();
                    }
                }
            }
        }

        /// <summary>Turns the plain Transform of an object into a RectTransform (UI objects).</summary>
        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.transform is RectTransform rect)
            {
                return rect;
            }
            Transform old = go.transform;
            rect = new RectTransform();
            rect.m_GameObject = go;
            rect.m_Parent = old.m_Parent;
            rect.m_LocalPosition = old.m_LocalPosition;
            rect.m_LocalRotation = old.m_LocalRotation;
            rect.m_LocalScale = old.m_LocalScale;
            rect.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rect.m_Children)
            {
                child.m_Parent = rect;
            }
            if (old.m_Parent != null)
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
            }
            go.m_Components[go.m_Components.IndexOf(old)] = rect;
            go.m_Transform = rect;
            return rect;
        }

        /// <summary>
        /// Instantiate: deep-clones the hierarchy with its components and their serialized fields;
        /// references inside the copied hierarchy point at the copies.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            GameObject source = original is GameObject g ? g : (original as Component)?.gameObject;
            if (source == null)
            {
                // Unity's Instantiate also clones other Object kinds such as ScriptableObjects or
                // materials; here anything that is neither a GameObject nor a Component throws.
                throw new ArgumentException("Instantiate: the object to clone is null or not a scene object.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            s_Cloning = true;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                s_Cloning = false;
            }
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldPositionStays && !position.HasValue)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            else
            {
                s_Roots.Add(copy);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            ApplyActivation(copy, new List<GameObject>());
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            if (source.transform is RectTransform srcRect)
            {
                MakeRect(copy).sizeDelta = srcRect.sizeDelta;
            }
            Transform t = copy.transform;
            t.m_LocalPosition = source.transform.m_LocalPosition;
            t.m_LocalRotation = source.transform.m_LocalRotation;
            t.m_LocalScale = source.transform.m_LocalScale;
            map[source] = copy;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                {
                    map[c] = t;
                    continue;
                }
                if (c.m_Destroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).enabled = b.enabled;
                }
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.m_Parent = t;
                t.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), true);
                    if (serialized && Serializable(f.FieldType))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            // Any struct counts as serializable here, while Unity serializes only its own built-in
            // structs and ones marked [Serializable].
            return t.IsValueType || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // A [Serializable] class value is returned as the same reference, so the original and
            // the clone share it; Unity's Instantiate gives the clone its own copy of such an
            // object.
            return value;
        }
    }
}
