// Stand-in for 2D Toolkit's tk2dSprite and tk2dSlicedSprite: the current sprite's name and the colour.
using UnityEngine;

public class tk2dSprite : Behaviour
{
	// The current sprite's name (a field, so Instantiate copies it).
	public string spriteName;
	public Color color = new Color (1f, 1f, 1f, 1f);

	public void SetSprite (string name)
	{
		spriteName = name;
	}
}

public class tk2dSlicedSprite : tk2dSprite
{
}
