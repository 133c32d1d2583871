/*
 * Supplies the text of one in-game mail. MailParser splits a TextManager string into sender, topic
 * and an indented body. Reply texts come from the same ID with a _POS or _NEG suffix, and {0}
 * placeholders are filled with KasaZaZamowienie. The first isUnlocked call snapshots Unlocked so
 * that reset can restore it. A PlayerPrefs value of 1 under the object's name can unlock a locked
 * mail.
 */
using UnityEngine;
using System;

public class Email : MonoBehaviour {

    public string TrescID;
    public string PictureName;
    public bool isReply;
    public bool isPhoto;

    public int WarunekWyslanychDzbankow;
    public int WarunekSprzedanychDzbankow;
    public int KasaZaZamowienie;

    [HideInInspector]
    public float MaxDlugoscNew;

    private int unlockedCopy = 2;
    public bool Unlocked = true;

    private string From = string.Empty;
    private string Topic = string.Empty;
    private string Tresc = string.Empty;

    public bool UnlockQuests;

    void Start()
    {
        MaxDlugoscNew = 0;
    }


	//to zrobione ze względu na wczytywanie postępu
	//wczytywanie systemu jest w tablecie

	public void reset()
	{
		// Restores Unlocked from the snapshot. If no snapshot was taken yet (still 2), Unlocked
		// becomes false. Setting 2 again makes the next isUnlocked take a fresh snapshot.
		if (unlockedCopy == 1)
		{
			Unlocked = true;
		}else
		{
			Unlocked = false;
		}
		unlockedCopy = 2;
	}
	
	public bool isUnlocked()
	{
		if (unlockedCopy == 2)//inicjalizacja
		{
			if (Unlocked)
			{
				unlockedCopy = 1;
			} else
			{
				unlockedCopy = 0;
			}
		}
		if (!Unlocked)
		{
            // A locked mail is rechecked on every call, so a stored 1 unlocks it without touching
            // the snapshot.
            if (PlayerPrefs.GetInt(transform.name, 0) == 1)  Unlocked = true; else Unlocked = false;      
        }
		return Unlocked;
	}
	
	public void SaveIt()
	{
        PlayerPrefs.SetString("mail_save",Dzbanek);
	}
	

    public string getTresc()
    {
        MailParser();

        // MailParser rebuilds Tresc on every call, so the placeholder is always formatted on a
        // freshly parsed body.
        Tresc = string.Format(Tresc, KasaZaZamowienie);

        return Tresc;
    }

    public string getFrom()
    {
        MailParser();
        return From;
    }

    public string getTopic()
    {
        MailParser();
        return Topic;
    }

    public string Dzbanek
    {
        get {  return GetText("dzbanek"); }
    }

    public string GetText(string file_name)
    {
        string folder_name = this.gameObject.name;
        // The resource path is keyed by the GameObject's name, so renaming the object changes
        // which text files load.
        string path = "_emails/English/" + folder_name + "/" + file_name;
        UnityEngine.Object o = Resources.Load(path);
        TextAsset ta = (TextAsset)Resources.Load(path);
        return ta.text;
    }



    public void MailParser()
    {
        string Tekst = TextManager.GetStringByID(TrescID);

        // Needs at least two lines, else indexing throws. For example, "A\nB\nHi\nBye" gives From
        // "A", Topic "B" and Tresc "\nHi\n   Bye\n".
        string[] words = Tekst.Split('\n');
        From = words[0];
        Topic = words[1];

        Tresc = "\n";

        for (int i = 2; i < words.Length; i++)
        {
            if (i > 2) Tresc = Tresc + "   ";

            Tresc = Tresc + words[i] + '\n';
        }
         
    }

    public string getOdpowiedz()
    {
        string OdpowiedzTekst = TextManager.GetStringByID(TrescID + "_POS");
        if (!string.IsNullOrEmpty(OdpowiedzTekst))
        {
            OdpowiedzTekst = string.Format(OdpowiedzTekst, KasaZaZamowienie);
        }
        return OdpowiedzTekst;
    }

    public string getOdpowiedzNegatywna()
    {
        string OdpowiedzTekst = TextManager.GetStringByID(TrescID + "_NEG");
        if (!string.IsNullOrEmpty(OdpowiedzTekst))
        {
            OdpowiedzTekst = string.Format(OdpowiedzTekst, KasaZaZamowienie);
        }

        return OdpowiedzTekst;
    }
	
}
