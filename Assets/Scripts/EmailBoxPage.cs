/*
 * Shows one mail at a time from the inventory's mailbox and marks the newest one as read when the
 * page opens. The next and previous steps skip to the nearest unlocked mail. Each mail shown
 * rewinds the scroll slider and resizes it to fit the text.
 */
using UnityEngine;

/// <summary>
/// Strona poczty: najnowszy mail (z odpowiedzią na wysłane zamówienie) i przewijanie do
/// wcześniejszych odblokowanych.
/// </summary>
public class EmailBoxPage : MonoBehaviour
{
	public TextMesh Od;
	public TextMesh Temat;
	public TextMesh Tresc;
	public TextMesh Odpowiedz;
	public UniversalSlider Slider;
	public float WysokoscLinii = 0.4f;
	public int WidoczneLinie = 12;

	private int aktualny;

	void OpenNormal()
	{
		SaveGame.ReadedMail = SaveGame.MaxMail;
		SaveGame.FirstEmail = 1;
		SaveGame.ReplyEmail = 0;
		Pokaz(SaveGame.MaxMail);
	}

	void NextMail()
	{
		// The search stops at MaxMail, so mails beyond the newest unlocked one are never reached.
		// If no unlocked mail is found, the current one stays on screen.
		for (int i = aktualny + 1; i <= SaveGame.MaxMail; i++)
		{
			if (Inventory.instance.mailbox.Mails[i].isUnlocked())
			{
				Pokaz(i);
				return;
			}
		}
	}

	void PrevMail()
	{
		for (int i = aktualny - 1; i >= 0; i--)
		{
			if (Inventory.instance.mailbox.Mails[i].isUnlocked())
			{
				Pokaz(i);
				return;
			}
		}
	}

	void Pokaz(int nr)
	{
		aktualny = nr;
		Email mail = Inventory.instance.mailbox.Mails[nr];

		Od.text = mail.getFrom();
		Temat.text = mail.getTopic();
		Tresc.text = mail.getTresc();

		string odpowiedz = string.Empty;
		// For the newest mail, isMailReplied picks the reply: 1 gives the positive one, -1 the
		// negative one, and any other value gives none. Older mails show a reply only when isReply
		// is set.
		if (nr == SaveGame.MaxMail)
		{
			if (SaveGame.isMailReplied == 1)
				odpowiedz = mail.getOdpowiedz();
			if (SaveGame.isMailReplied == -1)
				odpowiedz = mail.getOdpowiedzNegatywna();
		}
		else if (mail.isReply)
			odpowiedz = mail.getOdpowiedz();
		Odpowiedz.text = odpowiedz;

		// The scroll length comes from the lines beyond the visible ones. For example, 15 lines
		// with 12 visible and a line height of 0.4 give 1.2.
		int linie = (Tresc.text + "\n" + odpowiedz).Split('\n').Length;
		Slider.SetMaxLen((linie - WidoczneLinie) * WysokoscLinii);
		Slider.Rewind();
	}
}
