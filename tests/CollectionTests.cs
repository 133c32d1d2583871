/*
 * Checks the collection page against pots seeded into PlayerPrefs as XML saves. It covers which
 * pot the selector selects and shows, destroying and auctioning pots with the coins and counters
 * that follow, and leaving when the last pot is gone.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class CollectionTests
{
	// a working pot of height 0.35 and three finished pots of heights 0.4, 0.5 and 0.6, the middle one edited last
	static Play ThreePots()
	{
		return new Play(("GameVersion", 1), ("QuitWasOK", 1), ("TempDzban", Play.Xml(new DzbanekSave { height = 0.35f })),
			("DzbanyIDs", "0,1,2"), ("LastEditedSaveID", 1), ("NextDzbanID", 3),
			("Dzban0", Play.Xml(new DzbanekSave { height = 0.4f })), ("Dzban1", Play.Xml(new DzbanekSave { height = 0.5f })), ("Dzban2", Play.Xml(new DzbanekSave { height = 0.6f })));
	}

	/// <summary>
	/// The selector is looked up on each call, so after a pot is removed the asserts see the
	/// selector as it is at that moment.
	/// </summary>
	static MenuSelector Selector() { return Runner.Find("CollectionPage/CollectionSelector").GetComponent<MenuSelector>(); }

	[Fact]
	public void PotsAreBrowsedDestroyedAndSoldAndTheWorkingPotComesBack()
	{
		using Play p = ThreePots();
		Assert.Equal(0.35f, p.Height(), 3);
		p.Do("press YourCollection; wait 1.5");
		Assert.Equal("Collection", p.Menu());
		Assert.Equal(new[] { 0, 1, 2 }, Selector().itemsy_selectora.Select(i => i.GetComponent<MenuSelectorItem>().saveID));
		// The selection starts at the pot last edited, LastEditedSaveID 1, so the preview shows
		// its height of 0.5.
		Assert.Equal(1, Selector().getSelectionID());
		Assert.Equal(0.5f, p.Height(), 3);

		p.Do("tapobject CollectionPage/CollectionSelector/Items/Item(Clone)[2]; wait 1.2");
		Assert.Equal(2, Selector().getSelectionID());
		Assert.Equal(0.6f, p.Height(), 3);

		p.Do("press DestroyPot; wait 1.2");
		Assert.Equal("0,1", PlayerPrefs.GetString("DzbanyIDs"));
		// Destroying pot 2 moves the selection back to item 1, and the preview follows to 0.5.
		Assert.Equal(1, Selector().getSelectionID());
		Assert.Equal(0.5f, p.Height(), 3);

		p.Do("press Auction; wait 1");
		Assert.Equal("Auction", p.Menu());
		// Selling pot 1 pays 50 coins, shown as +50 in the texts line, and leaves only pot 0.
		Assert.Equal(50, SaveGame.getKapucha());
		Assert.Equal(1, SaveGame.SoldDzbaneksNo);
		Assert.Equal("0", PlayerPrefs.GetString("DzbanyIDs"));
		Assert.Contains("\"+50\"", p.Line("texts"));
		p.Do("press SellDone; wait 1.5");
		Assert.Equal("Collection", p.Menu());
		Assert.Equal(0, Selector().getSelectionID());
		Assert.Equal(0.4f, p.Height(), 3);

		p.Do("press MainMenu; wait 1.5");
		// Back on the main menu, the working pot seeded in TempDzban, height 0.35, is shown again.
		Assert.Equal(0.35f, p.Height(), 3);
	}

	[Fact]
	public void SellingOrDestroyingTheLastPotLeavesForTheMainMenuWhichThenHidesTheCollection()
	{
		using Play p = new Play(("DzbanyIDs", "4"), ("LastEditedSaveID", 4), ("Dzban4", Play.Xml(new DzbanekSave())));
		p.Do("press YourCollection; wait 1.5; press Auction; wait 1; press SellDone; wait 1.5");
		Assert.Equal("MainMenu", p.Menu());
		Assert.DoesNotContain("YourCollection", p.Buttons());
		// With the hidden button forced back on, a press with no pots still leaves the main menu
		// where it is.
		Runner.Find("MainMenuPage/YourCollection").SetActive(true);
		p.Do("press YourCollection; wait 1.5");
		Assert.Equal("MainMenu", p.Menu());
	}
}
