/*
 * Drives the main menu through Play scripts and checks which buttons the shown state lists, how
 * the new-mail icon pulses, and where the store, portal and leaderboard buttons lead. Each test
 * starts a fresh Play from a set of prefs, runs input commands, and then reads Play.Buttons, the
 * log or Runner state. Pulse samples the icon over several frames to tell a pulsing icon from a
 * still one.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	/// <summary>
	/// Returns the spread of the icon's red channel over 20 single frames. Because low starts at 1
	/// and high at 0, an icon held at red 0.7 gives 0, while one swinging from 0.2 to 0.9 gives
	/// 0.7.
	/// </summary>
	static float Pulse(Play p)
	{
		Renderer icon = Runner.Find("MainMenuPage/NewMail").GetComponent<Renderer>();
		float low = 1, high = 0;
		for (int i = 0; i != 20; i++)
		{
			p.Do("frames 1");
			low = Mathf.Min(low, icon.material.color.r);
			high = Mathf.Max(high, icon.material.color.r);
		}
		return high - low;
	}

	[Fact]
	public void ANewPlayerReadsTheFirstMailThenCreateAppearsAndEachButtonLeadsOn()
	{
		using Play p = new Play();
		// A new run lists none of these buttons, since the intersection is empty only when every
		// one of them is absent.
		Assert.Empty(p.Buttons().Intersect(new[] { "Create", "YourCollection", "Shop", "PottryPage", "News" }));
		p.Do("press EmailBox; wait 1; press MainMenu; wait 1");
		Assert.Contains("Create", p.Buttons());
		// After the first mail is read, MaxMail is 1 and the icon still pulses by more than 0.5. A
		// second visit to the mailbox brings the spread below 0.01.
		Assert.Equal(1, SaveGame.MaxMail);
		Assert.True(Pulse(p) > 0.5f);
		p.Do("press EmailBox; wait 1; press MainMenu; wait 1");
		Assert.True(Pulse(p) < 0.01f);

		// Each of the two buttons leaves a trace: BuyFull opens a store URL and GameCenter writes
		// a leaderboards line to the log. Escape then ends the runner.
		p.Do("press BuyFull; press GameCenter; wait 1");
		Assert.Equal("market://details?id=pl.lorlarix.pottery", Application.OpenedURLs.Last());
		Assert.Contains("[GameCenter] leaderboards", p.Log.ToString());
		p.Do("key Escape");
		Assert.True(p.Runner.Ended);
	}

	[Fact]
	public void ThePortalButtonWelcomesOnceThenOpensThePortalButNotOffline()
	{
		using Play p = new Play(("MaxMail", 4), ("ReadedMail", 4), ("FirstEmail", 1));
		// The first press shows PortalWelcome and the second opens the portal URL once. Offline, a
		// third press opens nothing and logs an alert, so OpenedURLs keeps a single entry.
		p.Do("press PottryPage; wait 1");
		Assert.Equal("PortalWelcome", p.Menu());
		p.Do("press PottryPage; wait 1");
		Assert.Equal("MainMenu", p.Menu());
		Assert.Equal("http://www.pottery-portal.example", Application.OpenedURLs.Single());
		p.Do("offline on; press PottryPage; wait 1");
		Assert.Single(Application.OpenedURLs);
		Assert.Contains("alert: No internet", p.Log.ToString());
	}

	[Fact]
	public void ButtonsFollowTheSavedPotsMoneyMailsAndOwnedItems()
	{
		using Play p = new Play(("MaxMail", 4), ("ReadedMail", 4), ("FirstEmail", 1), ("Kapucha", 10), ("DzbanyIDs", "0"));
		// Subset only requires every shown button to be one of these eight, not that all of them
		// appear.
		Assert.Subset(p.Buttons().ToHashSet(), new[] { "Create", "YourCollection", "Shop", "PottryPage", "News", "PremiumContent", "GameCenter", "GameCenter_Achievements" }.ToHashSet());

		// The prefs and Inventory are changed under the running game, and the menu must react
		// within half a second. At that point none of these five buttons is listed.
		PlayerPrefs.SetInt("Kapucha", 0);
		PlayerPrefs.SetString("DzbanyIDs", "");
		PlayerPrefs.SetInt("MaxMail", 3);
		foreach (Materialy m in Inventory.instance.Przedmioty) m.Kupiony = true;
		p.Do("wait 0.5");
		Assert.Empty(p.Buttons().Intersect(new[] { "YourCollection", "Shop", "PottryPage", "News", "PremiumContent" }));
	}
}
