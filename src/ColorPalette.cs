using UnityEngine;

/// <summary>
/// A recolouring: each colour of oldColors becomes the colour at the same place in newColors.
/// PaletteSwapper keeps the recoloured texture in cachedTexture, made from cachedSource.
/// </summary>
public class ColorPalette : ScriptableObject
{
	public Color[] oldColors;
	public Color[] newColors;

	[HideInInspector]
	public Texture2D cachedTexture;
	[HideInInspector]
	public Texture2D cachedSource;

	/// <summary>
	/// Colours the palette does not name are kept as they are.
	/// </summary>
	public Color GetColor(Color color)
	{
		int i = System.Array.IndexOf(oldColors, color);
		return i < 0 ? color : newColors[i];
	}
}
