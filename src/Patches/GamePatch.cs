/*
 * After each Game.Update, while any mead-used flag on Plugin is set, reads the private player
 * profile's custom spawn point, raises it 0.5 units and sets Plugin._portalActivated.
 */
using HarmonyLib;
using UnityEngine;

namespace TeleportationMeads.Patches;

[HarmonyPatch(typeof(Game), nameof(Game.Update))]
public class GamePatch
{
	public static void Postfix(ref Game __instance)
	{
		if (!(Plugin._haldorsMeadUsed || Plugin._odinsMeadUsed || Plugin._huginsMeadUsed || Plugin._dvergersMeadUsed ||
			  Plugin._hildirsMeadUsed))
			return;
		Plugin._spawnPoint =
			((PlayerProfile)Traverse.Create(__instance).Field("m_playerProfile").GetValue()).GetCustomSpawnPoint();
		Plugin._spawnPoint.y += 0.5f;
		if (!Plugin._portalActivated)
			Plugin._portalActivated = true;
	}
}
