using UnityEngine;

/// <summary>
/// Wypala teksturę farb dzbanka do swojej render tekstury, której używa wypalony dzbanek.
/// </summary>
public class BakeCamera : MonoBehaviour
{
	public static BakeCamera instance;

	public Texture2D Zrodlo;
	public RenderTexture Cel;

	void Awake()
	{
		instance = this;
	}

	public void Bake()
	{
		Graphics.Blit(Zrodlo, Cel);
	}

	public Texture getBakedTexture()
	{
		return Cel;
	}
}
