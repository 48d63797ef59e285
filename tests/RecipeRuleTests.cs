/*
 * Tests that the recipe settings reach the item database: one reads recipes already registered in
 * the shared host database, and the other changes a material setting, runs Awake on a fresh
 * vanilla database, then restores the setting and ObjectDB.instance.
 */
using System;
using System.Linq;
using Example;
using TeleportationMeads.Patches;
using Xunit;
using static TeleportationMeads.Tests.Play;

namespace TeleportationMeads.Tests;

/// <summary>
/// The recipe settings that the item database registration rests on.
/// </summary>
[Collection("Game")]
public class RecipeRuleTests
{
	[Fact]
	public void Material_written_with_a_space_is_read_and_a_recipe_can_be_switched_off()
	{
		Recipe knarr = Host.MenuDB.m_recipes.Single(recipe => recipe.m_item.name == "BTM_KnarrMeadBase");
		// The fourth resource must resolve to Resin with amount 5.
		Assert.Equal(("Resin", 5), (knarr.m_resources[3].m_resItem.name, knarr.m_resources[3].m_amount));
		Assert.False(Host.MenuDB.m_recipes.Single(recipe => recipe.m_item.name == "BTM_HildirsMeadBase").m_enabled);
	}

	[Fact]
	public void Material_that_cant_be_read_stops_the_recipes_after_it()
	{
		string material = ConfigSetup._knarrMeadBaseMat1.Value;
		ConfigSetup._knarrMeadBaseMat1.Value = "SurtlingCore";
		ObjectDB db = VanillaDB();
		try
		{
			Assert.Throws<IndexOutOfRangeException>(db.Awake);
			// Only the four recipes added before the failing one remain, in this order.
			Assert.Equal(["BTM_DvergrMeadBase", "BTM_HaldorMeadBase", "BTM_HerculesMeadBase", "BTM_HuginMeadBase"],
				db.m_recipes.Select(recipe => recipe.m_item.name));
		}
		finally
		{
			ConfigSetup._knarrMeadBaseMat1.Value = material;
			// Puts the shared world database back so later tests in the Game collection use it.
			ObjectDB.instance = Host.WorldDB;
		}
	}
}
