/*
 * Runs community sharing from the collection: signing in with FacebookLorlaRix, sending a pot
 * picture to the pottery portal route of Runner.Server, and signing out. It also covers a refused
 * sign-in, the offline alert, and the user-info callback clearing the stored identity on error.
 */
using System.IO;
using System.Linq;
using Example;
using Prime31;
using UnityEngine;
using Xunit;

public class CommunityTests
{
	static Play InTheCollection(params string[] options)
	{
		Play p = new Play(("DzbanyIDs", "0"), ("LastEditedSaveID", 0), ("Dzban0", Play.Xml(new DzbanekSave())));
		// Extra options go to Restart before the thumbnail is written and the page opened, so both
		// happen under them.
		if (options.Length > 0) p.Restart(options);
		// A 4x4 picture for pot 0 in the data folder is where the miniature's width of 4 later
		// comes from.
		File.WriteAllBytes(Path.Combine(p.Data, "Dzban0.png"), new Texture2D(4, 4).EncodeToPNG());
		p.Do("press YourCollection; wait 1.5");
		return p;
	}

	[Fact]
	public void APlayerSignsInSendsAPotToThePortalAndSignsOut()
	{
		using Play p = InTheCollection();
		p.Do("press Comunity; wait 1");
		Assert.Equal("ShareWelcome", p.Menu());
		p.Do("press Facebook; wait 1.5");
		Assert.Equal("PotteryPageSend", p.Menu());
		Assert.Equal("Pat Potter", PlayerPrefs.GetString("FBNAME"));
		Assert.Equal("100200300", PlayerPrefs.GetString("FBUID"));
		Assert.Equal(4, ((Texture)GameMenu.instance.community_page.Miniatura.material.GetTexture("_MainTex")).width);
		Assert.Equal(1, SaveGame.PublishedDzbaneksNo);
		Assert.Equal(1, GameCenterObject.highscores["id.lcp.SharedTotal"]);
		Assert.Contains("LCP_S03", GameCenterObject.achievements);

		p.Do("press Yes; wait 1.5");
		Assert.Equal("PotteryPageSendSuccess", p.Menu());
		// The portal route records FBUID and FBNAME joined by a space, so this shows the upload
		// carried the stored identity.
		Assert.Equal("100200300 Pat Potter", Runner.Server.communityUploads.Last());
		p.Do("press PotteryPageHotPot; wait 1.5");
		Assert.StartsWith("http://www.pottery-portal.example/gallery/filter/by/date-desc", Application.OpenedURLs.Single());
		Assert.Equal("Collection", p.Menu());

		p.Do("press Comunity; wait 1.5");
		Assert.Equal("PotteryPageSend", p.Menu());
		p.Do("press Logout; wait 1.5");
		Assert.Equal("Collection", p.Menu());
		Assert.False(FacebookLorlaRix.isSessionValid());
	}

	[Fact]
	public void ARefusedSignInStaysOnTheWelcomePageAndOfflineTheCommunityAlerts()
	{
		using Play p = InTheCollection("--signin-fails");
		p.Do("press Comunity; wait 1; press Facebook; wait 1.5");
		Assert.Equal("ShareWelcome", p.Menu());
		Assert.Contains("OnFBloginFailedEvent = sign-in refused", p.Log.ToString());
		p.Do("press MainMenu; wait 1.5; offline on; press Comunity; wait 1");
		Assert.Equal("Collection", p.Menu());
		Assert.Contains("alert: No internet", p.Log.ToString());
	}

	[Fact]
	public void TheUserInfoStoresNameAndIdAndAnErrorClearsBothAndSignsOut()
	{
		using Play p = InTheCollection();
		int done = 0;
		// Counts callback runs; both getUserInfo calls, the success and the error alike, should
		// raise it.
		FacebookLorlaRix.onFacebookUserInfoDone += () => done++;
		FacebookLorlaRix.Login();
		p.Do("frames 2");
		FacebookLorlaRix.getUserInfo();
		p.Do("frames 2");
		Assert.Equal("Pat Potter", PlayerPrefs.GetString("FBNAME"));
		FacebookLorlaRix.Logout();
		// After Logout, asking for user info fails with no open session, and that failure clears
		// FBNAME and FBUID.
		FacebookLorlaRix.getUserInfo();
		p.Do("frames 2");
		Assert.False(PlayerPrefs.HasKey("FBNAME"));
		Assert.False(PlayerPrefs.HasKey("FBUID"));
		Assert.False(FacebookLorlaRix.isSessionValid());
		Assert.True(done >= 2);
		// Unhooking the static event stops this counter from running in later tests.
		FacebookLorlaRix.onFacebookUserInfoDone = null;
		Assert.Equal("error = no open session", Engine.Errors.Single());
		// The logged error is expected here, and clearing it leaves Engine.Errors empty again.
		Engine.Errors.Clear();
	}
}
