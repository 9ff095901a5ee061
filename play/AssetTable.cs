// The asset table: what Unity's scenes and prefabs hold that the scripts read (no art, no scene files).
using System;
using System.Reflection;
using UnityEngine;

public static partial class AssetTable
{
    /// <summary>
    /// Clears the scene, prefab and placeholder collections before registering scenes and then
    /// prefabs, so a repeated call starts from empty collections instead of adding to the last
    /// call's entries.
    /// </summary>
    public static void Register()
    {
        Host.Scenes.Clear();
        Host.Prefabs.Clear();
        Host.Placeholders.Clear();
        RegisterScenes();
        RegisterPrefabs();
    }

    /// <summary>
    /// With no parent the object stays at the scene root, and the tag is only assigned when one is
    /// given.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent.transform;
        if (tag != null)
            go.tag = tag;
        return go;
    }

    static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static UILabel Label(string name, GameObject parent)
    {
        return Add<UILabel>(Obj(name, parent));
    }

    // these serialized references stay null (no placeholder)
    static void Null(Component c, params string[] fields)
    {
        foreach (string f in fields)
            Host.KeepNull(c, f);
    }

    // an Animation whose default clip lasts `length`, with events at its end
    static Animation AnimClip(Animation anim, string name, float length, params string[] endEvents)
    {
        // The clip has no curves, only a name, a length and events; every end event is placed at
        // time == length.
        AnimationClip clip = new AnimationClip { name = name, length = length };
        foreach (string e in endEvents)
            clip.AddEvent(new AnimationEvent { time = length, functionName = e });
        anim.AddClip(clip, name);
        anim.clip = clip;
        return anim;
    }

    static void Set(object target, string field, object value)
    {
        // Walks from the runtime type up through its base types with DeclaredOnly, because
        // GetField does not return a base class's private fields; the first type declaring the
        // name wins, so a derived field hides a base field of the same name.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                // A static field is set with a null target; if no type declares the name,
                // MissingFieldException names the runtime type.
                f.SetValue(f.IsStatic ? null : target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
