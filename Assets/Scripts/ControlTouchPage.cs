/*
 * Drives the shop screen's buy button and money counter. Every couple of frames it asks the
 * Inventory singleton for the item to buy and enables the button only when that item's price fits
 * the saved balance. It also eases the shown amount toward the balance. OpenShop hands this page's
 * two selectors to the Inventory before asking it to fill the categories.
 */
using UnityEngine;

public class ControlTouchPage : MonoBehaviour 
{
	public MenuSelector SelektorKategori;
	public MenuSelector SelektorItemsow;
	
	public GameObject BuyButton;
    public TextMesh Money;
    private string orginal_money_text;

    private int updater;

    // Use this for initialization
    void Awake()
    {
        // The label's starting text is kept as a format template, and its {0} later receives the
        // whole amount.
        orginal_money_text = Money.text;
        updater = 5;
    }

    private float kapucha;
    void Start()
    {
        kapucha = SaveGame.getKapucha();
    }
	
	// Update is called once per frame
	void Update () 
	{
        // The first check runs on the fifth frame, then on every second frame after that.
        updater--;
        if (updater <= 0)
        {
            updater = 2;
            MenuSelectorItem item = Inventory.instance.getItemToBuy();
            if (item == null)
            {
                BuyButton.SetActiveRecursively(false);
            }
            else
            {
                if (item.getZnaczek().Cena <= SaveGame.getKapucha())
                {
                    BuyButton.SetActiveRecursively(true);
                }
                else
                {
                    BuyButton.SetActiveRecursively(false);
                }
            }

            // Moves 20% of the gap on each check. For example, 0 toward 100 shows 20, 36, 48 and
            // so on, then snaps to the exact balance once within 1.
            kapucha = Mathf.Lerp(kapucha, SaveGame.getKapucha(), 0.2f);
            if (Mathf.Abs(kapucha - SaveGame.getKapucha()) < 1)
            {
                kapucha = SaveGame.getKapucha();
            }
            Money.text = string.Format(orginal_money_text, ((int)kapucha));
        }
    }

    void OpenShop()
    {
        Inventory.instance.SetSelectors(SelektorKategori,SelektorItemsow);
        Inventory.instance.ShopFillCategorySelector();
    }

}
