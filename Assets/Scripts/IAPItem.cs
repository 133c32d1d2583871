using System;

/// <summary>
/// Przedmiot sklepu z treściami premium; Cena pokazywana, dopóki sklep nie poda swojej.
/// </summary>
[Serializable]
public class IAPItem
{
	public string ProductID;
	public bool Special;
	public string ButtonPrefabName;
	public string Cena;
}
