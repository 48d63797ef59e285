/*
 * Hooks ObjectDB setup so that Awake adds three status effects, and both Awake and CopyOtherDB
 * then re-run prefab and recipe registration and rebuild the ObjectDB registers so the new entries
 * can be looked up.
 */
using System.Linq;
using HarmonyLib;
using TeleportationMeads.Utils;
using UnityEngine;

namespace TeleportationMeads.Patches;

[HarmonyPatch]
public class ObjectDBPatch
{
	[HarmonyPriority(Priority.VeryHigh)]
	[HarmonyPostfix]
	[HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.Awake))]
	public static void Awake_Postfix(ObjectDB __instance)
	{
		// Sprites are found by name among all loaded sprites; LastOrDefault gives null when none
		// matches.
		__instance.m_StatusEffects.Add(Helper.CreateStatusEffects("seltetor_tpmeads_cd", "TP Cooldown",
			Resources.FindObjectsOfTypeAll<Sprite>().LastOrDefault(x => x.name == "portal")));

		// herculesMead cooldown
		__instance.m_StatusEffects.Add(Helper.CreateStatusEffects("seltetor_herculesmead_cd", "Cooldown",
			PrefabSetup._herculesIcon));

		// herculeanbuff duration
		__instance.m_StatusEffects.Add(Helper.CreateHerculeanBuff("seltetor_herculeanbuff_duration", "Herculean Buff",
			Resources.FindObjectsOfTypeAll<Sprite>().LastOrDefault(x => x.name == "bronzehead_01")));


		// added new status effects, need to restart prefabs
		RegisterPrefabsToObjectDB.Init();
		// added new recipes, need to restart recipes
		RegisterRecipesToObjectDB.Init();
		// Called after both Init calls so the items and recipes they added are indexed.
		__instance.UpdateRegisters();
	}

	[HarmonyPriority(Priority.VeryHigh)]
	[HarmonyPostfix]
	[HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB))]
	public static void CopyOtherDB_Postfix(ObjectDB __instance)
	{
		RegisterPrefabsToObjectDB.Init();
		RegisterRecipesToObjectDB.Init();
		__instance.UpdateRegisters();
	}
}
