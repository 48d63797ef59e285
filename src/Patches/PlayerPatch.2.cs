/*
 * Intercepts item use to give the custom meads their effects, and later undoes the carry-weight
 * buff. The prefix on Player.ConsumeItem switches on the item's prefab name. The teleport meads
 * check whether the player may teleport and whether the shared cooldown is running, set the
 * cooldown's length from config, store the player's position and which mead was drunk in Plugin's
 * static fields, then teleport. The Hercules mead doubles carry weight and sets
 * Plugin._countBegan, and the FixedUpdate postfix watches that flag to halve the weight once the
 * buff effect is gone.
 */
using System.Collections.Generic;
using HarmonyLib;
using TeleportationMeads.Utils;
using UnityEngine;

namespace TeleportationMeads.Patches;

/// <summary>
/// A bare [HarmonyPatch] on the class lets Harmony find the patch methods inside, and each one
/// names its own target.
/// </summary>
[HarmonyPatch]
public class PlayerPatch
{
    /// <summary>
    /// Harmony prefix where __instance is the player who is drinking. A case that returns false
    /// skips the original ConsumeItem, so the item stays in the inventory. A case that breaks
    /// reaches return true, so the game consumes it. Item names not listed also reach return true
    /// unchanged.
    /// </summary>
    [HarmonyPatch(typeof(Player), nameof(Player.ConsumeItem))]
    [HarmonyPrefix]
    static bool ConsumeItem_Prefix(ItemDrop.ItemData item, ref Player __instance)
    {
        // The case labels are compared with the drop prefab's name, so they must match the mead
        // prefab names exactly.
        switch (item.m_dropPrefab.name)
        {
            case "BTM_DvergrMead":
            {
                // IsTeleportable is checked before the cooldown, so a blocked attempt shows the
                // message without starting a cooldown or using up the mead.
                if (!__instance.IsTeleportable())
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,"<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }

                // All teleport meads share the one "seltetor_tpmeads_cd" effect, so drinking any of
                // them blocks every other teleport mead until it expires.
                if (__instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd"))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,"<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }

                // The cooldown effect is fetched from ObjectDB by the stable hash of its name. Its
                // m_ttl is set from this mead's config entry before AddStatusEffect, and the
                // SettingChanged handler sets it again whenever that config value changes.
                StatusEffect statusEffect = ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                Plugin._dvergersMeadCD.SettingChanged += (a, c) =>
                {
                    statusEffect.m_ttl = Plugin._dvergersMeadCD.Value;
                };
                statusEffect.m_ttl = Plugin._dvergersMeadCD.Value;

                Dictionary<Vector3, string> m_TempCurrentVendorList = new();
                // FindClosestLocation searches from the world origin (Vector3.zero), not from the
                // player, so the same trader location is chosen wherever the mead is drunk.
                if (ZoneSystem.instance.FindClosestLocation("Vendor_BlackForest", Vector3.zero, out ZoneSystem.LocationInstance locationInstance))
                {
                    m_TempCurrentVendorList[locationInstance.m_position] = locationInstance.m_location.m_prefabName;
                    // The target is raised one unit above the location's stored position.
                    Plugin._traderPoint = locationInstance.m_position + Vector3.up;
                    var playtr = __instance.transform;
                    var plTrPos = playtr.position;
                    // _savedPosition is the spot that the Knarr mead later sends the player back
                    // to.
                    Plugin._savedPosition = new Vector3(plTrPos.x, plTrPos.y, plTrPos.z);

                    // Exactly one of the used flags is set to true, marking which mead was drunk
                    // last.
                    Plugin._dvergersMeadUsed = true;
                    Plugin._huginsMeadUsed = false;
                    Plugin._haldorsMeadUsed = false;
                    Plugin._odinsMeadUsed = false;
                    Plugin._hildirsMeadUsed = false;

                    // The cooldown starts only once a destination has been found. In the else
                    // branch no effect is added and the mead is kept.
                    __instance.GetSEMan().AddStatusEffect(statusEffect);
                    __instance.TeleportTo(Plugin._traderPoint, playtr.rotation, true);
                }
                else
                {
                    Logging.LogInfo("Trader not found, try again later..");
                    return false;
                }
            }
                break;
            case "BTM_HuginMead":
            {
                if (!__instance.IsTeleportable())
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }

                if (__instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd"))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,"<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }

                StatusEffect statusEffect = ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                Plugin._huginsMeadCD.SettingChanged += (a, c) =>
                {
                    statusEffect.m_ttl = Plugin._huginsMeadCD.Value;
                };
                statusEffect.m_ttl = Plugin._huginsMeadCD.Value;

                var instance2 = Game.instance;
                // If the start location has no icon, no teleport happens and the mead is kept.
                if (ZoneSystem.instance.GetLocationIcon(instance2.m_StartLocation, out Vector3 vector3))
                {
                    // The start location's icon position is raised two units, so an icon at y = 30
                    // gives a target at y = 32.
                    Plugin._startPoint = vector3 + Vector3.up * 2f;
                    var playtr = __instance.transform;
                    var plTrPos = playtr.position;
                    Plugin._savedPosition = new Vector3(plTrPos.x, plTrPos.y, plTrPos.z);

                    Plugin._huginsMeadUsed = true;
                    Plugin._haldorsMeadUsed = false;
                    Plugin._odinsMeadUsed = false;
                    Plugin._dvergersMeadUsed = false;
                    Plugin._hildirsMeadUsed = false;

                    __instance.GetSEMan().AddStatusEffect(statusEffect);
                    __instance.TeleportTo(Plugin._startPoint, playtr.rotation, true);
                }
                else
                {
                    Logging.LogInfo("Start location not found, try again later..");
                    return false;
                }
            }
                break;
            case "BTM_HaldorMead":
            {
                if (!__instance.IsTeleportable())
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }

                if (__instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd"))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }

                // Unlike the Dvergr and Hugin meads, this case adds the cooldown before choosing a
                // destination. It has no failure branch, so past the two checks it always
                // teleports and the mead is consumed.
                StatusEffect statusEffect = ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                Plugin._haldorsMeadCD.SettingChanged += (a, c) =>
                {
                    statusEffect.m_ttl = Plugin._haldorsMeadCD.Value;
                };
                statusEffect.m_ttl = Plugin._haldorsMeadCD.Value;
                __instance.GetSEMan().AddStatusEffect(statusEffect);

                var instance = Game.instance;
                Vector3 plPos = __instance.transform.position;
                Plugin._savedPosition = new Vector3(plPos.x, plPos.y, plPos.z);

                Plugin._haldorsMeadUsed = true;
                Plugin._odinsMeadUsed = false;
                Plugin._dvergersMeadUsed = false;
                Plugin._huginsMeadUsed = false;
                Plugin._hildirsMeadUsed = false;

                // When _portalActivated is set, the stored Plugin._spawnPoint is used as it is and
                // nothing is recomputed.
                if (Plugin._portalActivated)
                {
                    __instance.TeleportTo(Plugin._spawnPoint, __instance.transform.rotation, true);
                }
                else
                {
                    // m_playerProfile is read from Game.instance through Traverse reflection. The
                    // profile's custom spawn point is raised by 0.5 and stored in
                    // Plugin._spawnPoint before the teleport.
                    Plugin._spawnPoint = Traverse.Create(instance).Field("m_playerProfile").GetValue<PlayerProfile>()
                        .GetCustomSpawnPoint();
                    Plugin._spawnPoint.y += 0.5f;
                    __instance.TeleportTo(Plugin._spawnPoint, __instance.transform.rotation, true);
                }
            }
                break;
            case "BTM_OdinMead":
            {
                // This case goes straight to the cooldown check without calling IsTeleportable,
                // then follows the same path as the Haldor mead.
                if (__instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd"))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,"<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }

                StatusEffect statusEffect = ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                Plugin._odinsMeadCD.SettingChanged += (a, c) =>
                {
                    statusEffect.m_ttl = Plugin._odinsMeadCD.Value;
                };
                statusEffect.m_ttl = Plugin._odinsMeadCD.Value;
                __instance.GetSEMan().AddStatusEffect(statusEffect);

                var instance = Game.instance;
                Vector3 plPos = __instance.transform.position;
                Plugin._savedPosition = new Vector3(plPos.x, plPos.y, plPos.z);

                Plugin._odinsMeadUsed = true;
                Plugin._haldorsMeadUsed = false;
                Plugin._dvergersMeadUsed = false;
                Plugin._huginsMeadUsed = false;
                Plugin._hildirsMeadUsed = false;

                if (Plugin._portalActivated)
                {
                    __instance.TeleportTo(Plugin._spawnPoint, __instance.transform.rotation, true);
                }
                else
                {
                    Plugin._spawnPoint = Traverse.Create(instance).Field("m_playerProfile").GetValue<PlayerProfile>()
                        .GetCustomSpawnPoint();
                    Plugin._spawnPoint.y += 0.5f;
                    __instance.TeleportTo(Plugin._spawnPoint, __instance.transform.rotation, true);
                }
            }
                break;
            case "BTM_KnarrMead":
            {
                // This check comes before all the others. The Knarr mead sends the player to
                // _savedPosition, the spot stored by the last Dvergr, Hugin, Haldor, Odin or
                // Hildir mead. It does not update _savedPosition and leaves every used flag as it
                // was.
                if (!Plugin._portalActivated)
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "<size=28>You don\'t have a previous saved location to go back to.</size>", 0, null);
                    return false;
                }

