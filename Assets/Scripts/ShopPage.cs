/*
 * Keeps the shop's Buy button and currency label in step with SaveGame. It enables the button only
 * when Inventory's current item to buy is affordable, and eases the displayed total toward the
 * saved one.
 */
using UnityEngine;

public class ShopPage : MonoBehaviour
{
    public MenuSelector SelektorKategori;
    public MenuSelector SelektorItemsow;
    public GameObject BuyButton;
    public TextMesh Money;

    private string orginal_money_text;

    private int updater;
    private float kapucha;

    void Awake()
    {
        orginal_money_text = Money.text;
        // The first refresh comes after five frames; after that it runs every second frame.
        updater = 5;
    }

	// Use this for initialization
	void Start () 
    {
		kapucha = SaveGame.getKapucha();
	}
	
	// Update is called once per frame
	void Update () 
    {
        updater--;
        if (updater <= 0)
        {
            updater = 2;
            int kapucha_local = SaveGame.getKapucha();
            MenuSelectorItem item = Inventory.instance.getItemToBuy();

            if (item == null)
                BuyButton.BroadcastMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
            else
                if (item.getZnaczek().Cena <= kapucha_local)
                {

                    BuyButton.SetActiveRecursively(true);
                }
                else
                {
                    BuyButton.BroadcastMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
                }

            // The shown total moves 20% of the gap per refresh and snaps once within 1, e.g. 100
            // toward 200 shows 120, 136, 148…; the label truncates it to an int.
            kapucha = Mathf.Lerp(kapucha, kapucha_local, 0.2f);

            if (Mathf.Abs(kapucha - kapucha_local) < 1)
            {
                kapucha = kapucha_local;
            }

            Money.text = string.Format(orginal_money_text, (int)kapucha);
        }
	}

    void OpenShop()
    {
        // Inventory needs the selectors before it can fill the category list.
        Inventory.instance.SetSelectors(SelektorKategori, SelektorItemsow);
        Inventory.instance.ShopFillCategorySelector();
    }
}
