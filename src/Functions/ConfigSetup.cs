/*
 * Declares BepInEx config entries for seven mead-base recipes and binds them in Init. Each recipe
 * gets its own section holding a "Recipe" enable flag and four "Required Material" strings, each
 * written as an item name, a colon and an amount. The static fields start as null! placeholders
 * and hold entries only after Init has run. Init in turn needs Plugin._Instance to be set already,
 * because every binding goes through its config method. Reading a field before Init gives null.
 */
using BepInEx.Configuration;

namespace TeleportationMeads.Functions;

public static class ConfigSetup
{
    /// <summary>
    /// Fields come in groups of five per mead base: the enable flag, then materials 1 to 4, in the
    /// same order Init binds them.
    /// </summary>
    public static ConfigEntry<bool> _dvergrMeadBaseEnable = null!;
    /// <summary>
    /// A value such as "AncientSeed:10" means item AncientSeed, amount 10. Nothing here parses or
    /// checks the string, so a malformed value is stored exactly as typed.
    /// </summary>
    public static ConfigEntry<string> _dvergrMeadBaseMat1 = null!;
    public static ConfigEntry<string> _dvergrMeadBaseMat2 = null!;
    public static ConfigEntry<string> _dvergrMeadBaseMat3 = null!;
    public static ConfigEntry<string> _dvergrMeadBaseMat4 = null!;
    public static ConfigEntry<bool> _haldorMeadBaseEnable = null!;
    public static ConfigEntry<string> _haldorMeadBaseMat1 = null!;
    public static ConfigEntry<string> _haldorMeadBaseMat2 = null!;
    public static ConfigEntry<string> _haldorMeadBaseMat3 = null!;
    public static ConfigEntry<string> _haldorMeadBaseMat4 = null!;
    public static ConfigEntry<bool> _herculesMeadBaseEnable = null!;
    public static ConfigEntry<string> _herculesMeadBaseMat1 = null!;
    public static ConfigEntry<string> _herculesMeadBaseMat2 = null!;
    public static ConfigEntry<string> _herculesMeadBaseMat3 = null!;
    public static ConfigEntry<string> _herculesMeadBaseMat4 = null!;
    public static ConfigEntry<bool> _huginMeadBaseEnable = null!;
    public static ConfigEntry<string> _huginMeadBaseMat1 = null!;
    public static ConfigEntry<string> _huginMeadBaseMat2 = null!;
    public static ConfigEntry<string> _huginMeadBaseMat3 = null!;
    public static ConfigEntry<string> _huginMeadBaseMat4 = null!;
    public static ConfigEntry<bool> _knarrMeadBaseEnable = null!;
    public static ConfigEntry<string> _knarrMeadBaseMat1 = null!;
    public static ConfigEntry<string> _knarrMeadBaseMat2 = null!;
    public static ConfigEntry<string> _knarrMeadBaseMat3 = null!;
    public static ConfigEntry<string> _knarrMeadBaseMat4 = null!;
    public static ConfigEntry<bool> _odinsMeadBaseEnable = null!;
    public static ConfigEntry<string> _odinsMeadBaseMat1 = null!;
    public static ConfigEntry<string> _odinsMeadBaseMat2 = null!;
    public static ConfigEntry<string> _odinsMeadBaseMat3 = null!;
    public static ConfigEntry<string> _odinsMeadBaseMat4 = null!;
    public static ConfigEntry<bool> _hildirsMeadBaseEnable = null!;
    public static ConfigEntry<string> _hildirsMeadBaseMat1 = null!;
    public static ConfigEntry<string> _hildirsMeadBaseMat2 = null!;
    public static ConfigEntry<string> _hildirsMeadBaseMat3 = null!;
    public static ConfigEntry<string> _hildirsMeadBaseMat4 = null!;

