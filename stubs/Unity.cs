// Stand-in for the Unity engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    /// <summary>
    /// Removes the component at once, where Unity destroys after the current frame; anything that
    /// is not a component is left alone.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is Component component) component.gameObject.components.Remove(component);
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component { }

public class GameObject : Object
{
    internal readonly List<Component> components = new();

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    private Component AddComponent(Type type)
    {
        foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (Type required in require.types.Where(required => !components.Any(required.IsInstanceOfType)))
                AddComponent(required);
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        Send(component, "Awake");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SendMessage(string methodName)
    {
        // A method that no component has is skipped silently, whereas Unity's SendMessage by
        // default logs an error when no receiver exists.
        foreach (Component component in components.ToArray()) Send(component, methodName);
    }

    private static void Send(Component component, string methodName) =>
        component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
}

public class RequireComponent(Type requiredComponent, Type requiredComponent2) : Attribute
{
    public readonly Type[] types = { requiredComponent, requiredComponent2 };
}

public static class Mathf { public static float Max(float a, float b) => Math.Max(a, b); }

public static class Debug { public static void LogWarning(object message) => Console.WriteLine(message); }
