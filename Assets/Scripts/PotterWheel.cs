using UnityEngine;

/// <summary>
/// Koło garncarskie: obraca się z prędkością narzędzia i podmienia dzbanek na kole.
/// </summary>
public class PotterWheel : MonoBehaviour
{
	public static PotterWheel instance;

	public float StopniNaSekunde = 60.0f;
	private float predkosc = 1.0f;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		transform.Rotate(new Vector3(0, predkosc * StopniNaSekunde * Time.deltaTime, 0));
	}

	public void setPredkoscObrotu(float speed)
	{
		predkosc = speed;
	}

	// Chwilę później, żeby zaplanowany zaraz po wywołaniu dzbanek był już znany.
	public void PodmienDzbanekKolekcja()
	{
		Invoke("Podmien", 0.1f);
	}

	void Podmien()
	{
		int id = SaveGame.instance.getSheduledDzban();
		Picker.instance.Load(id == -1 ? "TempDzban" : "Dzban" + id);
	}

	public void PodmienDzbanekOrnament()
	{
		Picker.instance.ChangeMesh();
	}
}
