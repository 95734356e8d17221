/*
 * Small factories that create a named GameObject, optionally place it under a parent, attach a
 * component and fill its fields through a callback before returning it. The higher helpers (text,
 * sprites, buttons, prices, stars, colliders, cameras) all build on Obj, Add and Child. Prefab
 * wraps a build in Engine.PrefabMode, so what it creates is kept out of the scene.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Helpers the scene builders use to lay objects out as the engine's editor would: named objects,
/// components with their fields, buttons that send their message to a target, blank art.
/// </summary>
public static class SceneKit
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so x, y, z are offsets from the parent; with no
        // parent they are the object's own position.
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        // The callback runs right after AddComponent and before the component is returned, so
        // callers only ever see it with its fields set.
        T c = go.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    public static T Child<T>(Transform parent, string name, Action<T> set = null) where T : Component
    {
        return Add(Obj(name, parent), set);
    }

    public static tk2dTextMesh Text(Transform parent, string name, string text = "")
    {
        // The default text is empty.
        return Child<tk2dTextMesh>(parent, name, t => t.text = text);
    }

    public static tk2dSprite Sprite(Transform parent, string name)
    {
        return Child<tk2dSprite>(parent, name);
    }

    public static tk2dUIProgressBar Bar(Transform parent, string name)
    {
        return Child<tk2dUIProgressBar>(parent, name);
    }

    /// <summary>A tk2d button: a click sends the message to the target.</summary>
    public static GameObject Button(Transform parent, string name, Component target, string message)
    {
        GameObject go = Obj(name, parent);
        Add<tk2dUIItem>(go, b =>
        {
            // The button stores the target's GameObject, not the component passed in.
            b.sendMessageTarget = target.gameObject;
            b.SendMessageOnClickMethodName = message;
        });
        return go;
    }

    public static UIPrice Price(Transform parent, string name)
    {
        GameObject go = Obj(name, parent);
        return Add<UIPrice>(go, p =>
        {
            // The price's sprite and text are children named spritePrice and textPrice, under the
            // price object itself.
            p.spritePrice = Sprite(go.transform, "spritePrice");
            p.textPrice = Text(go.transform, "textPrice");
        });
    }

    public static UILevelIndicator Stars(Transform parent, string name, int count)
    {
        GameObject go = Obj(name, parent);
        // A count of 3 makes children star1, star2 and star3, in that order in the array; a count
        // of 0 gives an empty array.
        return Add<UILevelIndicator>(go, l => l.spriteStars = Enumerable.Range(1, count).Select(i => Sprite(go.transform, "star" + i)).ToArray());
    }

    public static AudioClip Clip(string name)
    {
        // A blank clip that carries only its name.
        return new AudioClip { name = name };
    }

    public static AudioClip[] Clips(params string[] names)
    {
        return names.Select(Clip).ToArray();
    }

    public static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger)
    {
        return Add<BoxCollider>(go, b =>
        {
            b.size = new Vector3(sx, sy, sz);
            b.isTrigger = trigger;
        });
    }

    public static Camera MainCamera(float x, float y, float z)
    {
        GameObject go = Obj("mainCamera", null, x, y, z);
        // Tagged MainCamera, as the engine expects of the main camera.
        go.tag = "MainCamera";
        return Add<Camera>(go);
    }

    public static GameObject UICamera()
    {
        GameObject go = Obj("uiCamera");
        // Tagged UICamera, and it carries both a Camera and a tk2dCamera.
        go.tag = "UICamera";
        Add<Camera>(go);
        Add<tk2dCamera>(go);
        return go;
    }

    /// <summary>A prefab: kept out of the scene until instantiated.</summary>
    public static GameObject Prefab(string name, Action<GameObject> build)
    {
        // The finally block turns prefab mode off even when build throws, so later objects still
        // go into the scene.
        Engine.PrefabMode = true;
        try
        {
            GameObject go = Obj(name);
            build(go);
            return go;
        }
        finally
        {
            Engine.PrefabMode = false;
        }
    }
}
