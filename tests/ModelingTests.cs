/*
 * Checks the Modeling screen. Drags on the pot change its radii and height as Play reports them,
 * Reset brings back a near-unit profile, and the clay choice is kept. The pot survives or is lost
 * across restarts depending on how the last run ended. AfterFirstMail starts each run with the
 * first mail set and opens Create, and the drag points follow the screen coordinates given in the
 * class comment.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class ModelingTests
{
	// With the camera in (Wlot), the pot's front at world height 1 is at screen y 251; x 601 is
	// 1 unit from the axis, 512 the axis itself.
	static Play AfterFirstMail(params (string, object)[] more)
	{
		// The extra prefs are appended after the two defaults. Play's constructor puts them into a
		// dictionary, so repeating one of those keys makes it throw.
		Play p = new Play(new[] { ("FirstEmail", (object)1), ("ReadedMail", 0) }.Concat(more).ToArray());
		p.Do("press Create; wait 1.5");
		return p;
	}

	[Fact]
	public void APotIsShapedGivenAClayAndKeptAcrossARestart()
	{
		using Play p = AfterFirstMail();
		Assert.Equal("Modeling", p.Menu());
		float[] before = p.Radii();
		p.Do("drag 601 251 680 280 1");
		// Zip pairs each new radius with the old one, and at least one ring must have grown by
		// more than 0.3.
		Assert.True(p.Radii().Zip(before, (a, b) => a - b).Max() > 0.3f);

		float[] shaped = p.Radii();
		p.Do("press Reset; wait 1.6");
		Assert.NotEqual(shaped, p.Radii());
		// After Reset every radius lies between 0.89 and 1.11.
		Assert.All(p.Radii(), r => Assert.InRange(r, 0.89f, 1.11f));

		p.Do("press GlinkaSelector; wait 1.5");
		MenuSelector clays = Runner.Find("ItemsSelector/BrushSelector").GetComponent<MenuSelector>();
		// The clay selector lists ids 100 and 101 in that order. Tapping index 1 and then pressing
		// Undo leaves the menu on Modeling with glinka_id still 101.
		Assert.Equal(new[] { 100, 101 }, clays.itemsy_selectora.Select(i => i.GetComponent<MenuSelectorItem>().getZnaczek().id));
		p.Do("tapobject ItemsSelector/BrushSelector/Items/Item(Clone)[1]; wait 0.5; press Undo; wait 1");
		Assert.Equal("Modeling", p.Menu());
		Assert.Equal(101, Picker.instance.getSave().glinka_id);

		float[] kept = p.Radii();
		float height = p.Height();
		p.Do("press MainMenu; wait 1");
		// MainMenu was pressed before the restart, so the new run brings back the same radii,
		// height and clay.
		p.Restart();
		p.Do("press Create; wait 1.5");
		Assert.Equal(kept, p.Radii());
		Assert.Equal(height, p.Height());
		Assert.Equal(101, Picker.instance.getSave().glinka_id);
	}

	[Fact]
	public void ShapingWidensAndNarrowsWithinTheClampAndOnlyTheAxisChangesTheHeight()
	{
		using Play p = AfterFirstMail();
		float height = p.Height();
		// Drags at y 700 and y 80 miss the pot and leave the height as it was.
		p.Do("drag 600 700 700 700 1; drag 600 80 700 80 1");
		Assert.Equal(height, p.Height());

		// At 89 px per unit, x 716 is about 2.29 units from the axis, and this drag stops the
		// widest ring at exactly 2.3. Dragging back to the axis stops the narrowest ring at 0.2.
		p.Do("drag 601 251 716 251 2.5");
		Assert.Equal(2.3f, p.Radii().Max());
		Assert.Equal(height, p.Height());
		p.Do("drag 700 251 512 251 4");
		Assert.Equal(0.2f, p.Radii().Min());

		// A vertical drag along the axis is the only move here that raises the height, by 0.01 to
		// 0.3.
		p.Do("drag 512 200 512 330 1");
		Assert.InRange(p.Height() - height, 0.01f, 0.3f);
	}

	[Fact]
	public void TheWorkingPotIsLostWhenTheLastRunNeverSavedIt()
	{
		using Play p = AfterFirstMail();
		// Going to MainMenu and back stores the shaped pot. The restart that follows still shows
		// it, and QuitWasOK reads 0 in the new run.
		p.Do("drag 601 251 680 280 1; press MainMenu; wait 1; press Create; wait 1.5");
		float[] saved = p.Radii();
		p.Restart();
		p.Do("press Create; wait 1.5");
		Assert.Equal(saved, p.Radii());
		Assert.Equal(0, PlayerPrefs.GetInt("QuitWasOK"));

		// A second restart, with QuitWasOK still 0, leaves no TempDzban key, so Create starts from
		// a different pot.
		p.Restart();
		Assert.False(PlayerPrefs.HasKey("TempDzban"));
		p.Do("press Create; wait 1.5");
		Assert.NotEqual(saved, p.Radii());
	}

	[Fact]
	public void APotFromTheShapesPortalComesOntoTheWheel()
	{
		using Play p = AfterFirstMail();
		// With WebSave set, LoadWebDznan(0) puts that design on the wheel. Two seconds later its
		// first three radii and its height, to three places, must match.
		Picker.instance.WebSave = "picnic";
		Picker.instance.LoadWebDznan(0);
		p.Do("wait 2");
		Assert.Equal(new[] { 1.1f, 1.2f, 1.2f }, p.Radii().Take(3));
		Assert.Equal(0.45f, p.Height(), 3);
	}
}
