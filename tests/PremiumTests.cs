/*
 * Checks the premium page: which in-app items it lists, what buying does, the one-time social
 * bonus, and the IapIconHack counter that brings the icon back. Purchases are reported through
 * Billing, and the page is read through Page(). Engine.Pause(true) followed by Pause(false) stands
 * for the app leaving and resuming. Unlocked sets the mail prefs that make the PremiumContent
 * button appear.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class PremiumTests
{
	static readonly (string, object)[] Unlocked = { ("FirstEmail", 1), ("ReadedMail", 2), ("MaxMail", 2) };
	static PremiumContentPage Page() { return GameMenu.instance.PremiumContentPage.GetComponent<PremiumContentPage>(); }

	[Fact]
	public void UnboughtItemsAreListedPaidOnesStayUnpaidAndTheSocialBonusPaysOnce()
	{
		using Play p = new Play(Unlocked);
		p.Do("press PremiumContent; wait 1.5");
		// The social item comes first in the list, followed by the two products, and its price
		// text reads FREE.
		Assert.Equal(new[] { IAPStore.FacebookID, "pl.lorlarix.pottery.polish", "pl.lorlarix.pottery.brushes" }, Page().items_names);
		Assert.Contains("\"FREE\"", p.Line("texts"));

		// Dragging up selects item 1. Buy logs that purchase as unpaid, and the list keeps all 3
		// items.
		p.Do("drag 512 500 512 300 0.5; wait 1");
		Assert.Equal(1, Page().Slider.GetSelectedItemID());
		Assert.Contains("\"$0.99\"", p.Line("texts"));
		p.Do("tapobject PremiumContentPage/Buy; wait 0.5");
		Assert.Contains("[Billing] purchase pl.lorlarix.pottery.polish: unpaid", p.Log.ToString());
		Assert.Equal(3, Page().items_names.Count);

		// Dragging back to item 0 and pressing OK adds 1000 Kapucha and marks the social item
		// bought. The item drops out, leaving 2.
		p.Do("drag 512 300 512 500 0.5; wait 1; tapobject PremiumContentPage/OK; wait 0.5");
		Assert.Equal(1000, SaveGame.getKapucha());
		Assert.True(IAPStore.singleton.isFacebookItemBought());
		Assert.Equal(2, Page().items_names.Count);
		// After the resume, one profile URL has been opened.
		Engine.Pause(true); // the page's app opened
		Engine.Pause(false);
		p.Do("wait 1.5");
		Assert.Equal(new[] { "fb://profile/FACEBOOK_PAGE_ID" }, Application.OpenedURLs);
		// Invoking _OpenFacebookFanPage opens the profile URL again and then the web page URL,
		// making three in total.
		Page().Invoke("_OpenFacebookFanPage", 0);
		p.Do("wait 1.5");
		Assert.Equal(new[] { "fb://profile/FACEBOOK_PAGE_ID", "fb://profile/FACEBOOK_PAGE_ID", "http://www.fanpage.example/studio" }, Application.OpenedURLs);
	}

	[Fact]
	public void APaidPurchaseLeavesTheListDisposesTheQuestForTheQuestItemAndTheLastOneClosesThePage()
	{
		using Play p = new Play(Unlocked.Concat(new (string, object)[] { ("IAP " + IAPStore.FacebookID, 1), ("QuestCachedDay", 1), ("QuestAccepted", 1) }).ToArray());
		// With the social item bought through its pref, 3 items are left: 2 normal and 1 special.
		Assert.Equal(3, IAPStore.singleton.itemsLeftToBuy());
		Assert.Equal(2, IAPStore.singleton.normalItemsLeftToBuy());
		Assert.Equal(1, IAPStore.singleton.specialItemsLeftToBuy());
		p.Do("press PremiumContent; wait 1.5");
		// A paid purchase leaves the list. For this item it also clears quest acceptance, and
		// QuestCachedDay then reads as the -1 default.
		Billing.ReportPurchase("pl.lorlarix.pottery.polish");
		p.Do("wait 0.5");
		Assert.Equal(new[] { "pl.lorlarix.pottery.brushes" }, Page().items_names);
		Assert.False(QuestsClient.singleton.isQuestAccepted());
		Assert.Equal(-1, PlayerPrefs.GetInt("QuestCachedDay", -1));

		// Paying for the last normal item returns the game to MainMenu and removes the button.
		Billing.ReportPurchase("pl.lorlarix.pottery.brushes");
		p.Do("wait 1.5");
		Assert.Equal("MainMenu", p.Menu());
		Assert.DoesNotContain("PremiumContent", p.Buttons());
	}

	[Fact]
	public void WhenOnlyTheSpecialItemIsLeftTheIconHackShowsItAfterAResume()
	{
		using Play p = new Play(Unlocked.Concat(new (string, object)[] { ("IAP " + IAPStore.FacebookID, 1), ("IAP pl.lorlarix.pottery.polish", 1), ("IAP pl.lorlarix.pottery.brushes", 1) }).ToArray());
		// With every normal item bought, IapIconHack starts at 1. A resume raises it to 2 and a
		// return to the menu raises it to 3, at which point ExtraIapIcon is active and the page
		// lists only the special item.
		Assert.Equal(1, PlayerPrefs.GetInt("IapIconHack"));
		Assert.DoesNotContain("PremiumContent", p.Buttons());

		Engine.Pause(true);
		Engine.Pause(false);
		Assert.Equal(2, PlayerPrefs.GetInt("IapIconHack"));
		p.Do("press About; wait 1; press MainMenu; wait 1.5");
		Assert.Equal(3, PlayerPrefs.GetInt("IapIconHack"));
		Assert.True(Runner.Find("MainMenuPage/ExtraIapIcon").activeSelf);
		p.Do("press PremiumContent; wait 1.5");
		Assert.Equal(new[] { "pl.lorlarix.pottery.special" }, Page().items_names);
	}
}
