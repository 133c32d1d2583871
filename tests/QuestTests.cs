/*
 * Checks the daily quest: accepting it, building and selling a pot, the reward and reply, a change
 * of day, and the success percentage. The counters are kept on Runner.Server. Key builds a counter
 * name from the current quest day, and Text reads a TextMesh under QuestsPage.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class QuestTests
{
	static readonly (string, object)[] LastMailRead = { ("FirstEmail", 1), ("ReadedMail", 4), ("MaxMail", 4) };
	/// <summary>
	/// For example, on quest day 5 the "accepted" counter is named "quest:5:accepted_counter".
	/// </summary>
	static string Key(string counter) { return "quest:" + QuestsClient.singleton.getQuestDay() + ":" + counter + "_counter"; }
	static string Text(string path) { return Runner.Find("QuestsPage/" + path).GetComponent<TextMesh>().text; }

	[Fact]
	public void TheDaysQuestIsAcceptedBuiltSentAndRewarded()
	{
		using Play p = new Play(LastMailRead);
		Assert.Equal(1, SaveGame.QuestNewLoaded);
		p.Do("press EmailBox; wait 1.5");
		Assert.Equal("Quests", p.Menu());
		Assert.Equal("300", Text("RewardRoot/RewardValue"));
		// Characters 15 to 22 of the timer are parsed as a time and must lie within 5 seconds of
		// the time left until midnight.
		TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
		Assert.InRange((TimeSpan.Parse(Text("Timer").Substring(15, 8)) - left).TotalSeconds, -5, 5);
		Assert.Equal(1f, Runner.Find("QuestsPage/QuestPicture").GetComponent<Renderer>().material.color.a, 2);
		Assert.Contains("AcceptQuest", p.Buttons());

		p.Do("press AcceptQuest; wait 1.5");
		Assert.Equal("MainMenu", p.Menu());
		// Accepting the quest adds one to the server's accepted counter.
		Assert.Equal(1, Runner.Server.Counter(Key("accepted")));
		p.Do("press Create; wait 1.5; press Burn; wait 3; press BurnDone; wait 2; press TakePhoto; wait 3");
		int sends = 0;
		// The handler is added after TakePhoto, so only sends from SellOrdered are counted.
		OrderPreview.instance.onSendOrder += () => sends++;
		p.Do("press SellOrdered; wait 2.5");
		Assert.Equal(1, sends);
		// The sale adds the 300 reward and sets QuestActiveCompleted to 2. The server counts one
		// success.
		Assert.Equal(300, SaveGame.getKapucha());
		Assert.Equal(2, SaveGame.QuestActiveCompleted);
		Assert.Equal(1, Runner.Server.Counter(Key("successful")));

		p.Do("press EmailBox; wait 1.5");
		Assert.Contains(Text("ReplyRamka/Reply"), new[] { "Great work! You earned 300 coins.", "The customer loves it: 300 coins.", "A perfect pot! 300 coins for you." });
		Assert.DoesNotContain("AcceptQuest", p.Buttons());
	}

	[Fact]
	public void ANewDayBringsANewQuestAndAPoorPotAFailedOne()
	{
		// The pot has eight scales, each at 2.3 in x and z.
		DzbanekSave wide = new DzbanekSave { Skale = Enumerable.Repeat(new Vector3(2.3f, 1, 2.3f), 8).ToArray() };
		using Play p = new Play(LastMailRead.Concat(new (string, object)[] { ("QuestCachedDay", 10), ("QuestAccepted", 1), ("QuestActiveCompleted", 2),
			("DzbanyIDs", "0"), ("LastEditedSaveID", 0), ("Dzban0", Play.Xml(wide)) }).ToArray());
		// A stored QuestCachedDay of 10 with the quest accepted still gives a cached quest, but
		// one that is not accepted, and the completed state is reset to 0.
		Assert.True(QuestsClient.singleton.isQuestCached());
		Assert.False(QuestsClient.singleton.isQuestAccepted());
		Assert.Equal(0, SaveGame.QuestActiveCompleted);

		p.Do("offline on; press EmailBox; wait 1.5");
		Assert.Equal("Quests", p.Menu());
		// Offline, the accepted figure shows --- instead of a number.
		Assert.Equal("<color=#191919>---</color>", Text("Accepted"));
		p.Do("offline off; press AcceptQuest; wait 1.5; press YourCollection; wait 1.5; press SellOrdered; wait 2.5");
		// Selling the wide pot sets QuestActiveCompleted to 1 and pays nothing. The reply still
		// mentions 300.
		Assert.Equal(1, SaveGame.QuestActiveCompleted);
		Assert.Equal(0, SaveGame.getKapucha());
		p.Do("press EmailBox; wait 1.5");
		Assert.Contains("300", Text("ReplyRamka/Reply"));
		Assert.DoesNotContain("AcceptQuest", p.Buttons());
	}

	[Fact]
	public void TheSuccessFigureIsAPercentOfTheAcceptedClampedFromOneToAHundred()
	{
		using Play p = new Play(LastMailRead);
		// Worked cases: 37 of 50 shows 74, 30 of 10 is clamped to 100, and 0 of 0 shows 1.
		foreach ((int accepted, int successful, string shown) in new[] { (50, 37, "74"), (10, 30, "100"), (0, 0, "1") })
		{
			Runner.Server.SetCounter(Key("accepted"), accepted);
			Runner.Server.SetCounter(Key("successful"), successful);
			p.Do("press EmailBox; wait 1.5");
			Assert.Equal("<color=#191919>" + shown + "</color>", Text("Successful"));
			// Going back to MainMenu makes the next press show the page again with the new
			// counters.
			p.Do("press MainMenu; wait 1.5");
		}
	}
}
