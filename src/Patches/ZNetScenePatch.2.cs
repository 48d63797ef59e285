/*
 * After ZNetScene.Awake, registers the mod's prefabs and adds fermenter conversions. Nothing
 * happens if the scene is null or its prefab list is null or empty. Otherwise, after
 * RegisterPrefabsToZNetScene.Init runs, each pair in Plugin.ToBeFermented and
 * ToBeFermentedOnePerBatch becomes a fermenter conversion, with both items looked up by name
 * through GetPrefab. Pairs from the first map yield 10 items per batch, and pairs from the second
 * yield 1.
 */
using HarmonyLib;
using TeleportationMeads.Utils;

namespace TeleportationMeads.Patches;

[HarmonyPatch(typeof(ZNetScene), "Awake")]
public class ZNetScenePatch
{
    public static void Postfix(ZNetScene __instance)
    {
        if (__instance == null)
        {
            return;
        }

        if (__instance.m_prefabs == null || __instance.m_prefabs.Count <= 0)
        {
            return;
        }

        RegisterPrefabsToZNetScene.Init();

        var fermenter = __instance.GetPrefab("fermenter").GetComponent<Fermenter>();
        // The fermenter prefab outlives the scene, so a conversion added when an earlier world
        // loaded is already there and is not added again.
        foreach (var kvp in Plugin.ToBeFermented)
        {
            // The match is by the source item's name, so a key that already has any conversion is
            // skipped, whatever that conversion produces.
            if (fermenter.m_conversion.Exists(conversion => conversion.m_from.name == kvp.Key.name)) continue;
            fermenter.m_conversion.Add(new Fermenter.ItemConversion
            {
                m_producedItems = 10,
                m_from = __instance.GetPrefab(kvp.Key.name).GetComponent<ItemDrop>(),
                m_to = __instance.GetPrefab(kvp.Value.name).GetComponent<ItemDrop>()
            });
        }

        foreach (var kvp in Plugin.ToBeFermentedOnePerBatch)
        {
            if (fermenter.m_conversion.Exists(conversion => conversion.m_from.name == kvp.Key.name)) continue;
            fermenter.m_conversion.Add(new Fermenter.ItemConversion
            {
                m_producedItems = 1,
                m_from = __instance.GetPrefab(kvp.Key.name).GetComponent<ItemDrop>(),
                m_to = __instance.GetPrefab(kvp.Value.name).GetComponent<ItemDrop>()
            });
        }
    }
}
