// What the Unity editor does when it reads a scene or prefab: makes objects and components and sets
// their serialized fields, private ones included.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BusGame.Host
{
    /// <summary>
    /// Imported with `using static` by the asset and sandbox builders, so its helpers are called
    /// there without a class prefix.
    /// </summary>
    public static class Inspector
    {
        /// <summary>
        /// The parent is set before localPosition, so a given position is relative to the parent.
        /// With no parent it equals a world position.
        /// </summary>
        public static GameObject Obj(string name, Transform parent = null, Vector3? position = null, string tag = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent);
            if (position.HasValue) go.transform.localPosition = position.Value;
            if (tag != null) go.tag = tag;
            return go;
        }

        /// <summary>Adds a component and sets its fields by name, as the inspector would.</summary>
        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            // If the object already has a T, the fields are set on that component and no second
            // one is added.
            T c = go.GetComponent<T>() ?? go.AddComponent<T>();
            foreach (var (field, value) in fields) Set(c, field, value);
            return c;
        }

        /// <summary>
        /// Walks from the runtime type up through each base type. DeclaredOnly, combined with the
        /// loop, finds private fields declared in base classes. A field wins over a property of the
        /// same name, and read-only properties are skipped. The search throws MissingFieldException
        /// when nothing matches.
        /// </summary>
        public static T Set<T>(T target, string name, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo f = t.GetField(name, all);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return target; }
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return target; }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Only primitive targets are converted, so an int 1 given for a float field becomes 1f.
        /// Any other value is passed as it is, and a mismatched type then throws from SetValue.
        /// </summary>
        static object Convert(object value, Type type) =>
            value is IConvertible && type.IsPrimitive ? System.Convert.ChangeType(value, type) : value;

        /// <summary>
        /// The asset's name is set before its fields, and that name is what appears in its
        /// identity, such as the skin names.
        /// </summary>
        public static T Asset<T>(string name, params (string field, object value)[] fields) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            foreach (var (field, value) in fields) Set(asset, field, value);
            return asset;
        }

        // ---- UI ----

        public static GameObject Panel(string name, Transform parent, bool active = true)
        {
            // Passing false makes the panel start hidden; GameObject.Find will not see it until it
            // is activated.
            GameObject go = Obj(name, parent);
            go.AddComponent<RectTransform>();
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// A canvas is a panel, so it gets a RectTransform as well.
        /// </summary>
        public static GameObject Canvas(string name, Transform parent = null)
        {
            GameObject go = Panel(name, parent);
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasRenderer>();
            return go;
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Obj(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Picture(string name, Transform parent) => Obj(name, parent).AddComponent<Image>();

        /// <summary>
        /// The button's caption is a child Text named after the button plus "Text". A listener is
        /// attached only when one is given.
        /// </summary>
        public static Button Button(string name, Transform parent, string label, UnityAction onClick = null)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            Label(name + "Text", go.transform, label);
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }
    }
}
