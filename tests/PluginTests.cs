/*
 * Checks the plug-in end to end against the one host that the game fixture starts, running the
 * tests one at a time. Most tests begin with Play.NewPlayer, which puts a fresh player at the
 * start point and clears the plug-in's use flags. They then drive the game through Host.Act and
 * read back the position, the last message and the meads left. Tests that change shared state,
 * such as the config file, zone locations, a translation, ObjectDB.instance, the patches or a
 * cooldown, restore it in a finally block, because every later test uses the same plug-in and
 * world.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using HarmonyLib;
using ServerSync;
using TeleportationMeads.Patches;
using UnityEngine;
using Xunit;
using static TeleportationMeads.Tests.Play;

namespace TeleportationMeads.Tests;

/// <summary>
/// One test for each thing the plug-in does, through the plug-in as the host example joins it.
/// </summary>
[Collection("Game")]
public class PluginTests
{
	/// <summary>
	/// Shown both when the player carries something not teleportable and while a teleport mead's
	/// cooldown runs.
	/// </summary>
	private const string CantTeleport = "<size=28>You can't teleport right now.</size>";

	[Fact]
	public void Load_binds_and_saves_the_config_loads_the_prefabs_fills_the_tables_and_patches()
	{
		// Read from the file the plug-in saved at load, so this also checks that binding wrote the
		// file.
		string[] sections = File.ReadAllLines(Host.Plugin.Config.ConfigFilePath).Where(line => line.StartsWith('[')).ToArray();
		Assert.Equal(15, sections.Length);
		Assert.Contains("[Mead Base- Haldors Mead]", sections);
		// No section is named after a raw btm_ key, so section names come from the loaded English
		// words.
		Assert.DoesNotContain(sections, section => section.Contains("btm_"));

		GameObject[] prefabs = typeof(PrefabSetup).GetFields(BindingFlags.Public | BindingFlags.Static)
			.Where(field => field.FieldType == typeof(GameObject)).Select(field => (GameObject)field.GetValue(null)).ToArray();
		// Fourteen: a mead and a mead base for each of the seven meads.
		Assert.Equal(14, prefabs.Length);
		Assert.All(prefabs, prefab => Assert.NotNull(prefab.GetComponent<ItemDrop>()));
		Assert.Equal(4, Plugin.ToBeFermented.Count);
		// Four meads ferment ten per batch and three one per batch, seven in all.
		Assert.Equal(3, Plugin.ToBeFermentedOnePerBatch.Count);
		Assert.NotNull(ConfigSetup._hildirsMeadBaseMat4);

		// The patch owner is the plug-in's GUID, the same GUID that names its config file.
		foreach ((System.Type type, string method) in new[] { (typeof(Player), "ConsumeItem"), (typeof(Player), "FixedUpdate"),
			(typeof(Game), "Update"), (typeof(ObjectDB), "Awake"), (typeof(ObjectDB), "CopyOtherDB"), (typeof(ZNetScene), "Awake") })
			Assert.Contains("seltetor.TeleportationMeads", Harmony.GetPatchInfo(AccessTools.Method(type, method)).Owners);
	}

	[Fact]
	public void Config_file_values_are_used_in_any_language_and_out_of_range_cooldowns_clamped()
	{
		Assert.Equal(90f, Plugin._odinsMeadCD.Value);
		// The file's value of 5 is below the range, so it is clamped up to 30.
		Assert.Equal(30f, Plugin._huginsMeadCD.Value);
		// Not in the fixture's file, so this is the default.
		Assert.Equal(60f, Plugin._haldorsMeadCD.Value);
		Assert.Contains("Odins Mead Cooldown = 90", File.ReadAllLines(Host.Plugin.Config.ConfigFilePath));

		// The recipe settings bound again in another language are still the file's.
		ConfigSync sync = (ConfigSync)AccessTools.Field(typeof(Plugin), "_configSync").GetValue(null);
		// Init hands its entries to server sync again; the count is kept so those entries can be
		// removed and the later count of 44 still holds.
		int synced = sync.Entries.Count;
		// After this word changes, rebinding files the Hildirs base under a differently named
		// section, yet its Recipe must still read false, as the file set it under the English
		// name.
		Localization.instance.AddWord("btm_hildirsmeadbase", "Metbasis- Hildirs Met");
		try
		{
			ConfigSetup.Init();
			Assert.False(ConfigSetup._hildirsMeadBaseEnable.Value);
		}
		finally
		{
			Localization.instance.AddWord("btm_hildirsmeadbase", "Mead Base- Hildirs Mead");
			sync.Entries.RemoveRange(synced, sync.Entries.Count - synced);
		}
	}

	[Fact]
	public void Config_file_edited_while_running_is_reloaded_and_a_malformed_one_is_logged_with_the_old_values_kept()
	{
		string path = Host.Plugin.Config.ConfigFilePath;
		string original = File.ReadAllText(path);
		try
		{
			// 1000 is above the range, so the reloaded value is clamped to 420. WaitFor allows 200
			// tries 50 ms apart, ten seconds in all.
			File.WriteAllText(path, original.Replace("Knarrs Mead Cooldown = 60", "Knarrs Mead Cooldown = 1000"));
			WaitFor(() => Plugin._knarrsMeadCD.Value == 420f);

			// A line with no '=' that is neither a section nor a comment makes the read throw
			// before any entry changes, so the plug-in logs the error and keeps 420. Output is
			// captured until the message appears, because the reload comes after the write
			// returns.
			string log = Logged(() => File.AppendAllText(path, "not a setting\n"), until: text => text.Contains("check your config"));
			Assert.Contains("There was an issue loading your seltetor.TeleportationMeads.cfg", log);
			Assert.Equal(420f, Plugin._knarrsMeadCD.Value);
		}
		finally
		{
			File.WriteAllText(path, original);
			// Waits for the reload back to 60, so later tests see the default.
			WaitFor(() => Plugin._knarrsMeadCD.Value == 60f);
		}
	}

	[Fact]
	public void Scene_awake_registers_the_prefabs_and_the_fermenter_conversions()
	{
		foreach (string mead in Meads)
		{
			Assert.NotNull(Host.Scene.GetPrefab($"BTM_{mead}Mead"));
			Assert.NotNull(Host.Scene.GetPrefab($"BTM_{mead}MeadBase"));
		}

		// Keyed by the base's name; each base ferments into its mead.
		var conversions = Host.Scene.GetPrefab("fermenter").GetComponent<Fermenter>().m_conversion
			.ToDictionary(conversion => conversion.m_from.name, conversion => (conversion.m_to.name, conversion.m_producedItems));
		Assert.Equal(7, conversions.Count);
		foreach (string mead in Meads)
			Assert.Equal(($"BTM_{mead}Mead", mead is "Odin" or "Dvergr" or "Hildirs" ? 1 : 10), conversions[$"BTM_{mead}MeadBase"]);
	}

	[Fact]
	public void Item_database_gets_the_effects_items_and_cauldron_recipes_and_CopyOtherDB_registers_them_again_once()
	{
		foreach (string effect in new[] { "seltetor_tpmeads_cd", "seltetor_herculesmead_cd", "seltetor_herculeanbuff_duration" })
			Assert.NotNull(Host.MenuDB.GetStatusEffect(effect.GetStableHashCode()));
		// Seven recipes, one for each base, all made at the mead cauldron.
		Assert.Equal(7, Host.MenuDB.m_recipes.Count);
		Assert.All(Host.MenuDB.m_recipes, recipe => Assert.Equal("piece_MeadCauldron", recipe.m_craftingStation.name));
		Recipe haldor = Host.MenuDB.m_recipes.Single(recipe => recipe.m_item.name == "BTM_HaldorMeadBase");
		// Enabled, unlike the Hildirs base, which the fixture's file turns off.
		Assert.True(haldor.m_enabled);
		Assert.Equal(["SurtlingCore 1", "GreydwarfEye 20", "AncientSeed 2", "BeechSeeds 20"],
			haldor.m_resources.Select(requirement => $"{requirement.m_resItem.name} {requirement.m_amount}"));

		// Holds only the game's items plus the plug-in's recipes, as a world would receive them.
		ObjectDB vanilla = VanillaDB();
		vanilla.m_recipes.AddRange(Host.MenuDB.m_recipes);
		ObjectDB world = new GameObject("_GameMain").AddComponent<ObjectDB>();
		try
		{
			// Awake makes this database ObjectDB.instance, and the finally block gives that role
			// back to the host's world database.
			world.Awake();
			world.CopyOtherDB(vanilla);
			Assert.All(Meads, mead => Assert.NotNull(world.GetItemPrefab($"BTM_{mead}Mead")));
			Assert.All(Meads, mead => Assert.NotNull(world.GetItemPrefab($"BTM_{mead}MeadBase")));
			// Each of the seven recipes arrives exactly once: the copy adds the meads back but
			// repeats no recipe.
			Assert.Equal(Meads.Select(mead => $"BTM_{mead}MeadBase").Order(), world.m_recipes.Select(recipe => recipe.m_item.name).Order());
		}
		finally
		{
			ObjectDB.instance = Host.WorldDB;
		}
	}

	[Fact]
	public void Haldors_mead_takes_the_player_to_the_spawn_point_and_saves_the_position_left()
	{
		NewPlayer();
		Host.Act("BTM_HaldorMead");
		// Arrival is half a unit above the custom spawn point, at (150, 32.5, 220), and the point
		// left is saved for Knarr's mead.
		AssertAt(SpawnPoint + Vector3.up * 0.5f, Position);
		AssertAt(Start, Plugin._savedPosition);
		Assert.Equal(0, Left("BTM_HaldorMead"));
	}

	[Fact]
	public void Not_teleportable_player_is_refused_teleport_meads_but_not_odins_mead()
	{
		NewPlayer();
		// CopperOre is not teleportable, and it stays carried for the rest of this test.
		Host.Act("CopperOre");
		Assert.Equal(1, Left("CopperOre"));
		Host.Act("BTM_HaldorMead");
		Assert.Equal(CantTeleport, Message);
		Assert.Equal(1, Left("BTM_HaldorMead"));
		AssertAt(Start, Position);

		// Odin's mead still works while the ore is carried.
		Host.Act("BTM_OdinMead");
		AssertAt(SpawnPoint + Vector3.up * 0.5f, Position);
		Assert.Equal(0, Left("BTM_OdinMead"));
	}

	[Fact]
	public void Hugins_mead_takes_the_player_to_the_start_location()
	{
		NewPlayer();
		Host.Act("BTM_HuginMead");
		// The start temple is at (0, 30, 0), and arrival is two units above it.
		AssertAt(new Vector3(0f, 32f, 0f), Position);
	}

	[Fact]
	public void Dvergrs_mead_takes_the_player_to_the_trader_nearest_the_origin()
	{
		NewPlayer();
		Host.Act("BTM_DvergrMead");
		// Of the two traders, (1200, 35, -800) is about 1443 from the origin and (-2400, 42, 3100)
		// about 3921, so the nearer one is chosen, and arrival is one unit up.
		AssertAt(new Vector3(1200f, 36f, -800f), Position);
		AssertAt(Start, Plugin._savedPosition);
	}

	[Fact]
	public void Hildirs_mead_takes_the_player_to_hildirs_camp()
	{
		NewPlayer();
		Host.Act("BTM_HildirsMead");
		// Hildir's camp is at (-900, 50, 1600), and arrival is one unit up.
		AssertAt(new Vector3(-900f, 51f, 1600f), Position);
	}

	[Theory]
	[InlineData("BTM_DvergrMead", "Vendor_BlackForest", "Trader not found, try again later..")]
	[InlineData("BTM_HildirsMead", "Hildir_camp", "Hildirs Camp not found, try again later..")]
	public void Trader_mead_with_no_such_location_logs_it_leaves_the_player_and_is_kept_without_a_cooldown(string mead, string location, string logged)
	{
		NewPlayer();
		// Kept so they can be put back; their order doesn't matter, because the nearest location
		// is chosen by distance.
		var removed = Host.Zones.m_locationInstances.Where(instance => instance.m_name == location).ToList();
		Host.Zones.m_locationInstances.RemoveAll(instance => instance.m_name == location);
		try
		{
			Assert.Contains(logged, Logged(() => Host.Act(mead)));
			AssertAt(Start, Position);
			Assert.Equal(1, Left(mead));
			// No teleport cooldown starts when the trip doesn't happen.
			Assert.False(Host.Player.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd".GetStableHashCode()));
		}
		finally
		{
			Host.Zones.m_locationInstances.AddRange(removed);
		}
	}

	[Fact]
	public void Knarrs_mead_is_refused_before_any_teleport_mead_then_takes_the_player_back()
	{
		NewPlayer();
		Host.Act("BTM_KnarrMead");
		// Refused while no position has been saved, and the mead is kept.
		Assert.Equal("<size=28>You don't have a previous saved location to go back to.</size>", Message);
		Assert.Equal(1, Left("BTM_KnarrMead"));

		Host.Act("BTM_HaldorMead");
		// 61 seconds outlast Haldor's 60-second cooldown, so Knarr's mead is then allowed.
		Host.Act("wait 61");
		Host.Act("BTM_KnarrMead");
		AssertAt(Start, Position);
	}

	[Fact]
	public void Hercules_mead_doubles_carry_weight_for_the_buff_and_is_refused_in_its_cooldown()
	{
		NewPlayer();
		// A second player who drank nothing keeps 300 after a physics step, so the doubling is not
		// applied on every player's step.
		Player other = new GameObject("Player").AddComponent<Player>();
		Host.Act("BTM_HerculesMead");
		Assert.Equal(600f, Host.Player.m_maxCarryWeight);
		other.FixedUpdate();
		Assert.Equal(300f, other.m_maxCarryWeight);
		Host.Act("BTM_HerculesMead");
		// Inside the 420-second cooldown, the mead is refused and kept.
		Assert.Equal("<size=28>Can't be use right now.</size>", Message);
		Assert.Equal(600f, Host.Player.m_maxCarryWeight);
		Assert.Equal(1, Left("BTM_HerculesMead"));

		// After 301 seconds the buff has ended and the weight is back to 300; one more second
		// keeps it there.
		Host.Act("wait 301");
		Assert.Equal(300f, Host.Player.m_maxCarryWeight);
		Host.Act("wait 1");
		Assert.Equal(300f, Host.Player.m_maxCarryWeight);
	}

	[Fact]
	public void Hercules_mead_is_refused_while_the_buff_outlasts_its_cooldown()
	{
		NewPlayer();
		// A 30-second cooldown is shorter than the buff: after 31 seconds the cooldown is over but
		// the buff is not, which gives the second refusal.
		Plugin._herculesMeadCD.Value = 30f;
		try
		{
			Host.Act("BTM_HerculesMead");
			Host.Act("wait 31");
			Host.Act("BTM_HerculesMead");
			Assert.Equal("<size=28>Herculean Buff is still in effect, try again later.</size>", Message);
			Assert.Equal(600f, Host.Player.m_maxCarryWeight);
		}
		finally
		{
			// 420 is the cooldown's value at load.
			Plugin._herculesMeadCD.Value = 420f;
		}
	}

	[Fact]
	public void A_teleport_meads_cooldown_refuses_another_and_keeps_it()
	{
		NewPlayer();
		Host.Act("BTM_HuginMead");
		// Refused while Hugin's cooldown runs, with the same message as for a load that can't be
		// teleported.
		Host.Act("BTM_HaldorMead");
		Assert.Equal(CantTeleport, Message);
		Assert.Equal(1, Left("BTM_HaldorMead"));
		AssertAt(new Vector3(0f, 32f, 0f), Position);
	}

	[Fact]
	public void Frame_after_a_teleport_mead_refreshes_the_spawn_point_and_activates_the_portal()
	{
		NewPlayer();
		// A frame before any mead leaves the portal inactive.
		Host.Game.Update();
		Assert.False(Plugin._portalActivated);

		Host.Act("BTM_HaldorMead");
		// Act's own frame after the mead activated the portal.
		Assert.True(Plugin._portalActivated);
		Vector3 spawnPoint = SpawnPoint;
		Host.Game.GetPlayerProfile().SetCustomSpawnPoint(new Vector3(10f, 20f, 30f));
		try
		{
			Host.Game.Update();
			// The next frame takes up the new spawn point, raised half a unit.
			AssertAt(new Vector3(10f, 20.5f, 30f), Plugin._spawnPoint);
		}
		finally
		{
			Host.Game.GetPlayerProfile().SetCustomSpawnPoint(spawnPoint);
		}
	}

	[Fact]
	public void Destroying_the_plugins_object_saves_the_config_held_in_memory_and_removes_the_patches()
	{
		string path = Host.Plugin.Config.ConfigFilePath;
		string original = File.ReadAllText(path);
		MethodInfo consumeItem = AccessTools.Method(typeof(Player), "ConsumeItem");
		try
		{
			File.WriteAllText(path, original.Replace("Haldors Mead Cooldown = 60", "Haldors Mead Cooldown = 999"));
			// The reload clamps 999 to 420 in memory but doesn't write the file, which still holds
			// 999.
			WaitFor(() => Plugin._haldorsMeadCD.Value == 420f);
			Assert.Contains("Haldors Mead Cooldown = 999", File.ReadAllLines(path));

			Object.Destroy(Host.Plugin.gameObject);
			// Destroying the object saves the in-memory 420 over the file and removes every patch.
			Assert.Contains("Haldors Mead Cooldown = 420", File.ReadAllLines(path));
			Assert.Empty(Harmony.GetPatchInfo(consumeItem).Owners);
		}
		finally
		{
			if (Harmony.GetPatchInfo(consumeItem).Owners.Count == 0)
				((Harmony)AccessTools.Field(typeof(Plugin), "_harmony").GetValue(null)).PatchAll(typeof(Plugin).Assembly);
			File.WriteAllText(path, original);
			WaitFor(() => Plugin._haldorsMeadCD.Value == 60f);
		}
	}

	[Fact]
	public void Every_entry_and_the_lock_are_handed_to_server_sync()
	{
		ConfigSync sync = (ConfigSync)AccessTools.Field(typeof(Plugin), "_configSync").GetValue(null);
		Assert.Equal(Plugin.modVersion, sync.MinimumRequiredVersion);
		// 44 entries: 1, plus 8, plus 5 for each of the 7 meads.
		Assert.Equal(1 + 8 + 7 * 5, sync.Entries.Count);
		Assert.All(sync.Entries, entry => Assert.True(entry.SynchronizedConfig));
		Assert.Contains(sync.Entries, entry => entry.BaseConfig == Plugin._herculesMeadEffectDuration);
		Assert.Contains(sync.Entries, entry => entry.BaseConfig == ConfigSetup._hildirsMeadBaseMat4);
		Assert.Equal("Lock Configuration", sync.LockingEntry.Key);
	}
}
