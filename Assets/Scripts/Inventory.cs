/*
 * Gathers every Materialy under this object once in Awake. It fills two shared selectors from
 * them: owned items of a category for painting, unowned items for the shop. SetSelectors must be
 * called before any fill or shop method, because each of those clears and writes to the selectors.
 * It also keeps the item picked for purchase and the chosen collection item.
 */
using UnityEngine;

/// <summary>
/// Przedmioty gry (Materialy na obiektach potomnych), skrzynka pocztowa i wypełnianie selektorów:
/// posiadane gliny, farby, wzorki i ornamenty do malowania, nieposiadane do sklepu.
/// </summary>
public class Inventory : MonoBehaviour
{
	public static Inventory instance;

	public Materialy DefaultGlina;
	public Mailbox mailbox;
	public Texture2D[] IkonyKategorii;

	[HideInInspector]
	public Email current_mail;
	[HideInInspector]
	public Materialy[] Przedmioty;

	private MenuSelector selektor_kategorii;
	private MenuSelector selektor_przedmiotow;
	private MenuSelectorItem item_to_buy;
	private MenuSelectorItem collection_item;

	private static readonly ShopCategory[] Kategorie = { ShopCategory.Glina, ShopCategory.Farby, ShopCategory.Wzorki, ShopCategory.Ornaments };
	private static readonly string[] NazwyKategorii = { "CAT_GLINA", "CAT_FARBY", "CAT_WZORKI", "CAT_ORNAMENTY" };

	void Awake()
	{
		instance = this;
		// The true argument includes inactive children, so hidden items still count.
		Przedmioty = GetComponentsInChildren<Materialy>(true);
		UpdateCurrentMail();
	}

	public void UpdateCurrentMail()
	{
		// The mailbox is indexed by MaxMail. Once a mail unlocks quests, this sets the flag and
		// nothing here clears it.
		current_mail = mailbox.getCurrentMail();
		if (current_mail.UnlockQuests)
			PlayerPrefs.SetInt("UnlockQuests", 1);
	}

	public void SetSelectors(MenuSelector categorySelector, MenuSelector itemSelector)
	{
		selektor_kategorii = categorySelector;
		selektor_przedmiotow = itemSelector;
	}

	// posiadane przedmioty jednego rodzaju, bez kategorii
	void WypelnijPosiadane(ShopCategory kategoria)
	{
		selektor_kategorii.ClearSelector();
		selektor_przedmiotow.ClearSelector();
		foreach (Materialy m in Przedmioty)
			if (m.Kategoria == kategoria && m.Kupiony)
				selektor_przedmiotow.AddSelectorItem(m);
	}

	public void FillGlinkiSelector() { WypelnijPosiadane(ShopCategory.Glina); }
	public void FillColorsSelector() { WypelnijPosiadane(ShopCategory.Farby); }
	public void FillOrnamentsSelector() { WypelnijPosiadane(ShopCategory.Ornaments); }

	public void PaintingFillCategorySelector()
	{
		selektor_kategorii.ClearSelector();
		selektor_kategorii.AddSelectorCategory(ShopCategory.Wzorki, "CAT_WZORKI");
	}

	public void FillWzorkiSelector()
	{
		selektor_przedmiotow.ClearSelector();
		// Compares each item's category number with the stored SelectedBrushCategory, which
		// defaults to Wzorki. The category selector is left untouched.
		foreach (Materialy m in Przedmioty)
			if ((int)m.Kategoria == SaveGame.SelectedBrushCategory && m.Kupiony)
				selektor_przedmiotow.AddSelectorItem(m);
	}

	#region Sklep
	public void ShopFillCategorySelector()
	{
		selektor_kategorii.ClearSelector();
		selektor_przedmiotow.ClearSelector();
		item_to_buy = null;
		// Icons match Kategorie by index. A shorter IkonyKategorii array gives null icons for the
		// rest; with three icons, Ornaments gets none.
		for (int i = 0; i != Kategorie.Length; i++)
			selektor_kategorii.AddShopSelectorCategory(i < IkonyKategorii.Length ? IkonyKategorii[i] : null, Kategorie[i], NazwyKategorii[i]);
	}

	public void SelectCategory(MenuSelectorItem item)
	{
		selektor_przedmiotow.ClearSelector();
		item_to_buy = null;
		foreach (Materialy m in Przedmioty)
			if (m.Kategoria == item.Category && !m.Kupiony)
				selektor_przedmiotow.AddShopSelectorItem(m);
	}

	public void SetItemToBuy(MenuSelectorItem item)
	{
		item_to_buy = item;
	}

	public MenuSelectorItem getItemToBuy()
	{
		return item_to_buy;
	}

	public void BuySelectedItem()
	{
		// Does nothing when no item is picked or when its Cena is above the current Kapucha. A
		// price equal to Kapucha is enough.
		if (item_to_buy == null || item_to_buy.getZnaczek().Cena > SaveGame.getKapucha())
			return;
		item_to_buy.getZnaczek().Kupiony = true;
		item_to_buy.Sold();
		// Clearing the pick means a second press does nothing until another item is picked.
		item_to_buy = null;
	}
	#endregion

	public Materialy getInventoryItemByID(int id)
	{
		// Linear search: the first matching id wins, and an unknown id gives null.
		foreach (Materialy m in Przedmioty)
			if (m.id == id) return m;
		return null;
	}

	public void SetCollectionItem(MenuSelectorItem item)
	{
		collection_item = item;
	}

	public MenuSelectorItem getCollectionItem()
	{
		return collection_item;
	}
}
