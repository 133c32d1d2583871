using UnityEngine;

/// <summary>
/// Skrzynka z mailami gry, w kolejności; MaxMail wskazuje najnowszy odblokowany.
/// </summary>
public class Mailbox : MonoBehaviour
{
	public Email[] Mails;

	public int getMailsNo()
	{
		return Mails.Length;
	}

	public Email getCurrentMail()
	{
		return Mails[SaveGame.MaxMail];
	}
}
