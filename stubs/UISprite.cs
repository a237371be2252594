// Stand-in for NGUI's UISprite: a widget's colour, alpha and sprite name.
using UnityEngine;

public class UISprite : Behaviour
{
	public Color color = new Color (1f, 1f, 1f, 1f);
	public string spriteName;

	// The same value as color.a.
	public float alpha {
		get { return color.a; }
		set { Color c = color; c.a = value < 0f ? 0f : value > 1f ? 1f : value; color = c; }
	}
}
