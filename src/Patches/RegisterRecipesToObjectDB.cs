/*
 * Builds seven mead-base recipes and hands each to Helper.AddRecipe. Each is brewed at the mead
 * cauldron from four ingredients read out of config strings. Init builds nothing unless both
 * ObjectDB and ZNetScene are ready, because every builder takes the cauldron prefab from ZNetScene
 * and the ingredient prefabs from ObjectDB. The seven builders share one shape and differ only in
 * recipe name, result prefab and config entries, so a change to one usually belongs in all seven.
 */
using HarmonyLib;
using TeleportationMeads.Utils;
using UnityEngine;
using Item = ItemDrop;

namespace TeleportationMeads.Patches;

public static class RegisterRecipesToObjectDB
{
    /// <summary>
    /// Read on every access, so these follow whichever ObjectDB and ZNetScene instances are current
    /// when a builder runs, not those present when the class was first used.
    /// </summary>
    private static ZNetScene _zNetScene => ZNetScene.instance;
    private static ObjectDB _objectDB => ObjectDB.instance;

    /// <summary>
    /// Called from ObjectDBPatch on both Awake and CopyOtherDB, so it can run several times in a
    /// session; each run creates fresh Recipe objects and passes them to AddRecipe with true as the
    /// third argument.
    /// </summary>
    public static void Init()
    {
        // Builds nothing when either Helper check reports false; the builders below use both
        // singletons without null checks.
        if (!Helper.ObjectDBAwake()) return;
        if (!Helper.ZNetSceneAwake()) return;
        
        // The builders run in this fixed order with no try/catch, so an exception in one, such as
        // from a malformed config string, stops every later builder in this call.
        DvergrMeadBase();
        HaldorMeadBase();
        HerculesMeadBase();
        HuginMeadBase();
        KnarrMeadBase();
        OdinMeadBase();
        HildirsMeadBase();
    }

