using UnityEngine;

/// <summary>
/// Wypalanie: ogień pod palcem (StartFire) i w piecu (StartBurning); po wypaleniu dzbanek
/// dostaje wypalony wygląd.
/// </summary>
public class Burn : MonoBehaviour
{
	public GameObject NormalFX;
	public GameObject Ogien;
	public float CzasWypalania = 2.0f;

	public void StartFire(Vector3 screenPos)
	{
		Ogien.SetActiveRecursively(true);
		screenPos.z = 10.0f;
		Ogien.transform.position = GameMenu.instance.GUICamera.ScreenToWorldPoint(screenPos);
	}

	void StartBurning()
	{
		NormalFX.SetActiveRecursively(true);
		Invoke("Wypalone", CzasWypalania);
	}

	void Wypalone()
	{
		NormalFX.SetActiveRecursively(false);
		Ogien.SetActiveRecursively(false);
		Picker.instance.Wypal(true);
	}
}
