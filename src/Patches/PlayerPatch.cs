/*
 * Intercepts item consumption to give the mod's meads their effects, and undoes the Hercules
 * carry-weight boost once its buff ends. The ConsumeItem prefix branches on the item's prefab
 * name. Teleport meads share one cooldown status effect, save the player's position into Plugin
 * fields, then teleport. Knarr's mead returns the player to that saved position, and the Hercules
 * mead doubles carry weight and sets Plugin._countBegan. The FixedUpdate postfix watches that flag
 * and halves the weight once the buff status effect is gone.
 */
using HarmonyLib;
using TeleportationMeads.Utils;
using UnityEngine;
// ReSharper disable All

namespace TeleportationMeads.Patches;

[HarmonyPatch]
public class PlayerPatch
{
    /// <summary>
    /// As a Harmony prefix, returning true lets Player.ConsumeItem run and use up the item after
    /// the effect here; returning false cancels it, so a refused mead stays in the inventory. Items
    /// with any other prefab name reach the final return true untouched.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(Player), nameof(Player.ConsumeItem))]
    private static bool ConsumeItem_Prefix(ItemDrop.ItemData item, ref Player __instance)
    {
        // True only when the mead is marked not teleportable and the world lacks the NoMap global
        // key; this value is what IsTeleportable receives below.
        bool teleportable = !item.m_shared.m_teleportable && !ZoneSystem.instance.GetGlobalKey(GlobalKeys.NoMap);
        switch (item.m_dropPrefab.name)
        {
            case "BTM_DvergrMead":
                // Each refusal returns before any Plugin field or status effect changes, so a
                // blocked drink leaves all state as it was.
                if (!__instance.IsTeleportable(teleportable) ||
                    __instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd".GetStableHashCode()))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,
                        "<size=28>You can't teleport right now.</size>");
                    return false;
                }

                // Every teleport mead looks up this same status effect, so any one of them blocks
                // all the others until it expires. Its m_ttl is set to this mead's own configured
                // cooldown just before it is added.
                StatusEffect dvergersCD =
                    ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                dvergersCD.m_ttl = Plugin._dvergersMeadCD.Value;
                // The search starts from the world origin, so it finds the vendor closest to the
                // centre of the world, not to the player. With no vendor found, the mead is kept
                // and the cooldown does not start.
                if (ZoneSystem.instance.FindClosestLocation("Vendor_BlackForest", Vector3.zero, out var closest))
                {
                    // The target is one unit above the vendor location's point.
                    Plugin._traderPoint = closest.m_position + Vector3.up;
                    var transform = __instance.transform;
                    // Saving the current position before teleporting is what gives Knarr's mead a
                    // place to return to.
                    Plugin._savedPosition = transform.position;
                    // Each teleport mead sets its own flag and clears the other four, so after any
                    // of these branches exactly one of the five flags is true.
                    Plugin._dvergersMeadUsed = true;
                    Plugin._huginsMeadUsed = false;
                    Plugin._haldorsMeadUsed = false;
                    Plugin._odinsMeadUsed = false;
                    Plugin._hildirsMeadUsed = false;
                    // The cooldown is added only once a destination is known, so the not-found
                    // path below costs the player nothing.
                    __instance.GetSEMan().AddStatusEffect(dvergersCD);
                    __instance.TeleportTo(Plugin._traderPoint, transform.rotation, true);
                }
                else
                {
                    // This path only writes a log line, with no on-screen message, and returning
                    // false keeps the mead.
                    Logging.LogInfo("Trader not found, try again later..");
                    return false;
                }

                break;
            case "BTM_HuginMead":
                if (!__instance.IsTeleportable(teleportable) ||
                    __instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd".GetStableHashCode()))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,
                        "<size=28>You can't teleport right now.</size>");
                    return false;
                }

