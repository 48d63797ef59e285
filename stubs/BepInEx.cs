// Stand-in for the BepInEx mod loader, which is not rebuilt: the plug-in base class, its attribute,
// the config folder and the threading helper, as the plug-in calls them.
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx;

[AttributeUsage(AttributeTargets.Class)]
public class BepInPlugin(string GUID, string Name, string Version) : Attribute
{
	public string GUID { get; } = GUID;
	public string Name { get; } = Name;
	public string Version { get; } = Version;
}

public static class Paths
{
	/// <summary>
	/// The config folder; the loader (here the host) sets it before any plug-in is made.
	/// </summary>
	public static string ConfigPath { get; set; } = "";
}

public abstract class BaseUnityPlugin : MonoBehaviour
{
	protected BaseUnityPlugin()
	{
		BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>()!;
		Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"), true);
	}

	/// <summary>
	/// The plug-in's config file, named after the GUID of its [BepInPlugin].
	/// </summary>
	public ConfigFile Config { get; }
}

public static class ThreadingHelper
{
	/// <summary>
	/// There is no main-thread loop here, so invocations run where they are raised.
	/// </summary>
	public static ISynchronizeInvoke SynchronizingObject { get; } = new DirectInvoke();

	private sealed class DirectInvoke : ISynchronizeInvoke
	{
		public bool InvokeRequired => false;

		public IAsyncResult BeginInvoke(Delegate method, object[] args) => throw new NotSupportedException();

		public object EndInvoke(IAsyncResult result) => throw new NotSupportedException();

		public object Invoke(Delegate method, object[] args) => method.DynamicInvoke(args);
	}
}
