using System;
using System.IO;
using System.Linq;
using System.Threading;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TeleportationMeads.Tests;

/// <summary>
/// The plug-in loads once, as in the game: the host example starts it on a config file that
/// already holds a few values.
/// </summary>
public sealed class GameFixture : IDisposable
{
	private readonly string configPath;

	public GameFixture()
	{
		configPath = Path.Combine(Path.GetTempPath(), "meads-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(configPath);
		File.WriteAllText(Path.Combine(configPath, "seltetor.TeleportationMeads.cfg"), """
			[Odins Mead]
			Odins Mead Cooldown = 90
			[Hugins Mead]
			Hugins Mead Cooldown = 5
			[Mead Base- Knarrs Mead]
			Required Material 4 = Resin 5
			[Mead Base- Hildirs Mead]
			Recipe = false
			""");
		Host.Start(configPath);
	}

	public void Dispose() => Directory.Delete(configPath, true);
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>;

public static class Play
{
	public static readonly Vector3 Start = new(500f, 40f, -300f);
	public static readonly string[] Meads = ["Dvergr", "Haldor", "Hercules", "Hugin", "Knarr", "Odin", "Hildirs"];

	public static Vector3 Position => Host.Player.transform.position;
	public static Vector3 SpawnPoint => Host.Game.GetPlayerProfile().GetCustomSpawnPoint();
	public static string Message => MessageHud.instance.m_lastMessage;

	/// <summary>
	/// A new player where the host puts one, and the plug-in's state as it is at load.
	/// </summary>
	public static void NewPlayer()
	{
		Host.NewPlayer();
		Plugin._portalActivated = Plugin._haldorsMeadUsed = Plugin._odinsMeadUsed = Plugin._huginsMeadUsed = false;
		Plugin._dvergersMeadUsed = Plugin._hildirsMeadUsed = Plugin._countBegan = false;
	}

	public static int Left(string mead) => Host.Player.m_inventory.Count(item => item.m_dropPrefab.name == mead);

	/// <summary>
	/// A database with the game's own items only, not yet awake.
	/// </summary>
	public static ObjectDB VanillaDB()
	{
		ObjectDB db = new GameObject("_ObjectDB").AddComponent<ObjectDB>();
		db.m_items.AddRange(Host.Items.Select(Host.MenuDB.GetItemPrefab));
		return db;
	}

	/// <summary>
	/// What is printed while the action runs, and until the condition holds.
	/// </summary>
	public static string Logged(Action action, Func<string, bool> until = null)
	{
		StringWriter log = new();
		TextWriter console = Console.Out;
		Console.SetOut(TextWriter.Synchronized(log));
		try
		{
			action();
			if (until != null)
				WaitFor(() => until(log.ToString()));
			return log.ToString();
		}
		finally
		{
			Console.SetOut(console);
		}
	}

	public static void WaitFor(Func<bool> condition)
	{
		for (int tries = 0; tries < 200 && !condition(); tries++)
			Thread.Sleep(50);
		Assert.True(condition(), "timed out");
	}

	public static void AssertAt(Vector3 expected, Vector3 actual) =>
		Assert.True(Vector3.Distance(expected, actual) < 0.001f, $"expected {expected}, got {actual}");
}
