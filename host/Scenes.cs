// Builds the scenes in code: the objects with the components the game's code adds, looks up or
// binds, and only the values the code needs. Every serialized reference still null after that is
// filled by Fill with a blank placeholder: a child object named after the field holding that
// component, or a blank asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void RegisterAll()
    {
        SceneManager.Register(0, "Logo", LogoScene.Build);
        SceneManager.Register(1, "Main", MainScene.Build);
    }

    /// <summary>A new object under a parent (a root without one); UI objects get a RectTransform.</summary>
    public static GameObject Obj(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A new child object holding one component.</summary>
    public static T Add<T>(GameObject parent, string name) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>The maintenance manager with its own popup; it lives across scene changes.</summary>
    public static void Maintainance()
    {
        MaintainanceManager manager = Obj("MaintainanceManager", null, typeof(MaintainanceManager)).GetComponent<MaintainanceManager>();
        manager.mPopup = Obj("mPopup", manager.gameObject);
        manager.mMessage = Add<Text>(manager.mPopup, "mMessage");
        manager.mClose = Add<Button>(manager.mPopup, "mClose");
        manager.mPopup.SetActive(false);
    }

    /// <summary>A popup: the message, a confirm/cancel group (Type1) and a single-button group (Type2).</summary>
    public static PopUpFunction Popup(GameObject parent, string name)
    {
        PopUpFunction popup = Add<PopUpFunction>(parent, name);
        popup.mContent = Add<Text>(popup.gameObject, "mContent");
        popup.Type1 = Obj("Type1", popup.gameObject);
        popup.mButtonConfirm_1 = Add<Button>(popup.Type1, "mButtonConfirm_1");
        popup.mButtonCancel = Add<Button>(popup.Type1, "mButtonCancel");
        popup.Type1.SetActive(false);
        popup.Type2 = Obj("Type2", popup.gameObject);
        popup.mButtonConfirm_2 = Add<Button>(popup.Type2, "mButtonConfirm_2");
        popup.Type2.SetActive(false);
        return popup;
    }

    static bool IsGame(Type t) => t.Assembly == typeof(Logo).Assembly;

    static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        for (Type t = type; t != null && IsGame(t); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) yield return f;
    }

    /// <summary>Fills every null serialized reference under the given roots (all without any) with a blank placeholder.</summary>
    public static void Fill(params GameObject[] roots)
    {
        if (roots.Length == 0) roots = Engine.RootObjects().ToArray();
        var all = roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList();
        var done = new HashSet<MonoBehaviour>();
        while (all.Count > 0)
        {
            var added = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in all.Where(m => done.Add(m) && IsGame(m.GetType())))
                foreach (FieldInfo f in SerializedFields(mb.GetType()))
                {
                    object value = f.GetValue(mb);
                    Type t = f.FieldType;
                    if (t.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType()))
                    {
                        var array = (Array)value ?? Array.CreateInstance(t.GetElementType(), 0);
                        for (int i = 0; i < array.Length; i++)
                            if ((UnityEngine.Object)array.GetValue(i) == null) array.SetValue(Placeholder(mb, f.Name + i, t.GetElementType(), roots), i);
                        f.SetValue(mb, array);
                    }
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && value == null)
                        f.SetValue(mb, Activator.CreateInstance(t));
                    else if (typeof(UnityEngine.Object).IsAssignableFrom(t) && (UnityEngine.Object)value == null)
                        f.SetValue(mb, t.IsInstanceOfType(mb) ? null : (IsGame(t) ? Holder(mb.transform.parent, t) : null) ?? Placeholder(mb, f.Name, t, roots));
                }
            foreach (MonoBehaviour mb in all) added.AddRange(mb.GetComponentsInChildren<MonoBehaviour>(true).Where(m => !done.Contains(m)));
            all = added.Distinct().ToList();
        }
    }

    // A reference to the component's own kind (a gun's sub gun) stays empty, and one to a game class
    // an object above holds points at that object (a child's back reference), so placeholders never
    // nest without end.
    static Component Holder(Transform t, Type type)
    {
        for (; t != null; t = t.parent)
            if (t.gameObject.GetComponent(type) != null) return t.gameObject.GetComponent(type);
        return null;
    }

    static UnityEngine.Object Placeholder(MonoBehaviour owner, string name, Type t, GameObject[] roots)
    {
        if (t.IsAbstract || t == typeof(UnityEngine.Object)) return null;
        if (typeof(Component).IsAssignableFrom(t))
        {
            // A singleton of the game (a class with a static "instance") is shared, never copied.
            if (IsGame(t) && t.GetField("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) != null)
            {
                Component existing = roots.SelectMany(r => r.GetComponentsInChildren(t, true)).FirstOrDefault();
                if (existing != null) return existing;
            }
            GameObject go = Obj(name, owner.gameObject);
            return t == typeof(Transform) || t == typeof(RectTransform) ? go.transform : go.AddComponent(t);
        }
        if (t == typeof(GameObject)) return Obj(name, owner.gameObject);
        var asset = (UnityEngine.Object)Activator.CreateInstance(t, true);
        asset.name = name;
        return asset;
    }
}

static class ComponentsInChildren
{
    public static IEnumerable<Component> GetComponentsInChildren(this GameObject go, Type t, bool includeInactive) =>
        go.GetComponentsInChildren<Component>(includeInactive).Where(t.IsInstanceOfType);
}
