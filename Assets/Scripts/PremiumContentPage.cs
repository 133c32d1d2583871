/*
 * Lists the in-app products that IAPStore.singleton reports as not yet bought in a NewSlider, and
 * shows a Buy or OK button and the price for the centred one. CreateItems fills items_names and
 * items_ids in step with the slider, so index i in each list and the slider's i-th item refer to
 * the same product; the id is that product's index in IAPStore.IAPItems. A successful-purchase
 * event prunes bought products from all three together and returns to the main menu once none
 * remain. The onWlot/onWylot handlers gate the per-frame work through the open flag and clean the
 * slider when the page leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class PremiumContentPage : MonoBehaviour
{
    public GameObject BuyButton;
    public GameObject OKButton;
    public GameObject SelectionArrow;
    public NewSlider Slider;

    public TextMesh _PriceText;

    private bool open;
    private Color arrow_visible;
    private Color arrow_invisible;

    public List<string> items_names;
    public List<int> items_ids;

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled page does not touch its lists or slider.
        IAPStore.onPurchaseSuccessful += onPurchaseSuccessful;
    }

    void OnDisable()
    {
        IAPStore.onPurchaseSuccessful -= onPurchaseSuccessful;
    }
    void Start()
    {
        // The two arrow colours differ only in alpha; both are later multiplied by GameMenu's
        // Fade, so the arrow also dims with the menu.
        arrow_visible = SelectionArrow.GetComponent<Renderer>().material.color;
        arrow_visible.a = 1.0f;
        arrow_invisible = SelectionArrow.GetComponent<Renderer>().material.color;
        arrow_invisible.a = 0.0f;
    }

    void Update()
    {
        if (open)
        {
            // While the slider is held, both buttons are hidden and the arrow fades out. On
            // release, the button that matches the centred product is turned on and its price is
            // shown.
            if (Slider.isGrabbed())
            {
                SelectionArrow.GetComponent<Renderer>().material.color = Color.Lerp(SelectionArrow.GetComponent<Renderer>().material.color, arrow_invisible * GameMenu.instance.Fade, 0.1f);
               
                BuyButton.SetActive(false);
                OKButton.SetActive(false);
            }
            else
            {
                SelectionArrow.GetComponent<Renderer>().material.color = Color.Lerp(SelectionArrow.GetComponent<Renderer>().material.color, arrow_visible * GameMenu.instance.Fade, 0.1f);

                // GetSelectedItemID is a slider index; items_ids maps it to the product's index in
                // IAPItems.
                int ids = Slider.GetSelectedItemID();

                if (IAPStore.singleton.IAPItems[items_ids[ids]].ProductID == "pl.lorlarix.pottery.facebook")
                {
                    OKButton.SetActive(true);
                    
                }
                else
                {
                    BuyButton.SetActive(true);
                }

                _PriceText.text = IAPStore.singleton.GetPrice(IAPStore.singleton.IAPItems[items_ids[ids]].ProductID);
            }
        }
        else
        {
            SelectionArrow.GetComponent<Renderer>().material.color = Color.Lerp(SelectionArrow.GetComponent<Renderer>().material.color, arrow_invisible * GameMenu.instance.Fade, 0.1f);
        }
	
	}

    public void CreateItems()
    {
        items_names = new List<string>();
        items_ids = new List<int>();


        int normal_items_left = IAPStore.singleton.normalItemsLeftToBuy();

        print("dupa = " + PlayerPrefs.GetInt("IapIconHack", 0));
        bool ena = false;
        // Special products are listed only once no normal products are left to buy and the
        // "IapIconHack" PlayerPrefs value equals 3.
        if(normal_items_left == 0 && PlayerPrefs.GetInt("IapIconHack", 0) == 3)
        {
            ena = true;
        }

	    for(int i=0;i!= IAPStore.singleton.IAPItems.Length;i++)
	    {
		    if(IAPStore.singleton.isProductBought(IAPStore.singleton.IAPItems[i].ProductID) == false)
		    {
                if (IAPStore.singleton.IAPItems[i].Special == true && ena == false)
                {
                    continue;
                }

			    // Each listed product's banner is loaded from Resources under "_banners/" by its
			    // ButtonPrefabName, and the instance is handed to the slider.
			    GameObject prefab = (GameObject)Resources.Load("_banners/" + IAPStore.singleton.IAPItems[i].ButtonPrefabName);
			    GameObject clone = (GameObject) Object.Instantiate(prefab);

                Slider.AppendItem(clone.transform);
                items_names.Add(IAPStore.singleton.IAPItems[i].ProductID);

                items_ids.Add(i);
		    }
	    }

        UpdateBuyButton();
    }

    public void BuyItem()
    {
        int ids = Slider.GetSelectedItemID();

        // This one product ID is not sold through the store. Choosing it grants 1000 currency,
        // stores the "facebook" flag, reports the product to IAPStore as purchased, and opens the
        // page 0.2 s later.
        if (IAPStore.singleton.IAPItems[items_ids[ids]].ProductID == "pl.lorlarix.pottery.facebook")
        {
            SaveGame.changeKapucha(1000);
            PlayerPrefs.SetInt("facebook", 1);
            IAPStore.singleton.PurchaseSuccessful("pl.lorlarix.pottery.facebook");
            OKButton.SetActive(false);

            Invoke("_OpenFacebookFanPage", 0.2f);

        }
        else
        {
            // Store purchases are requested by IAPItems index; the result comes back through
            // onPurchaseSuccessful.
            IAPStore.singleton.BuyItem(items_ids[ids]);
        }
    }

    void _OpenFacebookFanPage()
    {
        if (Application.isEditor)
        {
            Application.OpenURL("http://www.fanpage.example/studio");
        }
        else
        {
            // The web page opens as a fallback one second later, unless the app link has paused
            // the game by then.
            Application.OpenURL("fb://profile/FACEBOOK_PAGE_ID");
            Invoke("_OpenFacebookFanPageWeb", 1.0f);
        }
    }

    void _OpenFacebookFanPageWeb()
    {
        Application.OpenURL("http://www.fanpage.example/studio");
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            CancelInvoke("_OpenFacebookFanPageWeb");
    }

    void onPurchaseSuccessful(string productName)
    {
        if (items_names.Count > 0)
        {
            // Every listed product the store now reports as bought is removed, not only
            // productName. Walking backwards keeps the unvisited indices valid while RemoveAt
            // shifts later entries. E.g. of three entries with the middle one bought, index 1 goes
            // from all three lists and the last entry becomes index 1.
            for (int i = items_names.Count - 1; i >= 0; i--)
            {
                if (IAPStore.singleton.isProductBought(items_names[i]))
                {
                    // Buying this particular product also disposes of the current quest, if a
                    // QuestsClient exists.
                    if (items_names[i] == "pl.lorlarix.pottery.polish")
                    {
                        if (QuestsClient.singleton)
                        {
                            QuestsClient.singleton.DisposeQuest();
                        }
                    }
                    items_names.RemoveAt(i);
                    items_ids.RemoveAt(i);
                    Slider.RemoveAt(i);
                }
            }
        }

        // With nothing left to sell, the page hands control back to the main menu.
        if (items_names.Count == 0)
        {
            GameMenu.instance.HandlePremiumContentPage(Buttons.MainMenu);
            return;
        }

        UpdateBuyButton();
        
    }

    void UpdateBuyButton()
    {
        int ids = Slider.GetSelectedItemID();

        // An empty list returns before any indexing; the slider index is read first but not used
        // then.
        if (items_ids.Count == 0)
            return;

        if (IAPStore.singleton.IAPItems[items_ids[ids]].ProductID == "pl.lorlarix.pottery.facebook")
        {
            OKButton.SetActive(true);
            BuyButton.SetActive(false);
        }
        else
        {
            OKButton.SetActive(false);
            BuyButton.SetActive(true);
        }

        
    }

    /// <summary>
    /// Input and the per-frame button logic start only once the entry animation has finished.
    /// </summary>
    void onWlotEnd()
    {
        Slider.Activate(true);
        open = true;
    }

    void onWylot()
    {
        Slider.Activate(false);
        open = false;
    }
    /// <summary>
    /// The slider is emptied after leaving, so CreateItems can refill it on the next visit.
    /// </summary>
    void onWylotEnd()
    {
        Slider.Clean();
    }

    void onWlotStart()
    {
        // The arrow is reset to invisible and Buy is hidden; the OK button is left as it was.
        SelectionArrow.GetComponent<Renderer>().material.color = arrow_invisible;
        BuyButton.SetActive(false);
    }
}
