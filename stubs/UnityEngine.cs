// Stand-in for the Unity engine: what the plug-in calls, and Engine to run the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public enum HideFlags { None, HideAndDontSave }

public enum KeyCode { F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12 }

public class Object
{
    public string name;
    public HideFlags hideFlags;

    // No scene is unloaded here.
    public static void DontDestroyOnLoad(Object target) { }
}

public class MonoBehaviour : Object
{
    public GameObject gameObject;

    // Messages are called by name, private ones too.
    internal void Call(string method, params object[] args) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class GameObject : Object
{
    public static readonly List<GameObject> All = new();
    internal readonly List<MonoBehaviour> Components = new();

    public GameObject(string name)
    {
        this.name = name;
        All.Add(this);
    }

    public T AddComponent<T>() where T : MonoBehaviour, new()
    {
        var component = new T { gameObject = this, name = name };
        Components.Add(component);
        component.Call("Awake");
        return component;
    }
}

/// <summary>Runs a frame: the keys given are held, then every Update runs.</summary>
public static class Engine
{
    public static void RunFrame(params KeyCode[] held)
    {
        (Input.Before, Input.Held) = (Input.Held, held);
        GameObject.All.SelectMany(o => o.Components).ToList().ForEach(c => c.Call("Update"));
    }
}

/// <summary>A key goes down in a frame that holds it after one that did not.</summary>
public static class Input
{
    internal static KeyCode[] Held = { }, Before = { };

    public static bool GetKeyDown(KeyCode key) => Held.Contains(key) && !Before.Contains(key);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public static class Mathf
{
    public const float PI = (float)Math.PI;
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
}

/// <summary>Solid boxes, none a character, so every mask takes them.</summary>
public static class Physics
{
    public static readonly List<(Vector3 min, Vector3 max)> Solids = new();

    // Clips the segment axis by axis; where it stays still, ±infinity keeps or drops the box.
    public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Solids.Any(box =>
    {
        float enter = 0, leave = 1;
        for (int i = 0; i < 3; i++)
        {
            float step = end[i] - start[i];
            float t0 = (box.min[i] - start[i]) / step, t1 = (box.max[i] - start[i]) / step;
            enter = Math.Max(enter, Math.Min(t0, t1));
            leave = Math.Min(leave, Math.Max(t0, t1));
        }
        return enter <= leave;
    });

    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
        Linecast(origin, origin + direction * maxDistance, layerMask);
}
