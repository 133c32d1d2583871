/*
 * Drives the About page with scripted presses and waits, then checks the game's static state: the
 * opened links and an achievement, sound muting, restoring purchases, a refund paid by
 * Runner.Server, and the language menu.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class AboutTests
{
	[Fact]
	public void TheAboutPageOpensItsAddressesMutesRestoresAndChangesTheLanguage()
	{
		using Play p = new Play();
		p.Do("press About; wait 1; press OnlineHelp; press MoreGames; press AdresWWW; wait 1");
		Assert.Equal(new[] { "http://www.studio-site.example", "http://www.studio-site.example/Pottery/onlinehelp/", "market://search?q=pub:Example Studio" }, Application.OpenedURLs);
		Assert.Contains("LCP_S02", GameCenterObject.achievements);

		p.Do("press MuteSound; wait 0.2");
		Assert.Equal(0, SaveGame.SoundONOFF);
		Assert.True(Sounds.instance.Sell.mute);
		p.Do("press MuteSound; wait 0.2");
		Assert.False(Sounds.instance.Sell.mute);

		p.Do("press RestoreTransactions; wait 0.5");
		Assert.Contains("[Billing] restore: nothing restored", p.Log.ToString());
		Assert.Equal(0, SaveGame.getKapucha());

		p.Do("press LanguageMenuButton; wait 1");
		Assert.Equal("SelectLanguage", p.Menu());
		Assert.DoesNotContain("LanguageButtonKR", p.Buttons());
		p.Do("press LanguageButtonPL");
		// Right after the press the indicator is squashed to almost zero height; after the wait it
		// is back at full height with the new flag.
		Assert.Equal(0.001f, GameMenu.instance.SelectedLanguageIndicator.transform.localScale.y, 5);
		p.Do("wait 1");
		Assert.Equal("About", p.Menu());
		Assert.Equal(3, PlayerPrefs.GetInt("Language"));
		Assert.Equal("flag_PL", GameMenu.instance.SelectedLanguageIndicator.GetComponent<FastGUITextureC>().texture.name);
		Assert.Equal(1f, GameMenu.instance.SelectedLanguageIndicator.transform.localScale.y);
		Assert.Equal("Patterns", TextManager.GetStringByID("CAT_WZORKI"));

		// Offline, OnlineHelp opens nothing: the count stays at the three links opened earlier,
		// and an alert is logged instead.
		p.Do("offline on; press OnlineHelp; wait 1");
		Assert.Equal(3, Application.OpenedURLs.Count);
		Assert.Contains("alert: No internet", p.Log.ToString());
	}

	[Fact]
	public void ARefundSetForThisDeviceIsPaidOnce()
	{
		using Play p = new Play();
		p.Do("press About; wait 1");
		// The uid is the first quoted string of the texts line with its first four characters
		// dropped.
		string uid = p.Line("texts").Split('"')[1].Substring(4);
		Runner.Server.SetRefund(uid, 250);
		// Restoring twice checks that the refund is paid once, because the server removes it on
		// the first request, so the balance stays at 250.
		p.Do("press RestoreTransactions; wait 0.5; press RestoreTransactions; wait 0.5");
		Assert.Equal(250, SaveGame.getKapucha());
	}

	[Fact]
	public void EachLanguageButtonSelectsItsLanguageIndex()
	{
		using Play p = new Play(("Korean Available", 1));
		// The index each button must store is its position in this list, so PL gives 3, as the
		// first test also expects.
		string[] order = { "EN", "FR", "IT", "PL", "DE", "CN", "JP", "ES", "RU", "KR", "PT", "AR" };
		p.Do("press About; wait 1");
		foreach (string code in order.Reverse())
		{
			p.Do("press LanguageMenuButton; wait 1; press LanguageButton" + code + "; wait 1");
			Assert.Equal(System.Array.IndexOf(order, code), PlayerPrefs.GetInt("Language"));
		}
	}
}