                if (!__instance.IsTeleportable())
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }

                if (__instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd"))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,"<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }
                
                StatusEffect statusEffect = ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                Plugin._knarrsMeadCD.SettingChanged += (a, c) =>
                {
                    statusEffect.m_ttl = Plugin._knarrsMeadCD.Value;
                };
                statusEffect.m_ttl = Plugin._knarrsMeadCD.Value;
                __instance.GetSEMan().AddStatusEffect(statusEffect);

                __instance.TeleportTo(Plugin._savedPosition, __instance.transform.rotation, true);
            }
                break;
            // The Hercules mead has its own cooldown effect, separate from the one the teleport
            // meads share. A second effect's lifetime is how long the buff lasts.
            case "BTM_HerculesMead":
                if (__instance.GetSEMan().HaveStatusEffect("seltetor_herculesmead_cd"))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "<size=28>Can\'t be use right now.</size>", 0, null);
                    return false;
                }

                // The else branch is reached only when neither the cooldown nor the buff-duration
                // effect is present.
                if (__instance.GetSEMan().HaveStatusEffect("seltetor_herculeanbuff_duration"))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "<size=28>Herculean Buff is still in effect, try again later.</size>", 0, null);
                    return false;
                }
                else
                {
                    // Each of the two effects takes its m_ttl from its own config entry before it
                    // is added. Each also gets a SettingChanged handler that keeps that m_ttl in
                    // step with the config.
                    StatusEffect statusEffect2 = ObjectDB.instance.GetStatusEffect("seltetor_herculesmead_cd".GetStableHashCode());
                    Plugin._herculesMeadCD.SettingChanged += (a, c) =>
                    {
                        statusEffect2.m_ttl = Plugin._herculesMeadCD.Value;
                    };
                    statusEffect2.m_ttl = Plugin._herculesMeadCD.Value;
                    __instance.GetSEMan().AddStatusEffect(statusEffect2);

                    StatusEffect statusEffect = ObjectDB.instance.GetStatusEffect("seltetor_herculeanbuff_duration".GetStableHashCode());
                    Plugin._herculesMeadEffectDuration.SettingChanged += (a, c) =>
                    {
                        statusEffect.m_ttl = Plugin._herculesMeadEffectDuration.Value;
                    };
                    statusEffect.m_ttl = Plugin._herculesMeadEffectDuration.Value;
                    __instance.GetSEMan().AddStatusEffect(statusEffect);
                }

                // FixedUpdate_Postfix undoes this once the duration effect is gone. For example, a
                // carry weight of 300 becomes 600 here and returns to 300 at that point.
                // _countBegan marks that a halving is pending.
                __instance.m_maxCarryWeight *= 2f;
                Plugin._countBegan = true;
                break;
            case "BTM_HildirsMead":
            {
                // Follows the same flow as the Dvergr mead, but it locates Hildir_camp from the
                // world origin and stores the target in _hildirPoint.
                if (!__instance.IsTeleportable())
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }

                if (__instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd"))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, "<size=28>You can\'t teleport right now.</size>", 0, null);
                    return false;
                }

                StatusEffect statusEffect = ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                Plugin._hildirsMeadCD.SettingChanged += (a, c) =>
                {
                    statusEffect.m_ttl = Plugin._hildirsMeadCD.Value;
                };
                statusEffect.m_ttl = Plugin._hildirsMeadCD.Value;

                Dictionary<Vector3, string> m_TempCurrentVendorList = new();
                if (ZoneSystem.instance.FindClosestLocation("Hildir_camp", Vector3.zero, out ZoneSystem.LocationInstance locationInstance))
                {
                    m_TempCurrentVendorList[locationInstance.m_position] = locationInstance.m_location.m_prefabName;
                    Plugin._hildirPoint = locationInstance.m_position + Vector3.up;
                    var playtr = __instance.transform;
                    var plTrPos = playtr.position;
                    Plugin._savedPosition = new Vector3(plTrPos.x, plTrPos.y, plTrPos.z);

                    Plugin._dvergersMeadUsed = false;
                    Plugin._huginsMeadUsed = false;
                    Plugin._haldorsMeadUsed = false;
                    Plugin._odinsMeadUsed = false;
                    Plugin._hildirsMeadUsed = true;

                    __instance.GetSEMan().AddStatusEffect(statusEffect);
                    __instance.TeleportTo(Plugin._hildirPoint, playtr.rotation, true);
                }
                else
                {
                    Logging.LogInfo("Hildirs Camp not found, try again later..");
                    return false;
                }
            }
                break;
        }

        // Every case that did not return false ends here, as does any item not listed, so the
        // original ConsumeItem runs and uses up the item.
        return true;
    }

    /// <summary>
    /// Runs after every Player.FixedUpdate. It does nothing for other players than the local one,
    /// while the buff is active or while no doubling is pending.
    /// </summary>
    [HarmonyPatch(typeof(Player), "FixedUpdate")]
    [HarmonyPostfix]
    public static void FixedUpdate_Postfix(ref Player __instance)
    {
        // Because of the local-player test, other players' FixedUpdate calls never touch the
        // shared flag. The check runs on every physics tick and passes only once the duration
        // effect is absent.
        if (__instance != Player.m_localPlayer || __instance.GetSEMan().HaveStatusEffect("seltetor_herculeanbuff_duration") || !Plugin._countBegan)
        {
            return;
        }

        // The halving happens once, because _countBegan is cleared right after. Later ticks return
        // early until another Hercules mead sets the flag again.
        __instance.m_maxCarryWeight /= 2;
        Plugin._countBegan = false;
    }
}
