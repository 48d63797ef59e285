/*
 * Provides extension methods that insert or replace prefabs and recipes in the game's registries,
 * along with factories for runtime stat status effects. It also has checks that the item database
 * and the prefab scene have finished loading. The two AddGameObject overloads keep each registry's
 * prefab list and its hash-keyed dictionary in step: they remove from both before adding to both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TeleportationMeads.Utils
{
    internal static class Helper
    {
        /// <summary>
        /// The effect is built at runtime rather than loaded from a bundle. Its name is the key
        /// later hashed for status effect lookups, while m_name supplies both the display name and
        /// the tooltip.
        /// </summary>
        public static SE_Stats CreateStatusEffects(string effectName, string m_name, Sprite icon)
        {
            var statusEffect = ScriptableObject.CreateInstance<SE_Stats>();
            statusEffect.name = effectName;
            statusEffect.m_name = m_name;
            statusEffect.m_tooltip = m_name;
            statusEffect.m_icon = icon;
            return statusEffect;
        }

        public static SE_Stats CreateHerculeanBuff(string effectName, string m_name, Sprite icon)
        {
            var herculeanBuff = ScriptableObject.CreateInstance<SE_Stats>();
            herculeanBuff.name = effectName;
            herculeanBuff.m_name = m_name;
            herculeanBuff.m_tooltip = m_name;
            herculeanBuff.m_icon = icon;
            // The start and stop messages are both shown in the center of the screen.
            herculeanBuff.m_startMessageType = MessageHud.MessageType.Center;
            herculeanBuff.m_startMessage = "<size=28><color=red>Herculean Buff</color> started, your Max Carry Weight is now Doubled.</size>";
            herculeanBuff.m_stopMessageType = MessageHud.MessageType.Center;
            herculeanBuff.m_stopMessage = "<size=28><color=red>Herculean Buff</color> ended, your Max Carry Weight is now back to normal.</size>";
            return herculeanBuff;
        }

        /// <summary>
        /// Looks the prefab up by name. If one exists and overWrite is false, the call does
        /// nothing. Otherwise the old entry leaves both the list and the dictionary first, because
        /// Dictionary.Add throws on a key that is still present.
        /// </summary>
        public static void AddGameObject(this ZNetScene zNetScene, GameObject gameObject, bool overWrite = true)
        {
            if(zNetScene.GetPrefab(gameObject.name) is { } existingPrefab)
            {
                if (!overWrite)
                    return;
                zNetScene.m_prefabs.Remove(existingPrefab);
                zNetScene.m_namedPrefabs.Remove(gameObject.name.GetStableHashCode());
            }

            zNetScene.m_prefabs.Add(gameObject);
            zNetScene.m_namedPrefabs.Add(gameObject.name.GetStableHashCode(), gameObject);
        }

        public static void AddGameObject(this ObjectDB objectDB, GameObject gameObject, bool overWrite = true)
        {
            if (objectDB.GetItemPrefab(gameObject.name) is { } existingPrefab)
            {
                if (!overWrite)
                    return;
                objectDB.m_items.Remove(existingPrefab);
                objectDB.m_itemByHash.Remove(gameObject.name.GetStableHashCode());
            }

            objectDB.m_items.Add(gameObject);
            objectDB.m_itemByHash.Add(gameObject.name.GetStableHashCode(), gameObject);
        }


        /// <summary>
        /// Replaces a recipe of the same name unless overWrite is false. The new recipe goes to the
        /// end of the list.
        /// </summary>
        public static void AddRecipe(this ObjectDB objectDB, Recipe recipe, bool overWrite = true)
        {
            // Find returns null when no recipe shares the name, so the pattern fails and the
            // removal branch is skipped.
            if (objectDB.m_recipes.Find(existing => existing.name == recipe.name) is { } existingRecipe)
            {
                if (!overWrite)
                    return;
                objectDB.m_recipes.Remove(existingRecipe);
            }

            objectDB.m_recipes.Add(recipe);
        }

        public static bool ObjectDBAwake()
        {
            // An instance alone is not enough: it must also hold items and resolve the base item
            // Wood, which shows the game's own items are loaded.
            return ObjectDB.instance != null && ObjectDB.instance.m_items.Count != 0 && ObjectDB.instance.GetItemPrefab("Wood") != null;
        }

        public static bool ZNetSceneAwake()
        {
            return ZNetScene.instance != null && ZNetScene.instance.m_prefabs.Count != 0 && ZNetScene.instance.GetPrefab("piece_workbench") != null;
        }
    }
}
