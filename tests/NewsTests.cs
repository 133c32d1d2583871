/*
 * Checks the news banner. Runner.Server supplies the link and can make the picture fail, and the
 * tests read the exclamation sign, the banner texture and the opened URLs. WithLink sets those
 * server fields before starting a run with every mail read. The fields are static, so they outlive
 * the run.
 */
using Example;
using UnityEngine;
using Xunit;

public class NewsTests
{
	static bool Sign() { return Runner.Find("MainMenuPage/PottryPage/News/ExclamationSign").GetComponent<Renderer>().enabled; }
	static Texture Banner() { return Runner.Find("NewsPage/Banner").GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex"); }

	static Play WithLink(string link, bool pictureFails = false)
	{
		Runner.Server.newsLink = link;
		Runner.Server.newsPictureFails = pictureFails;
		return new Play(("FirstEmail", 1), ("ReadedMail", 4), ("MaxMail", 4));
	}

	[Fact]
	public void TheNewsBannerIsDownloadedItsLinkOpensAndTheSignShowsUntilTheNewsIsSeen()
	{
		using Play p = WithLink("http://www.studio-site.example/news");
		// The sign shows until News is opened. After that the banner is 16 pixels wide, the sign
		// is off and NewsVersion is stored as 1.
		Assert.True(Sign());
		p.Do("press News; wait 1");
		Assert.Equal("News", p.Menu());
		Assert.Equal(16, Banner().width);
		Assert.False(Sign());
		Assert.Equal(1, PlayerPrefs.GetInt("NewsVersion"));
		p.Do("tapobject NewsPage/Banner; press MainMenu; wait 1");
		Assert.Equal("http://www.studio-site.example/news", Application.OpenedURLs[0]);

		// A plain restart keeps the sign off. Passing version 2 against the stored 1 brings the
		// sign back.
		p.Restart();
		Assert.False(Sign());
		p.Restart("--news-version", "2");
		Assert.True(Sign());
		// Offline, pressing News stays on MainMenu and logs an alert instead.
		p.Do("offline on; press News; wait 1");
		Assert.Equal("MainMenu", p.Menu());
		Assert.Contains("alert: No internet", p.Log.ToString());
	}

	[Fact]
	public void AStoreLinkOpensOnlyWithAnIdSegment()
	{
		// A link with an id segment opens on a tap, and one without the segment opens nothing.
		using (Play p = WithLink("https://itunes.apple.com/app/pottery/id123456?mt=8"))
		{
			p.Do("press News; wait 1; tapobject NewsPage/Banner");
			Assert.Equal("https://itunes.apple.com/app/pottery/id123456?mt=8", Application.OpenedURLs[0]);
		}
		using (Play p = WithLink("itms://itunes.apple.com/app/pottery"))
		{
			p.Do("press News; wait 1; tapobject NewsPage/Banner");
			Assert.Empty(Application.OpenedURLs);
		}
	}

	[Fact]
	public void TheBannerChangesOnlyWhenPictureVersionAndLinkAllArrive()
	{
		// When the picture fails, the default banner stays and tapping it opens nothing, even
		// though a link is set. A null link also keeps the sign off.
		using (Play p = WithLink("http://www.studio-site.example/news", true))
		{
			p.Do("press News; wait 1; tapobject NewsPage/Banner");
			Assert.Equal("news_default", Banner().name);
			Assert.Empty(Application.OpenedURLs);
		}
		using (Play p = WithLink(null))
		{
			Assert.False(Sign());
			p.Do("press News; wait 1; tapobject NewsPage/Banner");
			Assert.Equal("news_default", Banner().name);
			Assert.Empty(Application.OpenedURLs);
		}
		// Only newsLink is restored here, because the server field is shared with later tests.
		// newsPictureFails is set again by the next WithLink call.
		Runner.Server.newsLink = "http://www.studio-site.example/news";
	}
}
