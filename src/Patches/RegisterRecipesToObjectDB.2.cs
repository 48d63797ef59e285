/*
 * Builds one cauldron recipe per mead base, seven in all, and adds each to ObjectDB through
 * Helper.AddRecipe. Each recipe crafts one base item, is enabled by its config toggle and takes
 * four ingredients parsed from config strings of the form name:amount. Init needs both ObjectDB
 * and ZNetScene ready, since item prefabs are looked up in ObjectDB and the cauldron station in
 * ZNetScene. It also relies on PrefabSetup having loaded the base prefabs.
 */
using TeleportationMeads.Utils;
using UnityEngine;

namespace TeleportationMeads.Patches;

public static class RegisterRecipesToObjectDB
{
	/// <summary>
	/// Both properties read the static instances on every access instead of caching them, so a
	/// recipe built after a new ObjectDB or ZNetScene appears uses that one.
	/// </summary>
	private static ZNetScene _zNetScene => ZNetScene.instance;
	private static ObjectDB _objectDB => ObjectDB.instance;

	/// <summary>
	/// Returns before building anything unless Helper reports both ObjectDB and ZNetScene awake;
	/// every builder dereferences both instances.
	/// </summary>
	public static void Init()
	{
		if (!Helper.ObjectDBAwake()) return;
		if (!Helper.ZNetSceneAwake()) return;

		// The builders are independent. The order only sets the order in which recipes reach
		// Helper.AddRecipe, and an exception in one stops all the builders after it.
		DvergrMeadBase();
		HaldorMeadBase();
		HerculesMeadBase();
		HuginMeadBase();
		KnarrMeadBase();
		OdinMeadBase();
		HildirsMeadBase();
	}

