// Stand-in for Unity's Object and ScriptableObject: Unity's null for destroyed objects, Instantiate
// (whole hierarchies with their components) and the object searches over the live scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string nameField = "";

        /// A component's name is its GameObject's.
        public string name
        {
            get => this is Component c && c.gameObjectField != null ? c.gameObjectField.name : nameField;
            set
            {
                if (this is Component c && c.gameObjectField != null)
                {
                    c.gameObjectField.name = value;
                }
                else
                {
                    nameField = value;
                }
            }
        }

        public override int GetHashCode() => base.GetHashCode();
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                Engine.DestroyNow(obj);
            }
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object =>
            Engine.Find<T>(includeInactive).FirstOrDefault();

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            Engine.Find<T>(includeInactive).ToArray();
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Here CreateInstance only constructs the object, while Unity's
        /// ScriptableObject.CreateInstance also calls the new object's Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T));
    }

    /// Copies objects for Instantiate: the hierarchy first, then the components' fields, with
    /// references into the copied hierarchy pointed at the copies.
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                // A ScriptableObject copy gets every instance field here, private and
                // non-serialized ones included; Unity's Instantiate copies only serialized fields.
                CopyFields(so, copy, new Dictionary<Object, Object>(), true);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject root = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var cloneRoot = CopyHierarchy(root, map, null);
            cloneRoot.name = root.name + "(Clone)";
            cloneRoot.transform.localPosition = root.transform.position;
            cloneRoot.transform.localRotation = root.transform.rotation;
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map, from.GetType().Assembly == typeof(Object).Assembly);
                    if (from is Behaviour b)
                    {
                        ((Behaviour)pair.Value).enabledField = b.enabledField;
                    }
                }
            }
            Engine.Activate(cloneRoot);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject(source.name) { layer = source.layer };
            go.activeSelfField = source.activeSelfField;
            go.pending = true;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var component in source.components)
            {
                if (!(component is Transform))
                {
                    map[component] = go.AddComponentRaw(component.GetType());
                }
            }
            foreach (Transform child in source.transform)
            {
                CopyHierarchy(child.gameObject, map, go.transform);
            }
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map, bool allFields)
        {
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(ScriptableObject) && type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (allFields || Serialized(field))
                    {
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
        }

        internal static bool Serialized(FieldInfo field) =>
            !field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.FieldType.IsInterface;

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++)
                    {
                        arrayCopy.SetValue(Remap(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(Remap(item, map));
                    }
                    return listCopy;
                // Any other value comes back as the same reference, so original and clone share
                // instances of [Serializable] classes such as AnimationCurve or Gradient, which
                // Unity's Instantiate copies; a UnityEvent becomes a new empty instance here,
                // while Unity keeps its persistent listeners.
                default:
                    return value is Events.UnityEventBase ? Activator.CreateInstance(value.GetType()) : value;
            }
        }
    }
}
