// Stand-in for the Unity engine, which is not rebuilt: only the members that the plug-in, the
// game stand-in and the host example call, doing plain work. No scenes, no rendering.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	private static readonly List<Object> s_loaded = new();

	public Object()
	{
		lock (s_loaded)
			s_loaded.Add(this);
	}

	public string name { get; set; } = "";

	/// <summary>
	/// Unlike Unity, this tests only for null, so an object passed to Destroy still counts as true.
	/// </summary>
	public static implicit operator bool(Object obj) => obj is not null;

	public static T Instantiate<T>(T original) where T : Object
	{
		// A shallow copy, unlike Unity's: a copied GameObject shares its component list with the
		// original, and its name gets no "(Clone)" suffix.
		T copy = (T)original.MemberwiseClone();
		lock (s_loaded)
			s_loaded.Add(copy);
		return copy;
	}

	/// <summary>
	/// A destroyed game object sends OnDestroy to each of its components that has one.
	/// </summary>
	public static void Destroy(Object obj)
	{
		// Nothing is removed or marked destroyed here, unlike Unity, and destroying anything but a
		// GameObject does nothing.
		if (obj is GameObject gameObject)
			foreach (Component component in gameObject._components)
				component.GetType().GetMethod("OnDestroy", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
					?.Invoke(component, null);
	}

	internal static T[] FindAll<T>() where T : Object
	{
		lock (s_loaded)
			return s_loaded.OfType<T>().ToArray();
	}
}

public static class Resources
{
	public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindAll<T>();
}

public class GameObject : Object
{
	internal readonly List<Component> _components = new();

	public GameObject(string name = "")
	{
		this.name = name;
		transform = AddComponent<Transform>();
	}

	public Transform transform { get; }

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	public Component AddComponent(Type componentType)
	{
		Component component = (Component)Activator.CreateInstance(componentType)!;
		component.name = name;
		component.gameObject = this;
		_components.Add(component);
		return component;
	}

	public T GetComponent<T>() where T : Component => _components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
}

public class Transform : Component
{
	public Vector3 position;
	public Quaternion rotation = Quaternion.identity;
}

public class MonoBehaviour : Component
{
}

public class ScriptableObject : Object
{
	public static T CreateInstance<T>() where T : ScriptableObject, new() => new();
}

public class Sprite : Object
{
}

public struct Vector3
{
	public float x, y, z;

	public Vector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3 zero => new(0f, 0f, 0f);
	public static Vector3 up => new(0f, 1f, 0f);

	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

	public static float Distance(Vector3 a, Vector3 b) =>
		MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

	public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion
{
	public static Quaternion identity => default;
}

public static class Time
{
	/// <summary>
	/// Fixed at 0.02 with no setter; Unity's default is also 0.02, but there it can be set.
	/// </summary>
	public static float fixedDeltaTime { get; } = 0.02f;
}

/// <summary>
/// Reads the plain placeholder form of a bundle: one prefab a line, its name and then the names
/// of the components it carries. Lines starting with # are comments.
/// </summary>
public class AssetBundle : Object
{
	private readonly Dictionary<string, Object> _assets = new();

	public static AssetBundle LoadFromStream(Stream stream)
	{
		AssetBundle bundle = new();
		using StreamReader reader = new(stream);
		while (reader.ReadLine() is { } line)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith('#'))
				continue;
			GameObject prefab = new(words[0]);
			foreach (string componentName in words.Skip(1))
				prefab.AddComponent(typeof(AssetBundle).Assembly.GetType(componentName, true)!);
			bundle._assets[prefab.name] = prefab;
		}

		return bundle;
	}

	public T LoadAsset<T>(string name) where T : Object => _assets.GetValueOrDefault(name) as T;
}