	/// <summary>
	/// Builds the Dvergr base recipe: one base item from a level-1 cauldron, with all four
	/// configured ingredients required and no per-level cost.
	/// </summary>
	private static void DvergrMeadBase()
	{
		// A new Recipe instance is made on each call, so the ObjectDB Awake and CopyOtherDB
		// postfixes each produce their own.
		Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
		recipe.name = "Recipe_BTM_DvergrMeadBase";
		recipe.m_item = PrefabSetup._dvergrMeadBase.GetComponent<ItemDrop>();
		recipe.m_amount = 1;
		// The config toggle is copied once here; changing it later does not touch a recipe already
		// built.
		recipe.m_enabled = ConfigSetup._dvergrMeadBaseEnable.Value;
		recipe.m_qualityResultAmountMultiplier = 1;
		// The cauldron is looked up by prefab name; if it is not found, GetComponent on null
		// throws and the recipe is never added.
		recipe.m_craftingStation = _zNetScene.GetPrefab("piece_cauldron").GetComponent<CraftingStation>();
		recipe.m_repairStation = null;
		recipe.m_minStationLevel = 1;
		recipe.m_requireOnlyOneIngredient = false;
		// Each material string is split on both ':' and ' '. "Wood:5" gives ["Wood","5"] and "Wood
		// 5" gives the same. "Wood: 5" gives ["Wood","","5"], so index 1 is empty and int.Parse
		// throws.
		string[] array1 = ConfigSetup._dvergrMeadBaseMat1.Value.Split(':', ' ');
		string[] array2 = ConfigSetup._dvergrMeadBaseMat2.Value.Split(':', ' ');
		string[] array3 = ConfigSetup._dvergrMeadBaseMat3.Value.Split(':', ' ');
		string[] array4 = ConfigSetup._dvergrMeadBaseMat4.Value.Split(':', ' ');
		// Exactly four requirements, one per material entry, each recoverable with
		// m_amountPerLevel 0 and its amount parsed from the second token.
		recipe.m_resources = new[]
		{
			new Piece.Requirement
			{
				// GetItemPrefab resolves the first token by prefab name; an unknown name yields
				// null and GetComponent throws, while a non-numeric amount makes int.Parse throw
				// FormatException.
				m_resItem = _objectDB.GetItemPrefab(array1[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array1[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array2[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array2[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array3[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array3[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array4[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array4[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			}
		};
		// Registration happens last, so a parse failure above leaves no half-built recipe in
		// ObjectDB.
		Helper.AddRecipe(_objectDB, recipe, true);
	}

	/// <summary>
	/// Haldor base recipe, built the same way as the Dvergr one from the _haldorMeadBase config
	/// entries.
	/// </summary>
	private static void HaldorMeadBase()
	{
		Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
		recipe.name = "Recipe_BTM_HaldorMeadBase";
		recipe.m_item = PrefabSetup._haldorMeadBase.GetComponent<ItemDrop>();
		recipe.m_amount = 1;
		// When the toggle is false, the recipe is still built and added, only with m_enabled
		// false.
		recipe.m_enabled = ConfigSetup._haldorMeadBaseEnable.Value;
		recipe.m_qualityResultAmountMultiplier = 1;
		recipe.m_craftingStation = _zNetScene.GetPrefab("piece_cauldron").GetComponent<CraftingStation>();
		recipe.m_repairStation = null;
		recipe.m_minStationLevel = 1;
		recipe.m_requireOnlyOneIngredient = false;
		// All four material entries are parsed even when the recipe is disabled, so a malformed
		// entry still throws.
		string[] array1 = ConfigSetup._haldorMeadBaseMat1.Value.Split(':', ' ');
		string[] array2 = ConfigSetup._haldorMeadBaseMat2.Value.Split(':', ' ');
		string[] array3 = ConfigSetup._haldorMeadBaseMat3.Value.Split(':', ' ');
		string[] array4 = ConfigSetup._haldorMeadBaseMat4.Value.Split(':', ' ');
		recipe.m_resources = new[]
		{
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array1[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array1[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array2[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array2[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array3[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array3[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array4[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array4[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			}
		};
		// Any exception above means this call never runs, and Init stops before the Hercules
		// recipe.
		Helper.AddRecipe(_objectDB, recipe, true);
	}

	/// <summary>
	/// Hercules base recipe with the same layout; its ingredients come from the _herculesMeadBase
	/// config entries.
	/// </summary>
	private static void HerculesMeadBase()
	{
		Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
		recipe.name = "Recipe_BTM_HerculesMeadBase";
		// _herculesMeadBase must already be loaded by PrefabSetup.Init, or GetComponent on null
		// throws here.
		recipe.m_item = PrefabSetup._herculesMeadBase.GetComponent<ItemDrop>();
		recipe.m_amount = 1;
		recipe.m_enabled = ConfigSetup._herculesMeadBaseEnable.Value;
		recipe.m_qualityResultAmountMultiplier = 1;
		recipe.m_craftingStation = _zNetScene.GetPrefab("piece_cauldron").GetComponent<CraftingStation>();
		recipe.m_repairStation = null;
		recipe.m_minStationLevel = 1;
		recipe.m_requireOnlyOneIngredient = false;
		string[] array1 = ConfigSetup._herculesMeadBaseMat1.Value.Split(':', ' ');
		string[] array2 = ConfigSetup._herculesMeadBaseMat2.Value.Split(':', ' ');
		string[] array3 = ConfigSetup._herculesMeadBaseMat3.Value.Split(':', ' ');
		string[] array4 = ConfigSetup._herculesMeadBaseMat4.Value.Split(':', ' ');
		recipe.m_resources = new[]
		{
			new Piece.Requirement
			{
				// Tokens after index 1 are ignored: "Wood:5:x" still gives amount 5.
				m_resItem = _objectDB.GetItemPrefab(array1[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array1[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array2[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array2[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array3[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array3[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array4[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array4[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			}
		};
		Helper.AddRecipe(_objectDB, recipe, true);
	}

	/// <summary>
	/// Hugin base recipe with the same layout, reading the _huginMeadBase toggle and four material
	/// entries.
	/// </summary>
	private static void HuginMeadBase()
	{
		Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
		recipe.name = "Recipe_BTM_HuginMeadBase";
		recipe.m_item = PrefabSetup._huginMeadBase.GetComponent<ItemDrop>();
		recipe.m_amount = 1;
		recipe.m_enabled = ConfigSetup._huginMeadBaseEnable.Value;
		recipe.m_qualityResultAmountMultiplier = 1;
		// The station is fetched again for each recipe, and all seven recipes point at the same
		// cauldron CraftingStation component.
		recipe.m_craftingStation = _zNetScene.GetPrefab("piece_cauldron").GetComponent<CraftingStation>();
		recipe.m_repairStation = null;
		recipe.m_minStationLevel = 1;
		recipe.m_requireOnlyOneIngredient = false;
		string[] array1 = ConfigSetup._huginMeadBaseMat1.Value.Split(':', ' ');
		string[] array2 = ConfigSetup._huginMeadBaseMat2.Value.Split(':', ' ');
		string[] array3 = ConfigSetup._huginMeadBaseMat3.Value.Split(':', ' ');
		string[] array4 = ConfigSetup._huginMeadBaseMat4.Value.Split(':', ' ');
		recipe.m_resources = new[]
		{
			new Piece.Requirement
			{
				// A leading space breaks the format: " Wood:5" splits to ["","Wood","5"], so the
				// name token is empty and the amount token is "Wood".
				m_resItem = _objectDB.GetItemPrefab(array1[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array1[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array2[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array2[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array3[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array3[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array4[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array4[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			}
		};
		Helper.AddRecipe(_objectDB, recipe, true);
	}

	/// <summary>
	/// Knarr base recipe with the same layout, reading the _knarrMeadBase config entries.
	/// </summary>
	private static void KnarrMeadBase()
	{
		Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
		recipe.name = "Recipe_BTM_KnarrMeadBase";
		recipe.m_item = PrefabSetup._knarrMeadBase.GetComponent<ItemDrop>();
		recipe.m_amount = 1;
		recipe.m_enabled = ConfigSetup._knarrMeadBaseEnable.Value;
		recipe.m_qualityResultAmountMultiplier = 1;
		recipe.m_craftingStation = _zNetScene.GetPrefab("piece_cauldron").GetComponent<CraftingStation>();
		recipe.m_repairStation = null;
		recipe.m_minStationLevel = 1;
		recipe.m_requireOnlyOneIngredient = false;
		string[] array1 = ConfigSetup._knarrMeadBaseMat1.Value.Split(':', ' ');
		string[] array2 = ConfigSetup._knarrMeadBaseMat2.Value.Split(':', ' ');
		string[] array3 = ConfigSetup._knarrMeadBaseMat3.Value.Split(':', ' ');
		string[] array4 = ConfigSetup._knarrMeadBaseMat4.Value.Split(':', ' ');
		recipe.m_resources = new[]
		{
			new Piece.Requirement
			{
				// Each requirement references the ItemDrop component on the ObjectDB prefab
				// itself, not a copy of it.
				m_resItem = _objectDB.GetItemPrefab(array1[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array1[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array2[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array2[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array3[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array3[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array4[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array4[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			}
		};
		Helper.AddRecipe(_objectDB, recipe, true);
	}

	/// <summary>
	/// Odin base recipe. Its config entries are named _odinsMeadBase, while the prefab field is
	/// _odinMeadBase.
	/// </summary>
	private static void OdinMeadBase()
	{
		Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
		// Each base gets a distinct recipe name, such as Recipe_BTM_OdinMeadBase here, which keeps
		// the seven recipes distinguishable by name.
		recipe.name = "Recipe_BTM_OdinMeadBase";
		recipe.m_item = PrefabSetup._odinMeadBase.GetComponent<ItemDrop>();
		recipe.m_amount = 1;
		recipe.m_enabled = ConfigSetup._odinsMeadBaseEnable.Value;
		recipe.m_qualityResultAmountMultiplier = 1;
		recipe.m_craftingStation = _zNetScene.GetPrefab("piece_cauldron").GetComponent<CraftingStation>();
		recipe.m_repairStation = null;
		recipe.m_minStationLevel = 1;
		recipe.m_requireOnlyOneIngredient = false;
		string[] array1 = ConfigSetup._odinsMeadBaseMat1.Value.Split(':', ' ');
		string[] array2 = ConfigSetup._odinsMeadBaseMat2.Value.Split(':', ' ');
		string[] array3 = ConfigSetup._odinsMeadBaseMat3.Value.Split(':', ' ');
		string[] array4 = ConfigSetup._odinsMeadBaseMat4.Value.Split(':', ' ');
		recipe.m_resources = new[]
		{
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array1[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array1[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array2[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array2[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array3[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array3[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array4[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array4[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			}
		};
		Helper.AddRecipe(_objectDB, recipe, true);
	}

	/// <summary>
	/// Hildir base recipe, the last builder Init calls, reading the _hildirsMeadBase entries.
	/// Recipes added by earlier builders stay in ObjectDB even if this one throws.
	/// </summary>
	private static void HildirsMeadBase()
	{
		Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
		recipe.name = "Recipe_BTM_HildirsMeadBase";
		recipe.m_item = PrefabSetup._hildirsMeadBase.GetComponent<ItemDrop>();
		recipe.m_amount = 1;
		recipe.m_enabled = ConfigSetup._hildirsMeadBaseEnable.Value;
		recipe.m_qualityResultAmountMultiplier = 1;
		recipe.m_craftingStation = _zNetScene.GetPrefab("piece_cauldron").GetComponent<CraftingStation>();
		recipe.m_repairStation = null;
		recipe.m_minStationLevel = 1;
		recipe.m_requireOnlyOneIngredient = false;
		// Each entry must yield at least two tokens: "Honey" alone splits to ["Honey"], and
		// indexing [1] throws IndexOutOfRangeException.
		string[] array1 = ConfigSetup._hildirsMeadBaseMat1.Value.Split(':', ' ');
		string[] array2 = ConfigSetup._hildirsMeadBaseMat2.Value.Split(':', ' ');
		string[] array3 = ConfigSetup._hildirsMeadBaseMat3.Value.Split(':', ' ');
		string[] array4 = ConfigSetup._hildirsMeadBaseMat4.Value.Split(':', ' ');
		recipe.m_resources = new[]
		{
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array1[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array1[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array2[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array2[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array3[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array3[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			},
			new Piece.Requirement
			{
				m_resItem = _objectDB.GetItemPrefab(array4[0]).GetComponent<ItemDrop>(),
				m_amount = int.Parse(array4[1]),
				m_extraAmountOnlyOneIngredient = 0,
				m_amountPerLevel = 0,
				m_recover = true
			}
		};
		Helper.AddRecipe(_objectDB, recipe, true);
	}
}
