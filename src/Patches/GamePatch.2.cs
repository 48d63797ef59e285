/*
 * Runs after every Game.Update. While any of five mead flags is set, it stores the profile's
 * custom spawn point, raised 0.5 on y, and sets _portalActivated.
 */
using HarmonyLib;

namespace TeleportationMeads.Patches;

[HarmonyPatch(typeof(Game), "Update")]
public class GamePatch
{
	public static void Postfix(ref Game __instance)
	{
		if (!Plugin._haldorsMeadUsed && !Plugin._odinsMeadUsed && !Plugin._huginsMeadUsed && !Plugin._dvergersMeadUsed && !Plugin._hildirsMeadUsed)
			return;

		// m_playerProfile is private, so it is read through Traverse reflection.
		PlayerProfile playerProfile = (PlayerProfile)Traverse.Create(__instance).Field("m_playerProfile").GetValue();
		Plugin._spawnPoint = playerProfile.GetCustomSpawnPoint();
		Plugin._spawnPoint.y += 0.5f;

		if (Plugin._portalActivated) return;

		Plugin._portalActivated = true;
	}
}