    /// <summary>
    /// Creates a new Recipe for the Dvergr mead base: one unit per craft, mead cauldron at station
    /// level 1, enabled by config, four required ingredients.
    /// </summary>
    private static void DvergrMeadBase()
    {
        var recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.name = "Recipe_BTM_DvergrMeadBase";
        // If PrefabSetup._dvergrMeadBase is still null when Init runs, this line throws and no
        // recipes after it are built.
        recipe.m_item = PrefabSetup._dvergrMeadBase.GetComponent<Item>();
        recipe.m_amount = 1;
        // The flag is read once, when the recipe is built; a later config change only takes effect
        // the next time Init runs.
        recipe.m_enabled = ConfigSetup._dvergrMeadBaseEnable.Value;
        recipe.m_qualityResultAmountMultiplier = 1.0f;
        // If the cauldron prefab cannot be found by this name, the GetComponent call fails and the
        // recipe is never added.
        recipe.m_craftingStation = _zNetScene.GetPrefab("piece_MeadCauldron").GetComponent<CraftingStation>();
        recipe.m_repairStation = null;
        recipe.m_minStationLevel = 1;
        // The only-one-ingredient mode is off, so all four requirements apply together.
        recipe.m_requireOnlyOneIngredient = false;

        // Each entry is split on both colon and space, so "Resin:5" and "Resin 5" both give
        // ["Resin", "5"], with index 0 the prefab name and index 1 the amount. A value with no
        // separator gives a one-element array, and reading index 1 throws
        // IndexOutOfRangeException. "Resin: 5" gives ["Resin", "", "5"], so int.Parse("") throws
        // FormatException.
        var mat1 = ConfigSetup._dvergrMeadBaseMat1.Value.Split(':', ' ');
        var mat2 = ConfigSetup._dvergrMeadBaseMat2.Value.Split(':', ' ');
        var mat3 = ConfigSetup._dvergrMeadBaseMat3.Value.Split(':', ' ');
        var mat4 = ConfigSetup._dvergrMeadBaseMat4.Value.Split(':', ' ');
        // The array always holds four requirements, in config order mat1 to mat4, whatever the
        // config holds.
        recipe.m_resources = new Piece.Requirement[]
        {
            new()
            {
                // An unknown name makes GetItemPrefab yield no prefab, so GetComponent throws,
                // which aborts this recipe and every builder after it in Init.
                m_resItem = _objectDB.GetItemPrefab(mat1[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat1[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat2[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat2[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat3[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat3[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat4[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat4[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            }
        };
        // The recipe name is constant and Init runs on every Awake and CopyOtherDB, so the same
        // name can reach AddRecipe more than once per session.
        Helper.AddRecipe(_objectDB, recipe, true);
    }

    /// <summary>
    /// Same layout as DvergrMeadBase; only the recipe name, the result prefab and the
    /// _haldorMeadBase config entries differ.
    /// </summary>
    private static void HaldorMeadBase()
    {
        var recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.name = "Recipe_BTM_HaldorMeadBase";
        recipe.m_item = PrefabSetup._haldorMeadBase.GetComponent<Item>();
        recipe.m_amount = 1;
        recipe.m_enabled = ConfigSetup._haldorMeadBaseEnable.Value;
        recipe.m_qualityResultAmountMultiplier = 1.0f;
        recipe.m_craftingStation = _zNetScene.GetPrefab("piece_MeadCauldron").GetComponent<CraftingStation>();
        recipe.m_repairStation = null;
        recipe.m_minStationLevel = 1;
        recipe.m_requireOnlyOneIngredient = false;

        // A swapped entry such as "20:Coins" makes GetItemPrefab look up "20", so it fails at the
        // prefab lookup before any amount is parsed.
        var mat1 = ConfigSetup._haldorMeadBaseMat1.Value.Split(':', ' ');
        var mat2 = ConfigSetup._haldorMeadBaseMat2.Value.Split(':', ' ');
        var mat3 = ConfigSetup._haldorMeadBaseMat3.Value.Split(':', ' ');
        var mat4 = ConfigSetup._haldorMeadBaseMat4.Value.Split(':', ' ');
        recipe.m_resources = new Piece.Requirement[]
        {
            new()
            {
                // Object initializers run in written order, so m_resItem is resolved before
                // m_amount is parsed; a bad name throws first even when the amount is also bad.
                m_resItem = _objectDB.GetItemPrefab(mat1[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat1[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat2[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat2[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat3[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat3[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat4[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat4[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            }
        };
        // Reached only when all four lookups and parses above succeed; otherwise no Haldor recipe
        // is added in this Init call.
        Helper.AddRecipe(_objectDB, recipe, true);
    }

    /// <summary>
    /// Builds the Hercules mead base recipe; its cooldown and buff status effects are added in
    /// ObjectDBPatch.Awake_Postfix before Init runs, not here.
    /// </summary>
    private static void HerculesMeadBase()
    {
        var recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.name = "Recipe_BTM_HerculesMeadBase";
        recipe.m_item = PrefabSetup._herculesMeadBase.GetComponent<Item>();
        recipe.m_amount = 1;
        // A disabled recipe is still built and added, so its four ingredient strings must still
        // parse and name real prefabs.
        recipe.m_enabled = ConfigSetup._herculesMeadBaseEnable.Value;
        recipe.m_qualityResultAmountMultiplier = 1.0f;
        recipe.m_craftingStation = _zNetScene.GetPrefab("piece_MeadCauldron").GetComponent<CraftingStation>();
        recipe.m_repairStation = null;
        recipe.m_minStationLevel = 1;
        recipe.m_requireOnlyOneIngredient = false;

        var mat1 = ConfigSetup._herculesMeadBaseMat1.Value.Split(':', ' ');
        var mat2 = ConfigSetup._herculesMeadBaseMat2.Value.Split(':', ' ');
        var mat3 = ConfigSetup._herculesMeadBaseMat3.Value.Split(':', ' ');
        var mat4 = ConfigSetup._herculesMeadBaseMat4.Value.Split(':', ' ');
        recipe.m_resources = new Piece.Requirement[]
        {
            new()
            {
                // The parsed amount is used as it is, with no range check, so "0" and negative
                // values such as "-3" pass straight into the requirement.
                m_resItem = _objectDB.GetItemPrefab(mat1[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat1[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat2[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat2[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat3[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat3[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat4[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat4[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            }
        };
        Helper.AddRecipe(_objectDB, recipe, true);
    }

    /// <summary>
    /// Hugin mead base; same four-ingredient pattern, read from the _huginMeadBase config entries.
    /// </summary>
    private static void HuginMeadBase()
    {
        var recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.name = "Recipe_BTM_HuginMeadBase";
        recipe.m_item = PrefabSetup._huginMeadBase.GetComponent<Item>();
        recipe.m_amount = 1;
        recipe.m_enabled = ConfigSetup._huginMeadBaseEnable.Value;
        recipe.m_qualityResultAmountMultiplier = 1.0f;
        recipe.m_craftingStation = _zNetScene.GetPrefab("piece_MeadCauldron").GetComponent<CraftingStation>();
        recipe.m_repairStation = null;
        recipe.m_minStationLevel = 1;
        recipe.m_requireOnlyOneIngredient = false;

        // Trace: entries "A:1", "B:2", "C:3" and "D:4" yield requirements A×1, B×2, C×3 and D×4 in
        // that order, each with zero per-level amount and m_recover true.
        var mat1 = ConfigSetup._huginMeadBaseMat1.Value.Split(':', ' ');
        var mat2 = ConfigSetup._huginMeadBaseMat2.Value.Split(':', ' ');
        var mat3 = ConfigSetup._huginMeadBaseMat3.Value.Split(':', ' ');
        var mat4 = ConfigSetup._huginMeadBaseMat4.Value.Split(':', ' ');
        recipe.m_resources = new Piece.Requirement[]
        {
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat1[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat1[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat2[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat2[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat3[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat3[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat4[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat4[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            }
        };
        Helper.AddRecipe(_objectDB, recipe, true);
    }

    private static void KnarrMeadBase()
    {
        var recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.name = "Recipe_BTM_KnarrMeadBase";
        // The result must be a prefab with an ItemDrop component; without one, GetComponent
        // returns null and m_item is left null.
        recipe.m_item = PrefabSetup._knarrMeadBase.GetComponent<Item>();
        recipe.m_amount = 1;
        recipe.m_enabled = ConfigSetup._knarrMeadBaseEnable.Value;
        recipe.m_qualityResultAmountMultiplier = 1.0f;
        recipe.m_craftingStation = _zNetScene.GetPrefab("piece_MeadCauldron").GetComponent<CraftingStation>();
        recipe.m_repairStation = null;
        recipe.m_minStationLevel = 1;
        recipe.m_requireOnlyOneIngredient = false;

        var mat1 = ConfigSetup._knarrMeadBaseMat1.Value.Split(':', ' ');
        var mat2 = ConfigSetup._knarrMeadBaseMat2.Value.Split(':', ' ');
        var mat3 = ConfigSetup._knarrMeadBaseMat3.Value.Split(':', ' ');
        var mat4 = ConfigSetup._knarrMeadBaseMat4.Value.Split(':', ' ');
        recipe.m_resources = new Piece.Requirement[]
        {
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat1[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat1[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat2[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat2[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat3[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat3[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat4[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat4[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            }
        };
        Helper.AddRecipe(_objectDB, recipe, true);
    }

    /// <summary>
    /// The config entries use the _odinsMeadBase prefix while the prefab field is _odinMeadBase;
    /// both are used as they stand.
    /// </summary>
    private static void OdinMeadBase()
    {
        var recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.name = "Recipe_BTM_OdinMeadBase";
        recipe.m_item = PrefabSetup._odinMeadBase.GetComponent<Item>();
        recipe.m_amount = 1;
        recipe.m_enabled = ConfigSetup._odinsMeadBaseEnable.Value;
        recipe.m_qualityResultAmountMultiplier = 1.0f;
        // Each builder repeats the cauldron lookup rather than sharing one, so all seven resolve
        // the same station for the current ZNetScene.
        recipe.m_craftingStation = _zNetScene.GetPrefab("piece_MeadCauldron").GetComponent<CraftingStation>();
        recipe.m_repairStation = null;
        recipe.m_minStationLevel = 1;
        recipe.m_requireOnlyOneIngredient = false;

        var mat1 = ConfigSetup._odinsMeadBaseMat1.Value.Split(':', ' ');
        var mat2 = ConfigSetup._odinsMeadBaseMat2.Value.Split(':', ' ');
        var mat3 = ConfigSetup._odinsMeadBaseMat3.Value.Split(':', ' ');
        var mat4 = ConfigSetup._odinsMeadBaseMat4.Value.Split(':', ' ');
        recipe.m_resources = new Piece.Requirement[]
        {
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat1[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat1[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat2[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat2[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat3[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat3[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat4[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat4[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            }
        };
        Helper.AddRecipe(_objectDB, recipe, true);
    }

    /// <summary>
    /// Runs last in Init, so it is skipped whenever any earlier builder throws.
    /// </summary>
    private static void HildirsMeadBase()
    {
        var recipe = ScriptableObject.CreateInstance<Recipe>();
        recipe.name = "Recipe_BTM_HildirsMeadBase";
        recipe.m_item = PrefabSetup._hildirsMeadBase.GetComponent<Item>();
        recipe.m_amount = 1;
        recipe.m_enabled = ConfigSetup._hildirsMeadBaseEnable.Value;
        recipe.m_qualityResultAmountMultiplier = 1.0f;
        recipe.m_craftingStation = _zNetScene.GetPrefab("piece_MeadCauldron").GetComponent<CraftingStation>();
        recipe.m_repairStation = null;
        recipe.m_minStationLevel = 1;
        recipe.m_requireOnlyOneIngredient = false;

        var mat1 = ConfigSetup._hildirsMeadBaseMat1.Value.Split(':', ' ');
        var mat2 = ConfigSetup._hildirsMeadBaseMat2.Value.Split(':', ' ');
        var mat3 = ConfigSetup._hildirsMeadBaseMat3.Value.Split(':', ' ');
        var mat4 = ConfigSetup._hildirsMeadBaseMat4.Value.Split(':', ' ');

        recipe.m_resources = new Piece.Requirement[]
        {
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat1[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat1[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat2[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat2[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat3[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat3[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            },
            new()
            {
                m_resItem = _objectDB.GetItemPrefab(mat4[0]).GetComponent<Item>(),
                m_amount = int.Parse(mat4[1]),
                m_extraAmountOnlyOneIngredient = 0,
                m_amountPerLevel = 0,
                m_recover = true
            }
        };
        // Last step of Init; after it returns, ObjectDBPatch calls UpdateRegisters on the
        // ObjectDB.
        Helper.AddRecipe(_objectDB, recipe, true);
    }
}
