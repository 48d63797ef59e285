/*
 * Registers the settings behind seven mead base recipes. Each recipe gets an on/off toggle and
 * four material strings in "name:amount" form. Every field stays null until Init binds it through
 * Plugin._Instance.config, each mead under its own section, so nothing may read these entries
 * before Init has run. Plugin.Awake calls Init only after it has set _Instance and bound its own
 * entries. Three of the default recipes (Dvergr, Odin and Hildir) list BTM_HaldorMead as their
 * first material, so by default those bases need a finished item from another recipe.
 */
using System;
using TeleportationMeads.Utils;
using UnityEngine;

namespace TeleportationMeads.Patches;

public static class ConfigSetup
{
    /// <summary>
    /// Dvergr base group: a recipe toggle plus four material slots. Each of the seven groups below
    /// follows the same shape and is filled in the same order inside Init.
    /// </summary>
    public static BepInEx.Configuration.ConfigEntry<bool> _dvergrMeadBaseEnable = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _dvergrMeadBaseMat1 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _dvergrMeadBaseMat2 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _dvergrMeadBaseMat3 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _dvergrMeadBaseMat4 = null!;

    /// <summary>
    /// Haldor base group. It holds a toggle and four materials, bound from the "Mead Base- Haldors
    /// Mead" section.
    /// </summary>
    public static BepInEx.Configuration.ConfigEntry<bool> _haldorMeadBaseEnable = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _haldorMeadBaseMat1 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _haldorMeadBaseMat2 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _haldorMeadBaseMat3 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _haldorMeadBaseMat4 = null!;

    /// <summary>
    /// Hercules base group. Its default materials include CopperOre instead of the seeds, feathers
    /// or resin used by the others.
    /// </summary>
    public static BepInEx.Configuration.ConfigEntry<bool> _herculesMeadBaseEnable = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _herculesMeadBaseMat1 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _herculesMeadBaseMat2 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _herculesMeadBaseMat3 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _herculesMeadBaseMat4 = null!;

    /// <summary>
    /// Hugin base group. Its defaults match Haldor and Knarr except for the fourth material,
    /// Feathers:10.
    /// </summary>
    public static BepInEx.Configuration.ConfigEntry<bool> _huginMeadBaseEnable = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _huginMeadBaseMat1 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _huginMeadBaseMat2 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _huginMeadBaseMat3 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _huginMeadBaseMat4 = null!;

    /// <summary>
    /// Knarr base group. Its defaults match Hugin except for the fourth material, Resin:20.
    /// </summary>
    public static BepInEx.Configuration.ConfigEntry<bool> _knarrMeadBaseEnable = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _knarrMeadBaseMat1 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _knarrMeadBaseMat2 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _knarrMeadBaseMat3 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _knarrMeadBaseMat4 = null!;

    /// <summary>
    /// Odin base group. The field prefix is "_odinsMead" while the local section variable in Init
    /// is named odinMeadBase.
    /// </summary>
    public static BepInEx.Configuration.ConfigEntry<bool> _odinsMeadBaseEnable = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _odinsMeadBaseMat1 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _odinsMeadBaseMat2 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _odinsMeadBaseMat3 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _odinsMeadBaseMat4 = null!;

    /// <summary>
    /// Hildir base group. Its default materials are the same four as Dvergr's, in the same order.
    /// </summary>
    public static BepInEx.Configuration.ConfigEntry<bool> _hildirsMeadBaseEnable = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _hildirsMeadBaseMat1 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _hildirsMeadBaseMat2 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _hildirsMeadBaseMat3 = null!;
    public static BepInEx.Configuration.ConfigEntry<string> _hildirsMeadBaseMat4 = null!;

   

