// Stands in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture): the state the game sets, no drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = Mathf.Clamp01(value); }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 20;
}

public class UISprite : UIWidget
{
	public string spriteName = "";

	public void MakePixelPerfect()
	{
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
