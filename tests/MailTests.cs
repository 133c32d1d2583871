/*
 * Covers mail orders: reading mails, making and selling an ordered pot, scoring a pot against the
 * order's shape and ornament, dragging and pinching the order frame, and what unlocks mail four
 * with its page and review prompt. OrderWithPot seeds pot 0 as the ordered pot with its Skale
 * shifted by one offset, so the score follows that offset alone.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class MailTests
{
	static DzbanekSave Ordered()
	{
		// Reads mail 1's pot from the English resources as a DzbanekSave, so the tests measure
		// against the order itself.
		string xml = File.ReadAllText(Path.Combine(new Settings().Resources, "_emails", "English", "Mail1", "dzbanek.txt"));
		return (DzbanekSave)new System.Xml.Serialization.XmlSerializer(typeof(DzbanekSave)).Deserialize(new StringReader(xml));
	}

	/// <summary>Mail 1's order read, and in the collection a pot whose shape is off the order by d (and with an ornament).</summary>
	static Play OrderWithPot(float d, int ornament = -1)
	{
		DzbanekSave pot = Ordered();
		// Each Skale entry gets d added to x and z, and y is set to 1; with d 0 the order's x and
		// z are kept, and a larger d moves further from them.
		pot.Skale = pot.Skale.Select(s => new Vector3(s.x + d, 1, s.z + d)).ToArray();
		pot.ornament_id = ornament;
		// Pot 0 is the one last edited, so it is selected when the collection opens; pot 1 is a
		// blank save.
		Play p = new Play(("MaxMail", 1), ("ReadedMail", 1), ("FirstEmail", 1), ("DzbanyIDs", "0,1"), ("LastEditedSaveID", 0),
			("Dzban0", Play.Xml(pot)), ("Dzban1", Play.Xml(new DzbanekSave())), ("ItemKupiony1001", 1));
		p.Do("press YourCollection; wait 1.5");
		return p;
	}

	[Fact]
	public void AnOrderedPotIsMadeSentAndPaidAndTheNextMailArrives()
	{
		using Play p = new Play();
		p.Do("press EmailBox; wait 1");
		Assert.StartsWith("texts \"Grandma Clay\" \"Welcome to the studio!\" \"\\nDear potter,\\n   the wheel is yours now.", p.Line("texts"));
		p.Do("press MainMenu; wait 1; press EmailBox; wait 1; press MainMenu; wait 1; press Create; wait 1.5");
		Assert.Equal(1, SaveGame.MaxMail);
		Material frame = OrderPreview.instance.Photo.GetComponent<Renderer>().material;
		Assert.Equal(new[] { "order1", "order1_a" }, new[] { frame.GetTexture("_MainTex")?.name, frame.GetTexture("_AlphaTex")?.name });
		string stars = p.Line("order");
		// A drag on screen reshapes the pot, so the order line's stars must differ from before.
		p.Do("drag 601 251 650 260 1");
		Assert.NotEqual(stars, p.Line("order"));

		p.Do("press Burn; wait 3; press BurnDone; wait 2; press TakePhoto; wait 3");
		Assert.Contains("SellOrdered", p.Buttons());
		p.Do("press SellOrdered; wait 2.5");
		Assert.Equal("MainMenu", p.Menu());
		Assert.Equal(0, SaveGame.instance.getSavedDzbaneksNo());
		Assert.Equal(150, SaveGame.getKapucha());
		Assert.Equal(2, SaveGame.MaxMail);
		p.Do("press EmailBox; wait 1");
		Assert.Contains("\"Time to sell\"", p.Line("texts"));
		p.Do("press PrevMail; wait 0.2");
		Assert.EndsWith("\"Thank you, it is perfect! Here are your 150 coins.\"", p.Line("texts"));
	}

	[Fact]
	public void TheOrderFrameFollowsADragAndGrowsWithAPinch()
	{
		using Play p = new Play(("MaxMail", 1), ("ReadedMail", 1), ("FirstEmail", 1));
		p.Do("press Create; wait 1.5");
		Transform frame = OrderPreview.instance.PhotoFrame.transform;
		Vector3 at = Commons.instance.GUICamera.WorldToScreenPoint(OrderPreview.instance.Slider.transform.position);
		float x = frame.localPosition.x;
		p.Runner.Drag(at, at + new Vector3(200, 0, 0), 0.5f);
		// Dragging 200 pixels right over 0.5 seconds moves the frame right by 2.4 to 2.7 units.
		Assert.InRange(frame.localPosition.x - x, 2.4f, 2.7f);

		at += new Vector3(200, 0, 0);
		for (int i = 0; i != 10; i++)
		{
			Input.SetPointer(at, i == 0, true, false);
			// The two touches start 80 pixels apart and widen by 20 each frame, reaching 260 at
			// the tenth frame: a spreading pinch.
			Input.SetTouches(new Touch { position = at - new Vector3(40 + 10 * i, 0, 0) }, new Touch { position = at + new Vector3(40 + 10 * i, 0, 0) });
			p.Runner.Frame();
		}
		p.Do("wait 1");
		Assert.True(frame.localScale.x > 1.3f);
	}

	[Fact]
	public void AGoodOrderScoresOverOneHundredFortyAndAPoorOneOrAnotherOrnamentDoesNot()
	{
		using (Play good = OrderWithPot(0.25f))
		{
			good.Do("press SellOrdered; wait 2.5");
			// An offset of 0.25 lights three of the five shape stars and every GwiazdkiZnaczkow
			// star, and pays 150 coins with a reply.
			Assert.Equal(new[] { true, true, true, false, false }, OrderPreview.instance.GwiazdkiKsztaltu.Select(s => s.active));
			Assert.All(OrderPreview.instance.GwiazdkiZnaczkow, s => Assert.True(s.active));
			Assert.Equal(150, SaveGame.getKapucha());
			Assert.Equal(1, SaveGame.isMailReplied);
			Assert.Equal(1, SaveGame.SentDzbaneksNo);
			// The sent pot leaves the collection, so only pot 1 remains.
			Assert.Equal("1", PlayerPrefs.GetString("DzbanyIDs"));
		}
		using (Play poor = OrderWithPot(0.65f))
		{
			poor.Do("press SellOrdered; wait 2.5");
			// At 0.65 no shape star lights and nothing is paid; isMailReplied is -1, the same
			// value the refused ornament case gives.
			Assert.All(OrderPreview.instance.GwiazdkiKsztaltu, s => Assert.False(s.active));
			Assert.Equal(0, SaveGame.getKapucha());
			Assert.Equal(-1, SaveGame.isMailReplied);
			poor.Do("press MainMenu; wait 1.5; press EmailBox; wait 1");
			// A refused order keeps MaxMail at 1, the mail answers with a refusal, and the pot can
			// be sent again.
			Assert.Equal(1, SaveGame.MaxMail);
			Assert.Contains("\"Sorry, this is not what I asked for. Please try again.\"", poor.Line("texts"));
			poor.Do("press MainMenu; wait 1; press YourCollection; wait 1.5");
			Assert.Contains("SellOrdered", poor.Buttons());
		}
		using (Play ornament = OrderWithPot(0, 1001))
		{
			ornament.Do("press SellOrdered; wait 2.5");
			// Even with the shape exact, ornament 1001 gets the order refused.
			Assert.Equal(-1, SaveGame.isMailReplied);
		}
		using (Play perfect = OrderWithPot(0))
		{
			perfect.Do("press SellOrdered; wait 2.5");
			// An exact shape with no ornament earns LCP_H01.
			Assert.Contains("LCP_H01", GameCenterObject.achievements);
		}
	}

	[Fact]
	public void TheNextMailNeedsTheMailsTermsAndMailFourBringsThePageAndTheReviewPrompt()
	{
		using Play p = new Play(("MaxMail", 3), ("ReadedMail", 3), ("FirstEmail", 1), ("SentDzbaneksNo", 0), ("isMailReplied", -1));
		p.Do("press EmailBox; wait 1; press MainMenu; wait 1");
		Assert.Equal(3, SaveGame.MaxMail);
		// With no pot sent, MaxMail stayed at 3; one sent pot lets mail 4 arrive on the next
		// visit.
		PlayerPrefs.SetInt("SentDzbaneksNo", 1);
		// allowAskForReview is switched on so that the review prompt can show up in the log.
		MainmenuPage.allowAskForReview = true;
		p.Do("press EmailBox; wait 1; press MainMenu; wait 1");
		Assert.Equal(4, SaveGame.MaxMail);
		Assert.Subset(p.Buttons().ToHashSet(), new[] { "PottryPage", "News" }.ToHashSet());
		Assert.Contains("askForReview: Do you like this game?", p.Log.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockQuests"));

		p.Do("press EmailBox; wait 1; press NextMail; wait 0.2");
		Assert.Contains("\"Daily quests\"", p.Line("texts"));
		// Five PrevMail presses from the Daily quests mail lead back to Welcome, the first mail.
		p.Do("press PrevMail; press PrevMail; press PrevMail; press PrevMail; press PrevMail; wait 0.2");
		Assert.Contains("\"Welcome to the studio!\"", p.Line("texts"));
	}
}
