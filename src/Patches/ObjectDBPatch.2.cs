/*
 * Hooks ObjectDB startup and database copies so the mod's status effects, cloned mead prefabs and
 * recipes are added. Item hashes are then rebuilt so hash lookups find the new items. Both
 * postfixes run at very high Harmony priority.
 */
using System.Linq;
using HarmonyLib;
using TeleportationMeads.Utils;
using UnityEngine;

namespace TeleportationMeads.Patches;

[HarmonyPatch]
public class ObjectDBPatch
{
	[HarmonyPatch(typeof(ObjectDB), "Awake")]
	[HarmonyPostfix]
	[HarmonyPriority(Priority.VeryHigh)]
	public static void Awake_Postfix(ObjectDB __instance)
	{
		// Sprites are found by name among all loaded assets; LastOrDefault gives null when none
		// match.
		__instance.m_StatusEffects.Add(Helper.CreateStatusEffects("seltetor_tpmeads_cd", "TP Cooldown", Resources.FindObjectsOfTypeAll<Sprite>().LastOrDefault(x => x.name == "portal")));
		// _herculesIcon is only set by PrefabSetup.Init, so that must run first or this icon is
		// null.
		__instance.m_StatusEffects.Add(Helper.CreateStatusEffects("seltetor_herculesmead_cd", "Cooldown", PrefabSetup._herculesIcon));
		__instance.m_StatusEffects.Add(Helper.CreateHerculeanBuff("seltetor_herculeanbuff_duration", "Herculean Buff", Resources.FindObjectsOfTypeAll<Sprite>().LastOrDefault(x => x.name == "bronzehead_01")));
		RegisterPrefabsToObjectDB.Init();
		RegisterRecipesToObjectDB.Init();

		// Rebuilt last so the items added by the Init calls above are included.
		__instance.UpdateItemHashes();
	}

	[HarmonyPatch(typeof(ObjectDB), nameof(ObjectDB.CopyOtherDB))]
	[HarmonyPostfix]
	[HarmonyPriority(Priority.VeryHigh)]
	public static void CopyOtherDB_Postfix(ObjectDB __instance)
	{
		RegisterPrefabsToObjectDB.Init();
		RegisterRecipesToObjectDB.Init();

		__instance.UpdateItemHashes();
	}
}
