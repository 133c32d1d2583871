/*
 * Follows a pot through firing, painting, patterning and ornamenting, and reads the paint texture
 * TeksturaKolorow directly. Rows flattens its pixels, and ChangedRows maps each changed pixel to a
 * row by dividing its index by 8. Owned marks as bought the items the selectors need. Painting
 * starts a run, fires the pot and opens the named tool, so a test begins on that selector.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class PaintingTests
{
	/// <summary>
	/// The ids 10 and 1001 marked here are the pattern material_id and ornament_id asserted later.
	/// </summary>
	static readonly (string, object)[] Owned = { ("FirstEmail", 1), ("ReadedMail", 0), ("ItemKupiony1", 1), ("ItemKupiony2", 1), ("ItemKupiony3", 1), ("ItemKupiony10", 1), ("ItemKupiony1001", 1) };

	static Color[] Rows() { return Picker.instance.TeksturaKolorow.GetPixels(); }

	static HashSet<int> ChangedRows(Color[] before)
	{
		Color[] now = Rows();
		// For example, a change at pixel 17 falls in row 2 (17 / 8). Pixels 16 to 23 all count as
		// row 2, and the set keeps that row only once. The before array must have the same length
		// as the current one.
		return new HashSet<int>(Enumerable.Range(0, now.Length).Where(i => now[i] != before[i]).Select(i => i / 8));
	}

	static Play Painting((string, object)[] prefs, string tool)
	{
		Play p = new Play(prefs);
		p.Do("press Create; wait 1.5; press Burn; wait 3; press BurnDone; wait 1.5; press " + tool + "; wait 1.5");
		return p;
	}

	[Fact]
	public void APotIsFiredPaintedPatternedGivenAnOrnamentAndKeptPainted()
	{
		using Play p = new Play(Owned);
		p.Do("press Create; wait 1.5; press Burn; wait 3");
		Assert.Equal("Burn", p.Menu());
		// The fired pot shows the very texture object that BakeCamera baked.
		Assert.Same(BakeCamera.instance.getBakedTexture(), Picker.instance.MeshZFreezowany.material.GetTexture("_MainTex"));
		p.Do("press BurnDone; wait 1.5");
		Assert.Equal("Painting", p.Menu());

		Color[] white = Rows();
		p.Do("press ColorsSelector; wait 1.5; tapobject ItemsSelector/BrushSelector/Items/Item(Clone)[0]; drag 540 240 540 300 1");
		Assert.NotEmpty(ChangedRows(white));
		// Undo puts every pixel back to its value from before the stroke.
		p.Do("press Undo");
		Assert.Empty(ChangedRows(white));

		p.Do("press Create; wait 1.5; press BrushesSelector; wait 1.5; tapobject ItemsSelector/BrushSelector/Items/Item(Clone)[0]; drag 530 260 540 250 0.5");
		// The pattern stroke stores material_id 10 in some stripe, and Undo sets every stripe back
		// to -1.
		Assert.Contains(Picker.instance.getSave().save_wzorkow, w => w.material_id == 10);
		p.Do("press Undo");
		Assert.All(Picker.instance.getSave().save_wzorkow, w => Assert.Equal(-1, w.material_id));

		p.Do("press Create; wait 1.5; press OrnametSelector; wait 1.5; tapobject ItemsSelector/BrushSelector/Items/Item(Clone)[0]; wait 0.5");
		Assert.Equal(1001, Picker.instance.getSave().ornament_id);
		// After picking ornament 1001, the pot's mesh filter holds that ornament's Mesh instance.
		Assert.Same(Inventory.instance.getInventoryItemByID(1001).GetComponent<Materialy_Ornament>().Mesh, Picker.instance.MeshFilterDzbanka.sharedMesh);

		p.Do("press Create; wait 1.5; press ColorsSelector; wait 1.5; tapobject ItemsSelector/BrushSelector/Items/Item(Clone)[0]; drag 540 240 540 300 1; press Create; wait 1.5");
		Color[] painted = Rows();
		p.Do("press MainMenu; wait 1; press Create; wait 1.5");
		Assert.Equal("Painting", p.Menu());
		Assert.Equal(2, SaveGame.getCreateState());
		// Only the first pixel of each eight-pixel row is compared, so the row colours must
		// survive leaving and reentering. The other pixels are not checked.
		Assert.Equal(painted.Where((c, i) => i % 8 == 0), Rows().Where((c, i) => i % 8 == 0));
		Assert.Equal(1001, Picker.instance.getSave().ornament_id);
	}

	[Fact]
	public void PaintBlendsThreePercentIntoTheTwoRowsUnderTheFingerAndKeepsTenStrokesOfHistory()
	{
		using Play p = Painting(Owned, "ColorsSelector");
		p.Do("tapobject ItemsSelector/BrushSelector/Items/Item(Clone)[0]");
		Color[] white = Rows();
		// Drags below the pot and off to its side change no pixel.
		p.Do("drag 600 700 700 700 0.5; drag 650 240 700 240 0.5");
		Assert.Empty(ChangedRows(white));

		p.Do("tap 540 300");
		int[] high = ChangedRows(white).OrderBy(r => r).ToArray();
		Color red = ((Texture2D)Resources.Load("_brushes/farba_czerwona")).GetPixel(0, 0);
		// One tap blends twice: white goes to red at 3%, and that result goes to red at 3% again.
		// The first pixel of the first changed row therefore ends about 5.9% red (1 - 0.97
		// squared).
		Assert.Equal(Color.Lerp(Color.Lerp(Color.white, red, 0.03f), red, 0.03f), Rows()[high[0] * 8]);
		Color[] once = Rows();
		p.Do("tap 540 200");
		int[] low = ChangedRows(once).OrderBy(r => r).ToArray();
		// A tap changes exactly two neighbouring rows. Tapping at y 200 instead of y 300 changes
		// rows with a lower index.
		Assert.Equal(2, high.Length);
		Assert.Equal(high[0] + 1, high[1]);
		Assert.True(low[0] < high[0]);

		for (int i = 0; i != 12; i++) p.Do("tap 540 250");
		// Fourteen taps have been made so far, yet the history holds 11 entries, so it does not
		// grow with every stroke.
		Assert.Equal(11, Picker.instance.getSave().historia_farby.Count);

		// The flag becomes true only once a third distinct paint item has been used.
		Assert.False(Picker.instance.used3DifferentColors);
		p.Do("tapobject ItemsSelector/BrushSelector/Items/Item(Clone)[1]; tap 540 250");
		Assert.False(Picker.instance.used3DifferentColors);
		p.Do("tapobject ItemsSelector/BrushSelector/Items/Item(Clone)[2]; tap 540 250");
		Assert.True(Picker.instance.used3DifferentColors);
	}

	[Fact]
	public void APatternNearTheBottomOfATallPotIsClampedToTheLastStripeRow()
	{
		using Play p = Painting(Owned.Concat(new (string, object)[] { ("GameVersion", 1), ("QuitWasOK", 1), ("TempDzban", Play.Xml(new DzbanekSave { height = 1.0f })) }).ToArray(), "BrushesSelector");
		// The saved TempDzban has height 1.0, and QuitWasOK 1 keeps it for this run. A stroke low
		// on the pot gives rows[31] material 10 with pasek_y 1 and leaves rows[30] empty.
		p.Do("tapobject ItemsSelector/BrushSelector/Items/Item(Clone)[0]; drag 530 135 540 125 0.5");
		PasekWzorkow[] rows = Picker.instance.getSave().save_wzorkow;
		Assert.Equal(10, rows[31].material_id);
		Assert.Equal(1, rows[31].pasek_y);
		Assert.Equal(-1, rows[30].material_id);
	}

	[Fact]
	public void APotIsWholeBlackOnlyWhenEveryPaintedRowIsDarkGrey()
	{
		using Play p = Painting(Owned, "ColorsSelector");
		Texture2D t = Picker.instance.TeksturaKolorow;
		// Every pixel at grey 0.05 counts as whole black. Changing one pixel on the last row, by
		// green 0.04 or by a lighter grey 0.06, makes it false.
		t.SetPixels(Enumerable.Repeat(new Color(0.05f, 0.05f, 0.05f, 1), t.width * t.height).ToArray());
		Assert.True(Picker.instance.isWholeBlack());
		t.SetPixel(3, t.height - 1, new Color(0.05f, 0.04f, 0.05f, 1));
		Assert.False(Picker.instance.isWholeBlack());
		t.SetPixel(3, t.height - 1, new Color(0.06f, 0.06f, 0.06f, 1));
		Assert.False(Picker.instance.isWholeBlack());
	}
}
