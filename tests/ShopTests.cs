/*
 * Checks buying in the shop. Category and item tiles are found by clone path and index,
 * ItemSelector reads the list of items shown, and Alpha reads a tile's _Color alpha. The tests
 * expect an alpha of 1 for a tile the current Kapucha can pay for and 0.2 for one it cannot.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class ShopTests
{
	const string Categories = "ShopPage/ShopCategories/Items/Item(Clone)";
	const string Items = "ShopPage/ShopItems/Items/Item(Clone)";

	static MenuSelector ItemSelector() { return Runner.Find("ShopPage/ShopItems").GetComponent<MenuSelector>(); }
	static float Alpha(int tile) { return Runner.Find(Items + "[" + tile + "]").GetComponent<Renderer>().material.GetColor("_Color").a; }

	[Fact]
	public void ItemsAreBoughtWithMoneyAndOwnedAfterwards()
	{
		using Play p = new Play(("FirstEmail", 1), ("ReadedMail", 0), ("Kapucha", 300));
		p.Do("press Shop; wait 1.5");
		// Substring(6) skips the "texts " head, leaving the amount followed by the four category
		// names.
		Assert.Equal("\"300\" \"Clays\" \"Paints\" \"Patterns\" \"Ornaments\"", p.Line("texts").Substring(6));
		p.Do("tapobject " + Categories + "[0]; wait 1.5; tapobject " + Items + "[0]; wait 0.5");
		Assert.Contains("Buy", p.Buttons());
		p.Do("press Buy; wait 1.5");
		// The first item costs 150. After the purchase the item list of that category is empty.
		Assert.Equal(150, SaveGame.getKapucha());
		Assert.Contains("\"150\"", p.Line("texts"));
		Assert.Empty(ItemSelector().itemsy_selectora);

		// The second purchase spends the last 150. With nothing left, Shop drops out of the menu
		// and item 11 is marked Kupiony.
		p.Do("tapobject " + Categories + "[2]; wait 1.5; tapobject " + Items + "[1]; wait 0.5; press Buy; wait 1.5; press MainMenu; wait 1");
		Assert.Equal(0, SaveGame.getKapucha());
		Assert.DoesNotContain("Shop", p.Buttons());
		Assert.True(Inventory.instance.getInventoryItemByID(11).Kupiony);

		p.Do("press Create; wait 1.5; press GlinkaSelector; wait 1.5");
		MenuSelector clays = Runner.Find("ItemsSelector/BrushSelector").GetComponent<MenuSelector>();
		// The purchase makes clay 102 available in the Create selector.
		Assert.Contains(102, clays.itemsy_selectora.Select(i => i.GetComponent<MenuSelectorItem>().getZnaczek().id));
	}

	[Fact]
	public void OnlyAffordableItemsCanBeChosenAndTheDimmingFollowsTheMoney()
	{
		using Play p = new Play(("Kapucha", 100));
		p.Do("press Shop; wait 1.5; tapobject " + Categories + "[1]; wait 1.5");
		// With 100, the first two tiles are at full alpha and the last two are dimmed to 0.2.
		Assert.Equal(new[] { 1f, 1f, 0.2f, 0.2f }, Enumerable.Range(0, 4).Select(i => (float)System.Math.Round(Alpha(i), 2)));
		p.Do("tapobject " + Items + "[2]; wait 0.5");
		// Tapping a dimmed tile selects nothing, so no Buy button appears.
		Assert.Null(Inventory.instance.getItemToBuy());
		Assert.DoesNotContain("Buy", p.Buttons());

		p.Do("tapobject " + Items + "[0]; wait 0.5; press Buy; wait 4");
		// Buying tile 0 for 50 leaves 50. The list shrinks to 3 tiles laid out at x 0, 1.5 and 3,
		// and the tile now at 0 is dimmed because 50 no longer covers it.
		Assert.Equal(50, SaveGame.getKapucha());
		Assert.Equal(1, PlayerPrefs.GetInt("ItemKupiony1"));
		Assert.Equal(3, ItemSelector().itemsy_selectora.Count);
		Assert.Null(Runner.Find(Items + "[3]"));
		Assert.Equal(new[] { 0f, 1.5f, 3f }, Enumerable.Range(0, 3).Select(i => (float)System.Math.Round(Runner.Find(Items + "[" + i + "]").transform.localPosition.x, 1)));
		Assert.Equal(0.2f, Alpha(0), 2);
	}
}
