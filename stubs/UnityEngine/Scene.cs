// Stand-in for the Unity engine (not Unity's code): what the engine keeps of the running scene,
// the lifecycle rules (Awake, OnEnable, Start, OnDisable, OnDestroy), Instantiate's clone, and the
// frame's phases that Host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal class Invocation { internal MonoBehaviour m_Owner; internal string m_Method; internal double m_Time; }

        internal static readonly HashSet<Object> mObjects = new HashSet<Object>();
        internal static readonly List<GameObject> mGameObjects = new List<GameObject>();
        internal static readonly List<Object> mToDestroy = new List<Object>();
        internal static readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        internal static readonly List<Invocation> mInvokes = new List<Invocation>();

        internal static void Clear()
        {
            foreach (var o in mObjects) o.m_Destroyed = true;
            mObjects.Clear(); mGameObjects.Clear(); mToDestroy.Clear(); mCoroutines.Clear(); mInvokes.Clear();
        }

        /// <summary>Awake once, then OnEnable when enabled.</summary>
        internal static void Wake(Component c)
        {
            if (c.m_Destroyed) return;
            c.EngineEnable();
            if (!(c is Behaviour b)) return;
            if (!b.m_Awoken) { b.m_Awoken = true; Messages.Call(b, "Awake", null, false); }
            if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) Messages.Call(b, "OnEnable", null, false);
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) if (go.activeInHierarchy) Wake(c);
            foreach (Transform child in go.transform) if (child.gameObject.m_ActiveSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform) if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && b.m_Awoken && b.m_Enabled) Messages.Call(b, "OnDisable", null, false);
                if (c is MonoBehaviour m) foreach (var co in mCoroutines) if (co.m_Owner == (object)m) co.m_Done = true;
            }
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            if (!go.InScene || before == go.activeInHierarchy) return;
            if (before) Deactivate(go); else Activate(go);
        }

        static IEnumerable<MonoBehaviour> Running(bool started)
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in mGameObjects.ToArray())
                if (go.InScene && go.activeInHierarchy)
                    foreach (var c in go.m_Components)
                        if (c is MonoBehaviour m && m.m_Enabled && m.m_Awoken && m.m_Started == started) list.Add(m);
            return list;
        }

        internal static void CallStarts()
        {
            foreach (var m in Running(false))
                if (!m.m_Destroyed && !m.m_Started && m.m_Enabled && m.gameObject.activeInHierarchy) { m.m_Started = true; Messages.Call(m, "Start", null, false); }
        }

        internal static void CallAll(string message)
        {
            foreach (var m in Running(true)) if (!m.m_Destroyed && m.m_Enabled && m.gameObject.activeInHierarchy) Messages.Call(m, message, null, false);
        }

        internal static void Broadcast(string message, object value)
        {
            foreach (var go in mGameObjects.ToArray())
                if (go.InScene && go.activeInHierarchy)
                    foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour) Messages.Call(c, message, value, value != null);
        }

        internal static void StepInvokes()
        {
            foreach (var i in mInvokes.ToArray())
            {
                if (!mInvokes.Contains(i) || i.m_Time > Time.mTime + 1e-5) continue;
                mInvokes.Remove(i);
                if (!i.m_Owner.m_Destroyed) Messages.Call(i.m_Owner, i.m_Method, null, false);
            }
        }

        internal static void StepCoroutines()
        {
            foreach (var co in mCoroutines.ToArray())
                if (!co.m_Done && !co.m_Owner.m_Destroyed && co.Ready) co.Step();
            mCoroutines.RemoveAll(co => co.m_Done || co.m_Owner.m_Destroyed);
        }

        internal static void ProcessDestroys()
        {
            while (mToDestroy.Count > 0)
            {
                var batch = mToDestroy.ToArray();
                mToDestroy.Clear();
                foreach (var o in batch)
                {
                    if (o.m_Destroyed) continue;
                    if (o is GameObject go) DestroyGameObject(go);
                    else if (o is Component c) DestroyComponent(c);
                    else Forget(o);
                }
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.InScene && go.activeInHierarchy) Deactivate(go);
            go.transform.SetParentRaw(null);
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && b.m_Awoken) Messages.Call(b, "OnDestroy", null, false);
                Forget(c);
            }
            mGameObjects.Remove(go);
            Forget(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.m_Awoken)
            {
                if (b.m_Enabled && c.gameObject.InScene && c.gameObject.activeInHierarchy) Messages.Call(b, "OnDisable", null, false);
                Messages.Call(b, "OnDestroy", null, false);
            }
            c.gameObject.m_Components.Remove(c);
            Forget(c);
        }

        internal static void Forget(Object o)
        {
            o.m_Destroyed = true;
            mObjects.Remove(o);
            mInvokes.RemoveAll(i => i.m_Owner == (object)o);
        }

        #region Instantiate
        /// <summary>
        /// Clones the whole hierarchy of what is passed; serialized fields are copied and every
        /// reference into the original hierarchy points at the clone's counterpart.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
            if (copy.activeInHierarchy) Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform) CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // A null field of a [Serializable] class stays null in the clone, where Unity's
            // serializer gives the clone a fresh default instance.
            if (value != null && !(value is string) && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Assembly != typeof(string).Assembly)
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, value.GetType(), map);
                return copy;
            }
            // Values not handled above, such as a Dictionary, are handed to the clone as the same
            // reference; Unity's Instantiate does not serialize such fields, so its clone keeps
            // its own initial value instead.
            return value;
        }
        #endregion
    }
}
