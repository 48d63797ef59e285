/*
 * Runs the plug-in outside the game: it lays out a small world of prefabs, locations and a player,
 * starts the plug-in the way the loader would, then acts on each line of standard input until the
 * input ends. Start must run first, because it sets the config folder before the plug-in is made.
 * It also wakes the scene and the item database only after the plug-in's Awake, so the plug-in's
 * patches on those Awake methods apply. Act plays one action and one frame, looks items up through
 * ObjectDB.instance, and prints the player's state. The static fields are shared with the tests,
 * which call Start, NewPlayer and Act directly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx;
using TeleportationMeads;
using UnityEngine;

namespace Example;

/// <summary>
/// The host's part: lays out what the game has, loads the plug-in as the loader does, then plays
/// one action a line: a mead's prefab name drinks one, another item's gives one to carry, "wait N"
/// lets N seconds of game time pass. When the input ends, the game closes.
/// </summary>
public static class Host
{
	/// <summary>
	/// CopperOre is the only one of these made not teleportable, so carrying it is what makes
	/// teleport meads refuse.
	/// </summary>
	public static readonly string[] Items = ["Wood", "SurtlingCore", "GreydwarfEye", "AncientSeed", "BeechSeeds", "CopperOre", "Feathers", "Resin"];

	public static ZNetScene Scene;
	public static ObjectDB MenuDB;
	public static ObjectDB WorldDB;
	public static Game Game;
	public static ZoneSystem Zones;
	public static Player Player;
	public static Plugin Plugin;

	public static void Main(string[] args)
	{
		// With no argument, the config folder is "config" under the working directory.
		Start(args.FirstOrDefault() ?? "config");
		// Blank lines are skipped; every other line is trimmed and acted on in order.
		while (Console.ReadLine() is { } line)
			if (line.Trim().Length > 0)
				Act(line.Trim());
		// Destroying the plug-in's object stands for the game closing; the tests show this writes
		// the config held in memory and removes the patches.
		UnityEngine.Object.Destroy(Plugin.gameObject);
	}

	public static void Start(string configPath)
	{
		LayOut();
		// Must be set before the plug-in is made: its base constructor builds the config file's
		// path from this folder and the plug-in's GUID.
		Paths.ConfigPath = Path.GetFullPath(configPath);
		Directory.CreateDirectory(Paths.ConfigPath);

		Plugin = new GameObject("BepInEx_Manager").AddComponent<Plugin>();
		// Called by hand because no engine loop runs here, and before the two Awake calls below,
		// which the plug-in patches to add its prefabs, recipes and fermenter conversions.
		Plugin.Awake();
		Console.WriteLine($"Config file: {Plugin.Config.ConfigFilePath}");
		Scene.Awake();
		MenuDB.Awake();

		foreach (Recipe recipe in MenuDB.m_recipes)
			Console.WriteLine($"Recipe {recipe.m_item.name} at {recipe.m_craftingStation.name}, enabled {recipe.m_enabled}: " +
				string.Join(", ", recipe.m_resources.Select(r => $"{r.m_resItem.name} x{r.m_amount}")));
		foreach (Fermenter.ItemConversion conversion in Scene.GetPrefab("fermenter").GetComponent<Fermenter>().m_conversion)
			Console.WriteLine($"Fermenter: {conversion.m_from.name} -> {conversion.m_to.name} x{conversion.m_producedItems}");

		// A world loads: its database takes the menu's.
		WorldDB = new GameObject("_GameMain").AddComponent<ObjectDB>();
		// Awake makes this database ObjectDB.instance, so Act looks items up in the world's copy,
		// not the menu's.
		WorldDB.Awake();
		WorldDB.CopyOtherDB(MenuDB);
		Console.WriteLine($"World loaded: {WorldDB.m_items.Count} items, {WorldDB.m_recipes.Count} recipes");
	}

	private static void LayOut()
	{
		Scene = new GameObject("_NetScene").AddComponent<ZNetScene>();
		MenuDB = new GameObject("_ObjectDB").AddComponent<ObjectDB>();
		foreach (string item in Items)
		{
			GameObject prefab = new(item);
			prefab.AddComponent<ItemDrop>().m_itemData.m_shared.m_teleportable = item != "CopperOre";
			MenuDB.m_items.Add(prefab);
			Scene.m_prefabs.Add(prefab);
		}

		Scene.m_prefabs.Add(new GameObject("piece_workbench"));
		Scene.m_prefabs.Add(new GameObject("fermenter"));
		Scene.m_prefabs[^1].AddComponent<Fermenter>();
		Scene.m_prefabs.Add(new GameObject("piece_MeadCauldron"));
		Scene.m_prefabs[^1].AddComponent<CraftingStation>();
		_ = new Sprite { name = "portal" };
		_ = new Sprite { name = "bronzehead_01" };

		Zones = new GameObject("_ZoneSystem").AddComponent<ZoneSystem>();
		Zones.Awake();
		// Two traders share a name, so a mead that wants a trader must pick the nearest one.
		Zones.m_locationInstances.Add(new() { m_name = "StartTemple", m_position = new Vector3(0f, 30f, 0f) });
		Zones.m_locationInstances.Add(new() { m_name = "Vendor_BlackForest", m_position = new Vector3(-2400f, 42f, 3100f) });
		Zones.m_locationInstances.Add(new() { m_name = "Vendor_BlackForest", m_position = new Vector3(1200f, 35f, -800f) });
		Zones.m_locationInstances.Add(new() { m_name = "Hildir_camp", m_position = new Vector3(-900f, 50f, 1600f) });

		Game = new GameObject("_Game").AddComponent<Game>();
		Game.Awake();
		Game.m_StartLocation = "StartTemple";
		// The tests expect the spawn-point mead to arrive half a unit above this point.
		Game.GetPlayerProfile().SetCustomSpawnPoint(new Vector3(150f, 32f, 220f));
		new GameObject("_Hud").AddComponent<MessageHud>().Awake();

		NewPlayer();
	}

	public static void NewPlayer()
	{
		// Sets both the game's local player and Host's own, so the plug-in and Act act on the same
		// player.
		Player.m_localPlayer = Player = new GameObject("Player").AddComponent<Player>();
		Player.transform.position = new Vector3(500f, 40f, -300f);
	}

	/// <summary>
	/// One action, then a frame, then what the player has.
	/// </summary>
	public static void Act(string action)
	{
		// Cleared first, so any message printed below was raised by this action.
		MessageHud.instance.m_lastMessage = "";
		string[] words = action.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string named = null;
		// Runs round(N / Time.fixedDeltaTime) physics steps; with a 0.02 s step, "wait 61" is 3050
		// steps. Zero or negative N runs none, and a non-numeric N falls through to the item
		// lookup.
		if (words is ["wait", var seconds] && float.TryParse(seconds, CultureInfo.InvariantCulture, out float wait))
			for (int step = (int)Math.Round(wait / Time.fixedDeltaTime); step > 0; step--)
				Player.FixedUpdate();
		else if (ObjectDB.instance.GetItemPrefab(words[0]) is { } prefab && prefab.GetComponent<ItemDrop>() is { } drop)
		{
			named = prefab.name;
			// The new entry shares the prefab's SharedData, so its teleportable flag and consume
			// effect are the prefab's.
			ItemDrop.ItemData item = new() { m_shared = drop.m_itemData.m_shared, m_dropPrefab = prefab };
			Player.m_inventory.Add(item);
			// Only prefabs found among the values of the two fermentation tables are drunk at
			// once, through the patched ConsumeItem; anything else is only carried.
			if (Plugin.ToBeFermented.Values.Concat(Plugin.ToBeFermentedOnePerBatch.Values).Contains(prefab))
				Player.ConsumeItem(item);
		}
		else
		{
			Console.WriteLine($"Unknown action \"{action}\": type an item's prefab name or \"wait N\".");
			return;
		}

		// One frame; the plug-in patches it, and the tests show it refreshes the spawn point and
		// activates the portal after a teleport mead.
		Game.Update();
		Console.WriteLine($"> {action}: position {Player.transform.position}, carry weight {Player.m_maxCarryWeight}");
		foreach (StatusEffect effect in Player.GetSEMan().GetStatusEffects())
			Console.WriteLine($"  effect {effect.m_name}: {effect.m_ttl - effect.m_time:F0}s left");
		if (MessageHud.instance.m_lastMessage.Length > 0)
			Console.WriteLine($"  message: {MessageHud.instance.m_lastMessage}");
		if (named != null)
			Console.WriteLine($"  {named} left: {Player.m_inventory.Count(i => i.m_dropPrefab.name == named)}");
	}
}