    /// <summary>
    /// Plugin._Instance must already be set before this runs.
    /// </summary>
    public static void Init()
    {
        // Each mead uses its own section, named alike in every language so that the saved and
        // synced entries match, and the repeated key names "Recipe" and "Required Material N" do
        // not collide.
        string dvergrMeadBase = "Mead Base- Dvergrs Mead";
        // The toggle defaults to true, so a new config file enables every recipe. The description
        // tells users a change applies only after logging out.
        _dvergrMeadBaseEnable = Plugin._Instance.config(dvergrMeadBase, "Recipe", true, new BepInEx.Configuration.ConfigDescription("Enable/Disables recipe. (Needs logout)"));
        // Default values pair an item name and an amount around a colon. For example,
        // "BTM_HaldorMead:1" asks for one BTM_HaldorMead.
        _dvergrMeadBaseMat1 = Plugin._Instance.config(dvergrMeadBase, "Required Material 1", "BTM_HaldorMead:1", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _dvergrMeadBaseMat2 = Plugin._Instance.config(dvergrMeadBase, "Required Material 2", "SurtlingCore:1", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        // Dvergr takes ten AncientSeed. This matches Hildir and is five times the two that the
        // Haldor, Hercules, Hugin and Knarr bases ask for.
        _dvergrMeadBaseMat3 = Plugin._Instance.config(dvergrMeadBase, "Required Material 3", "AncientSeed:10", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _dvergrMeadBaseMat4 = Plugin._Instance.config(dvergrMeadBase, "Required Material 4", "GreydwarfEye:10", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));

        // The section string differs per mead while the key names repeat. Renaming a section in a
        // later build would orphan the values users have already saved under it.
        string haldorMeadBase = "Mead Base- Haldors Mead";
        _haldorMeadBaseEnable = Plugin._Instance.config(haldorMeadBase, "Recipe", true, new BepInEx.Configuration.ConfigDescription("Enable/Disables recipe. (Needs logout)"));
        _haldorMeadBaseMat1 = Plugin._Instance.config(haldorMeadBase, "Required Material 1", "SurtlingCore:1", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        // Haldor asks for twenty GreydwarfEye, twice the ten listed for Dvergr, Hercules and
        // Hildir.
        _haldorMeadBaseMat2 = Plugin._Instance.config(haldorMeadBase, "Required Material 2", "GreydwarfEye:20", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _haldorMeadBaseMat3 = Plugin._Instance.config(haldorMeadBase, "Required Material 3", "AncientSeed:2", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _haldorMeadBaseMat4 = Plugin._Instance.config(haldorMeadBase, "Required Material 4", "BeechSeeds:20", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));

        // Every base except Odin's asks for a single SurtlingCore. Odin's asks for two.
        string herculesMeadBase = "Mead Base- Hercules Mead";
        _herculesMeadBaseEnable = Plugin._Instance.config(herculesMeadBase, "Recipe", true, new BepInEx.Configuration.ConfigDescription("Enable/Disables recipe. (Needs logout)"));
        _herculesMeadBaseMat1 = Plugin._Instance.config(herculesMeadBase, "Required Material 1", "SurtlingCore:1", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        // CopperOre:2 sits in the Hercules recipe's second slot. Every other base has GreydwarfEye
        // or SurtlingCore there.
        _herculesMeadBaseMat2 = Plugin._Instance.config(herculesMeadBase, "Required Material 2", "CopperOre:2", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _herculesMeadBaseMat3 = Plugin._Instance.config(herculesMeadBase, "Required Material 3", "AncientSeed:2", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _herculesMeadBaseMat4 = Plugin._Instance.config(herculesMeadBase, "Required Material 4", "GreydwarfEye:10", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));

        // Hugin shares its first three defaults with Haldor and Knarr.
        string huginMeadBase = "Mead Base- Hugins Mead";
        _huginMeadBaseEnable = Plugin._Instance.config(huginMeadBase, "Recipe", true, new BepInEx.Configuration.ConfigDescription("Enable/Disables recipe. (Needs logout)"));
        _huginMeadBaseMat1 = Plugin._Instance.config(huginMeadBase, "Required Material 1", "SurtlingCore:1", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _huginMeadBaseMat2 = Plugin._Instance.config(huginMeadBase, "Required Material 2", "GreydwarfEye:20", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _huginMeadBaseMat3 = Plugin._Instance.config(huginMeadBase, "Required Material 3", "AncientSeed:2", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        // Feathers:10 is the only slot where Hugin's default recipe differs from Knarr's and
        // Haldor's.
        _huginMeadBaseMat4 = Plugin._Instance.config(huginMeadBase, "Required Material 4", "Feathers:10", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));

        // Knarr's section follows the same "Mead Base- <name>s Mead" pattern as the others.
        string knarrMeadBase = "Mead Base- Knarrs Mead";
        _knarrMeadBaseEnable = Plugin._Instance.config(knarrMeadBase, "Recipe", true, new BepInEx.Configuration.ConfigDescription("Enable/Disables recipe. (Needs logout)"));
        _knarrMeadBaseMat1 = Plugin._Instance.config(knarrMeadBase, "Required Material 1", "SurtlingCore:1", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _knarrMeadBaseMat2 = Plugin._Instance.config(knarrMeadBase, "Required Material 2", "GreydwarfEye:20", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _knarrMeadBaseMat3 = Plugin._Instance.config(knarrMeadBase, "Required Material 3", "AncientSeed:2", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _knarrMeadBaseMat4 = Plugin._Instance.config(knarrMeadBase, "Required Material 4", "Resin:20", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));

        // Odin's recipe carries the largest SurtlingCore count among the defaults.
        string odinMeadBase = "Mead Base- Odins Mead";
        _odinsMeadBaseEnable = Plugin._Instance.config(odinMeadBase, "Recipe", true, new BepInEx.Configuration.ConfigDescription("Enable/Disables recipe. (Needs logout)"));
        // Odin's first material is the same BTM_HaldorMead item used by Dvergr and Hildir.
        _odinsMeadBaseMat1 = Plugin._Instance.config(odinMeadBase, "Required Material 1", "BTM_HaldorMead:1", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _odinsMeadBaseMat2 = Plugin._Instance.config(odinMeadBase, "Required Material 2", "SurtlingCore:2", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _odinsMeadBaseMat3 = Plugin._Instance.config(odinMeadBase, "Required Material 3", "AncientSeed:5", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _odinsMeadBaseMat4 = Plugin._Instance.config(odinMeadBase, "Required Material 4", "Resin:10", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));

        // The Hildir group is the last one bound. Any new mead group would be added to both the
        // field list and this method.
        string hildirsMeadBase = "Mead Base- Hildirs Mead";
        _hildirsMeadBaseEnable = Plugin._Instance.config(hildirsMeadBase, "Recipe", true, new BepInEx.Configuration.ConfigDescription("Enable/Disables recipe. (Needs logout)"));
        _hildirsMeadBaseMat1 = Plugin._Instance.config(hildirsMeadBase, "Required Material 1", "BTM_HaldorMead:1", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _hildirsMeadBaseMat2 = Plugin._Instance.config(hildirsMeadBase, "Required Material 2", "SurtlingCore:1", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _hildirsMeadBaseMat3 = Plugin._Instance.config(hildirsMeadBase, "Required Material 3", "AncientSeed:10", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
        _hildirsMeadBaseMat4 = Plugin._Instance.config(hildirsMeadBase, "Required Material 4", "GreydwarfEye:10", new BepInEx.Configuration.ConfigDescription("Item name : amount (Needs logout)"));
    }
}
