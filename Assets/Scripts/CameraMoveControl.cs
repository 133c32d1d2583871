using UnityEngine;

/// <summary>
/// Kamera główna: dolatuje do dzbanka (Wlot) albo odlatuje od niego (Wylot).
/// </summary>
public class CameraMoveControl : MonoBehaviour
{
	public Vector3 PozycjaWlot;
	public Vector3 PozycjaWylot;

	private Vector3 cel;

	void Awake()
	{
		cel = transform.position;
	}

	void Update()
	{
		transform.position = Vector3.Lerp(transform.position, cel, 0.1f);
	}

	public void Wlot()
	{
		cel = PozycjaWlot;
	}

	public void Wylot()
	{
		cel = PozycjaWylot;
	}

	public void WlotInstant()
	{
		transform.position = cel = PozycjaWlot;
	}

	public void WylotInstant()
	{
		transform.position = cel = PozycjaWylot;
	}
}
