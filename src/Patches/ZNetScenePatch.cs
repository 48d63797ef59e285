using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace TeleportationMeads.Patches;

/// <summary>
/// After ZNetScene.Awake, adds a fermenter conversion for each pair in Plugin.ToBeFermented (10
/// items per batch) and Plugin.ToBeFermentedOnePerBatch (1 item).
/// </summary>
[HarmonyPatch(typeof(ZNetScene), "Awake")]
public class ZNetScenePatch
{
    public static void Postfix(ZNetScene __instance)
    {
        if (__instance == null) return;
        List<GameObject> prefabs = __instance.m_prefabs;
        // Skipped when the scene has no prefabs yet.
        if (prefabs == null || prefabs.Count <= 0) return;
        // Runs before the GetPrefab lookups below.
        RegisterPrefabsToZNetScene.Init();
        var fermenter = __instance.GetPrefab("fermenter").GetComponent<Fermenter>();
        // The fermenter prefab outlives the scene, so a conversion added when an earlier world
        // loaded is already there and is not added again.
        foreach (var baseToMead in Plugin.ToBeFermented)
        {
            if (fermenter.m_conversion.Exists(conversion => conversion.m_from.name == baseToMead.Key.name)) continue;
            fermenter.m_conversion.Add(new Fermenter.ItemConversion
            {
                m_producedItems = 10,
                m_from = __instance.GetPrefab(baseToMead.Key.name).GetComponent<ItemDrop>(),
                m_to = __instance.GetPrefab(baseToMead.Value.name).GetComponent<ItemDrop>()
            });
        }

        foreach (var baseToMead in Plugin.ToBeFermentedOnePerBatch)
        {
            if (fermenter.m_conversion.Exists(conversion => conversion.m_from.name == baseToMead.Key.name)) continue;
            fermenter.m_conversion.Add(new Fermenter.ItemConversion
            {
                m_producedItems = 1,
                m_from = __instance.GetPrefab(baseToMead.Key.name).GetComponent<ItemDrop>(),
                m_to = __instance.GetPrefab(baseToMead.Value.name).GetComponent<ItemDrop>()
            });
        }
    }
}