                StatusEffect huginsCD = ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                huginsCD.m_ttl = Plugin._huginsMeadCD.Value;
                // The destination is the map icon position of the world's start location, raised
                // two units.
                if (ZoneSystem.instance.GetLocationIcon(Game.instance.m_StartLocation, out var startLocationPosition))
                {
                    Plugin._startPoint = startLocationPosition + Vector3.up * 2;
                    var transform = __instance.transform;
                    Plugin._savedPosition = transform.position;
                    Plugin._huginsMeadUsed = true;
                    Plugin._haldorsMeadUsed = false;
                    Plugin._odinsMeadUsed = false;
                    Plugin._dvergersMeadUsed = false;
                    Plugin._hildirsMeadUsed = false;
                    __instance.GetSEMan().AddStatusEffect(huginsCD);
                    __instance.TeleportTo(Plugin._startPoint, transform.rotation, true);
                }
                else
                {
                    Logging.LogInfo("Start location not found, try again later..");
                    return false;
                }

                break;
            case "BTM_HaldorMead":
                if (!__instance.IsTeleportable(teleportable) ||
                    __instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd".GetStableHashCode()))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,
                        "<size=28>You can't teleport right now.</size>");
                    return false;
                }

                StatusEffect haldorsCD = ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                haldorsCD.m_ttl = Plugin._haldorsMeadCD.Value;
                // Unlike the branches that search for a location, the cooldown and saved position
                // are set here before the destination is chosen, since no later step in this
                // branch can refuse.
                __instance.GetSEMan().AddStatusEffect(haldorsCD);
                Plugin._savedPosition = __instance.transform.position;
                Plugin._haldorsMeadUsed = true;
                Plugin._odinsMeadUsed = false;
                Plugin._dvergersMeadUsed = false;
                Plugin._huginsMeadUsed = false;
                Plugin._hildirsMeadUsed = false;
                // Without Plugin._portalActivated, Game's private m_playerProfile field is read
                // through Traverse, and its custom spawn point raised by 0.5 becomes the new
                // _spawnPoint. With the flag set, whatever _spawnPoint already holds is reused.
                if (!Plugin._portalActivated)
                {
                    var playerProfile = (PlayerProfile) Traverse.Create(Game.instance).Field("m_playerProfile").GetValue();
                    Plugin._spawnPoint = playerProfile.GetCustomSpawnPoint();
                    Plugin._spawnPoint.y += 0.5f;
                    __instance.TeleportTo(Plugin._spawnPoint, __instance.transform.rotation, true);
                }
                else
                {
                    __instance.TeleportTo(Plugin._spawnPoint, __instance.transform.rotation, true);
                }

                break;
            case "BTM_OdinMead":
                // Odin's mead checks only the shared cooldown, so IsTeleportable does not block
                // it.
                if (__instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd".GetStableHashCode()))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,
                        "<size=28>You can't teleport right now.</size>");
                    return false;
                }

                StatusEffect odinsCD = ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                odinsCD.m_ttl = Plugin._odinsMeadCD.Value;
                __instance.GetSEMan().AddStatusEffect(odinsCD);
                Plugin._savedPosition = __instance.transform.position;
                Plugin._odinsMeadUsed = true;
                Plugin._haldorsMeadUsed = false;
                Plugin._dvergersMeadUsed = false;
                Plugin._huginsMeadUsed = false;
                Plugin._hildirsMeadUsed = false;
                if (!Plugin._portalActivated)
                {
                    var playerProfile = (PlayerProfile) Traverse.Create(Game.instance).Field("m_playerProfile").GetValue();
                    Plugin._spawnPoint = playerProfile.GetCustomSpawnPoint();
                    Plugin._spawnPoint.y += 0.5f;
                    __instance.TeleportTo(Plugin._spawnPoint, __instance.transform.rotation, true);
                }
                else
                {
                    __instance.TeleportTo(Plugin._spawnPoint, __instance.transform.rotation, true);
                }

                break;
            case "BTM_KnarrMead":
                // Knarr's mead requires Plugin._portalActivated before anything else, and shows
                // its own message rather than the cooldown refusal below.
                if (!Plugin._portalActivated)
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,
                        "<size=28>You don't have a previous saved location to go back to.</size>");
                    return false;
                }

                if (!__instance.IsTeleportable(teleportable) ||
                    __instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd".GetStableHashCode()))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,
                        "<size=28>You can't teleport right now.</size>");
                    return false;
                }

                StatusEffect knarrsMeadCD =
                    ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                knarrsMeadCD.m_ttl = Plugin._knarrsMeadCD.Value;
                __instance.GetSEMan().AddStatusEffect(knarrsMeadCD);
                // Returns the player to the last _savedPosition. This branch neither updates that
                // position nor touches the used flags, so drinking it again later returns to the
                // same spot.
                __instance.TeleportTo(Plugin._savedPosition, __instance.transform.rotation, true);
                break;
            case "BTM_HerculesMead":
                // Hercules has its own cooldown effect, separate from the teleport meads, so it
                // can be drunk while they are cooling down.
                if (__instance.GetSEMan().HaveStatusEffect("seltetor_herculesmead_cd".GetStableHashCode()))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,
                        "<size=28>Can't be use right now.</size>");
                    return false;
                }

                // Refusing while the buff runs stops the weight from being doubled twice, since
                // the postfix halves it only once.
                if (__instance.GetSEMan().HaveStatusEffect("seltetor_herculeanbuff_duration".GetStableHashCode()))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,
                        "<size=28>Herculean Buff is still in effect, try again later.</size>");
                    return false;
                }

                StatusEffect herculesCD =
                    ObjectDB.instance.GetStatusEffect("seltetor_herculesmead_cd".GetStableHashCode());
                herculesCD.m_ttl = Plugin._herculesMeadCD.Value;
                __instance.GetSEMan().AddStatusEffect(herculesCD);
                StatusEffect herculeanBuff =
                    ObjectDB.instance.GetStatusEffect("seltetor_herculeanbuff_duration".GetStableHashCode());
                herculeanBuff.m_ttl = Plugin._herculesMeadEffectDuration.Value;
                __instance.GetSEMan().AddStatusEffect(herculeanBuff);
                // For example, a carry weight of 300 becomes 600; _countBegan tells the
                // FixedUpdate postfix to undo this later.
                __instance.m_maxCarryWeight *= 2f;
                Plugin._countBegan = true;
                break;
            case "BTM_HildirsMead":
                if (!__instance.IsTeleportable(teleportable) ||
                    __instance.GetSEMan().HaveStatusEffect("seltetor_tpmeads_cd".GetStableHashCode()))
                {
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center,
                        "<size=28>You can't teleport right now.</size>");
                    return false;
                }

                StatusEffect hildirsCD = ObjectDB.instance.GetStatusEffect("seltetor_tpmeads_cd".GetStableHashCode());
                hildirsCD.m_ttl = Plugin._hildirsMeadCD.Value;
                // Searches from the world origin, like the vendor branch, and as there, finding no
                // camp means no cooldown is added and the mead is kept.
                if (ZoneSystem.instance.FindClosestLocation("Hildir_camp", Vector3.zero,
                        out var closestHildirCamp))
                {
                    Plugin._hildirPoint = closestHildirCamp.m_position + Vector3.up;
                    var transform = __instance.transform;
                    Plugin._savedPosition = transform.position;
                    Plugin._dvergersMeadUsed = false;
                    Plugin._huginsMeadUsed = false;
                    Plugin._haldorsMeadUsed = false;
                    Plugin._odinsMeadUsed = false;
                    Plugin._hildirsMeadUsed = true;
                    __instance.GetSEMan().AddStatusEffect(hildirsCD);
                    __instance.TeleportTo(Plugin._hildirPoint, transform.rotation, true);
                }
                else
                {
                    Logging.LogInfo("Hildirs Camp not found, try again later..");
                    return false;
                }

                break;
        }

        return true;
    }

    /// <summary>
    /// Runs after every Player FixedUpdate. It halves the local player's carry weight only on the
    /// first tick after the buff has ended, then clears the flag, so one drink is undone exactly
    /// once. Other players' weights are left alone.
    /// </summary>
    [HarmonyPostfix]
    [HarmonyPatch(typeof(Player), "FixedUpdate")]
    public static void FixedUpdate_Postfix(ref Player __instance)
    {
        if (__instance != Player.m_localPlayer ||
            __instance.GetSEMan().HaveStatusEffect("seltetor_herculeanbuff_duration".GetStableHashCode()) ||
            !Plugin._countBegan) return;
        // With the earlier example, 600 returns to 300. Any other change made to m_maxCarryWeight
        // during the buff is halved as well, so 700 would become 350.
        __instance.m_maxCarryWeight /= 2f;
        Plugin._countBegan = false;
    }
}
