using UnityEngine;

/// <summary>
/// How to cut a sprite out of a bundled texture (TexContainer.spriteMetas): the sprite's name,
/// its rect in the texture, pivot, mesh type (tight or full rect) and 9-slice border.
/// </summary>
[System.Serializable]
public class SpriteAgent
{
	public string name;
	public Rect rect;
	public Vector2 pivot = new Vector2(0.5f, 0.5f);
	public bool tight;
	public Vector4 border;
}
