/*
 * Logging forwards messages to the plugin's shared log source. Helper builds SE_Stats status
 * effects and registers cloned prefabs and recipes in ZNetScene and ObjectDB. When it registers,
 * it keeps each list and its hash-keyed dictionary in step. Two readiness checks report whether
 * those databases have been filled.
 */
using System.Collections.Generic;
using UnityEngine;
using BepInEx.Logging;

namespace TeleportationMeads.Utils;

public static class Logging
{
    public static void LogDebug(string debug)
    {
        Plugin.TMLogger.LogDebug(debug);
    }

    public static void LogInfo(string info)
    {
        Plugin.TMLogger.LogInfo(info);
    }

    public static void LogWarning(string warning)
    {
        Plugin.TMLogger.LogWarning(warning);
    }

    public static void LogError(string error)
    {
        Plugin.TMLogger.LogError(error);
    }
}

internal static class Helper
{
    /// <summary>
    /// The tooltip reuses m_name, so an effect built here shows its display name as its tooltip.
    /// </summary>
    public static SE_Stats CreateStatusEffects(string effectName, string m_name, Sprite icon)
    {
        SE_Stats effect = ScriptableObject.CreateInstance<SE_Stats>();
        effect.name = effectName;
        effect.m_name = m_name;
        effect.m_tooltip = m_name;
        effect.m_icon = icon;
        return effect;
    }

    /// <summary>
    /// Only names, the icon and the center-screen start and stop messages are set here. The message
    /// text speaks of doubled carry weight, but this method sets no stat field.
    /// </summary>
    public static SE_Stats
        CreateHerculeanBuff(string effectName, string m_name,
            Sprite icon)
    {
        SE_Stats effect = ScriptableObject.CreateInstance<SE_Stats>();

        effect.name = effectName;
        effect.m_name = m_name;
        effect.m_tooltip = m_name;
        effect.m_icon = icon;
        effect.m_startMessageType = MessageHud.MessageType.Center;
        effect.m_startMessage =
            "<size=28><color=red>Herculean Buff</color> started, your Max Carry Weight is now Doubled.</size>";
        effect.m_stopMessageType = MessageHud.MessageType.Center;
        effect.m_stopMessage =
            "<size=28><color=red>Herculean Buff</color> ended, your Max Carry Weight is now back to normal.</size>";

        return effect;
    }

    /// <summary>
    /// When a prefab with the same name exists and overWrite is true, that existing prefab is
    /// removed from both the list and the dictionary before the new one is added. Skipping the
    /// dictionary removal would make Add throw on the duplicate stable hash. With overWrite false,
    /// the existing prefab stays and nothing is added.
    /// </summary>
    public static void AddClonedObject(this ZNetScene zNetScene, GameObject gameObject, bool overWrite = true)
    {
        if (zNetScene.GetPrefab(gameObject.name) is { } prefab)
        {
            if (!overWrite)
            {
                return;
            }

            zNetScene.m_prefabs.Remove(prefab);
            zNetScene.m_namedPrefabs.Remove(gameObject.name.GetStableHashCode());
        }

        zNetScene.m_prefabs.Add(gameObject);
        zNetScene.m_namedPrefabs.Add(gameObject.name.GetStableHashCode(), gameObject);
    }

    /// <summary>
    /// This is the ObjectDB twin of the ZNetScene version. It keeps m_items and m_itemByHash
    /// matched by name hash in the same way.
    /// </summary>
    public static void AddClonedObject(this ObjectDB objectDB, GameObject gameObject, bool overWrite = true)
    {
        if (objectDB.GetItemPrefab(gameObject.name) is { } prefab)
        {
            if (!overWrite)
            {
                return;
            }

            objectDB.m_items.Remove(prefab);
            objectDB.m_itemByHash.Remove(gameObject.name.GetStableHashCode());
        }

        objectDB.m_items.Add(gameObject);
        objectDB.m_itemByHash.Add(gameObject.name.GetStableHashCode(), gameObject);
    }

    public static void AddRecipe(this ObjectDB objectDB, Recipe recipe, bool overWrite = true)
    {
        // Contains matches this recipe object, not its name, so a different Recipe that produces
        // the same item is added alongside it. Re-adding the same object with overWrite moves it
        // to the end of the list.
        if (objectDB.m_recipes.Contains(recipe))
        {
            if (!overWrite)
            {
                return;
            }

            objectDB.m_recipes.Remove(recipe);
        }

        objectDB.m_recipes.Add(recipe);
    }

    /// <summary>
    /// Avoids state where ObjectDBHelper.Awake is called but ObjectDB.Awake is not.
    /// </summary>
    public static bool ObjectDBAwake()
    {
        // Returns true only when the instance exists, its item list is non-empty and "Wood"
        // resolves to a prefab.
        return ObjectDB.instance &&
               ObjectDB.instance.m_items.Count != 0 &&
               ObjectDB.instance.GetItemPrefab("Wood");
    }

    /// <summary>
    /// Avoids state where ZNetSceneHelper.Awake is called but ZNetScene.Awake is not.
    /// </summary>
    public static bool ZNetSceneAwake()
    {
        // Returns true only when the instance exists, its prefab list is non-empty and
        // "piece_workbench" resolves to a prefab.
        return ZNetScene.instance &&
               ZNetScene.instance.m_prefabs.Count != 0 &&
               ZNetScene.instance.GetPrefab("piece_workbench");
    }
}