    /// <summary>
    /// Reuses one section string for all five keys of a recipe, so each recipe's flag and materials
    /// sit together. Keys like "Required Material 1" repeat across sections and stay distinct only
    /// because their section differs.
    /// </summary>
    public static void Init()
    {
        string dvergrMeadBase = "Mead Base- Dvergrs Mead";
        // Every recipe defaults to enabled. The "(Needs logout)" wording is only description text;
        // nothing here reacts to a changed value.
        _dvergrMeadBaseEnable = Plugin._Instance.config(dvergrMeadBase, "Recipe", true,
            new ConfigDescription("Enable/Disables recipe. (Needs logout)"), true);

        // The first default ingredient, BTM_HaldorMead, is the prefab name that PlayerPatch
        // handles as Haldor's mead, so this default recipe asks for one finished Haldor mead.
        _dvergrMeadBaseMat1 = Plugin._Instance.config(dvergrMeadBase, "Required Material 1",
            "BTM_HaldorMead:1",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _dvergrMeadBaseMat2 = Plugin._Instance.config(dvergrMeadBase, "Required Material 2",
            "SurtlingCore:1",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        // Recipes differ only in their materials and amounts. For example, Dvergr asks for
        // AncientSeed:10 where Haldor asks for AncientSeed:2.
        _dvergrMeadBaseMat3 = Plugin._Instance.config(dvergrMeadBase, "Required Material 3",
            "AncientSeed:10",
            new ConfigDescription("Item name : amount (Needs logout)"), true);
        _dvergrMeadBaseMat4 = Plugin._Instance.config(dvergrMeadBase, "Required Material 4",
            "GreydwarfEye:10",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        // Haldor's defaults list no mead at all, unlike the Dvergr, Odin and Hildir bases, which
        // each start from BTM_HaldorMead:1.
        string haldorMeadBase = "Mead Base- Haldors Mead";
        _haldorMeadBaseEnable = Plugin._Instance.config(haldorMeadBase, "Recipe", true,
            new ConfigDescription("Enable/Disables recipe. (Needs logout)"), true);

        _haldorMeadBaseMat1 = Plugin._Instance.config(haldorMeadBase, "Required Material 1",
            "SurtlingCore:1",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _haldorMeadBaseMat2 = Plugin._Instance.config(haldorMeadBase, "Required Material 2",
            "GreydwarfEye:20",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _haldorMeadBaseMat3 = Plugin._Instance.config(haldorMeadBase, "Required Material 3",
            "AncientSeed:2",
            new ConfigDescription("Item name : amount (Needs logout)"), true);
        _haldorMeadBaseMat4 = Plugin._Instance.config(haldorMeadBase, "Required Material 4",
            "BeechSeeds:20",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        // Compared with Haldor's defaults, only materials 2 and 4 change: CopperOre:2 and
        // GreydwarfEye:10 instead of GreydwarfEye:20 and BeechSeeds:20.
        string herculesMeadBase = "Mead Base- Hercules Mead";
        _herculesMeadBaseEnable = Plugin._Instance.config(herculesMeadBase, "Recipe", true,
            new ConfigDescription("Enable/Disables recipe. (Needs logout)"), true);

        _herculesMeadBaseMat1 = Plugin._Instance.config(herculesMeadBase, "Required Material 1",
            "SurtlingCore:1",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _herculesMeadBaseMat2 = Plugin._Instance.config(herculesMeadBase, "Required Material 2",
            "CopperOre:2",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _herculesMeadBaseMat3 = Plugin._Instance.config(herculesMeadBase, "Required Material 3",
            "AncientSeed:2",
            new ConfigDescription("Item name : amount (Needs logout)"), true);
        _herculesMeadBaseMat4 = Plugin._Instance.config(herculesMeadBase, "Required Material 4",
            "GreydwarfEye:10",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        // Matches Haldor's defaults except material 4, which is Feathers:10 instead of
        // BeechSeeds:20.
        string huginMeadBase = "Mead Base- Hugins Mead";
        _huginMeadBaseEnable = Plugin._Instance.config(huginMeadBase, "Recipe", true,
            new ConfigDescription("Enable/Disables recipe. (Needs logout)"), true);

        _huginMeadBaseMat1 = Plugin._Instance.config(huginMeadBase, "Required Material 1",
            "SurtlingCore:1",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _huginMeadBaseMat2 = Plugin._Instance.config(huginMeadBase, "Required Material 2",
            "GreydwarfEye:20",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _huginMeadBaseMat3 = Plugin._Instance.config(huginMeadBase, "Required Material 3",
            "AncientSeed:2",
            new ConfigDescription("Item name : amount (Needs logout)"), true);
        _huginMeadBaseMat4 = Plugin._Instance.config(huginMeadBase, "Required Material 4",
            "Feathers:10",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        // Matches Haldor's defaults except material 4, which is Resin:20.
        string knarrMeadBase = "Mead Base- Knarrs Mead";
        _knarrMeadBaseEnable = Plugin._Instance.config(knarrMeadBase, "Recipe", true,
            new ConfigDescription("Enable/Disables recipe. (Needs logout)"), true);

        _knarrMeadBaseMat1 = Plugin._Instance.config(knarrMeadBase, "Required Material 1",
            "SurtlingCore:1",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _knarrMeadBaseMat2 = Plugin._Instance.config(knarrMeadBase, "Required Material 2",
            "GreydwarfEye:20",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _knarrMeadBaseMat3 = Plugin._Instance.config(knarrMeadBase, "Required Material 3",
            "AncientSeed:2",
            new ConfigDescription("Item name : amount (Needs logout)"), true);
        _knarrMeadBaseMat4 = Plugin._Instance.config(knarrMeadBase, "Required Material 4",
            "Resin:20",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        // Needs twice the SurtlingCore of the other bases (2 instead of 1), plus AncientSeed:5 and
        // Resin:10, on top of one Haldor mead.
        string odinMeadBase = "Mead Base- Odins Mead";
        _odinsMeadBaseEnable = Plugin._Instance.config(odinMeadBase, "Recipe", true,
            new ConfigDescription("Enable/Disables recipe. (Needs logout)"), true);

        _odinsMeadBaseMat1 = Plugin._Instance.config(odinMeadBase, "Required Material 1",
            "BTM_HaldorMead:1",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _odinsMeadBaseMat2 = Plugin._Instance.config(odinMeadBase, "Required Material 2",
            "SurtlingCore:2",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _odinsMeadBaseMat3 = Plugin._Instance.config(odinMeadBase, "Required Material 3",
            "AncientSeed:5",
            new ConfigDescription("Item name : amount (Needs logout)"), true);
        _odinsMeadBaseMat4 = Plugin._Instance.config(odinMeadBase, "Required Material 4",
            "Resin:10",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        // These four defaults are identical to the Dvergr base's: one Haldor mead, SurtlingCore:1,
        // AncientSeed:10 and GreydwarfEye:10.
        string hildirsMeadBase = "Mead Base- Hildirs Mead";
        _hildirsMeadBaseEnable = Plugin._Instance.config(hildirsMeadBase, "Recipe", true,
            new ConfigDescription("Enable/Disables recipe. (Needs logout)"), true);

        _hildirsMeadBaseMat1 = Plugin._Instance.config(hildirsMeadBase, "Required Material 1",
            "BTM_HaldorMead:1",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _hildirsMeadBaseMat2 = Plugin._Instance.config(hildirsMeadBase, "Required Material 2",
            "SurtlingCore:1",
            new ConfigDescription("Item name : amount (Needs logout)"), true);

        _hildirsMeadBaseMat3 = Plugin._Instance.config(hildirsMeadBase,
            "Required Material 3",
            "AncientSeed:10",
            new ConfigDescription("Item name : amount (Needs logout)"), true);
        _hildirsMeadBaseMat4 = Plugin._Instance.config(hildirsMeadBase,
            "Required Material 4",
            "GreydwarfEye:10",
            new ConfigDescription("Item name : amount (Needs logout)"), true);
    }
}
