using UnityEngine;

/// <summary>
/// Gives the sprite a palette picked at random once in Start, reapplying it every LateUpdate
/// through a property block.
/// </summary>
public class PaletteSwapper : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public ColorPalette[] palettes;
    Texture2D texture;
    MaterialPropertyBlock block;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Initialize " + GetComponent<UnitBaseClass>().GetType());
        if (palettes.Length > 0)
        {
            SwapColors(palettes[Random.Range(0, palettes.Length)]);
        }
    }

    private void SwapColors(ColorPalette palette)
    {
        // The recolored texture is cached on the palette with the texture it was made from, so
        // every unit sharing that palette and sprite texture reuses one copy instead of rebuilding it.
        if (palette.cachedTexture == null || palette.cachedSource != spriteRenderer.sprite.texture)
        {
            // GetPixels needs the source texture to be readable, or this throws.
            texture = spriteRenderer.sprite.texture;

            // allocate width and height
            int width = texture.width;
            int height = texture.height;

            // create a copy of the texture.
            Texture2D dest = new Texture2D(width, height);
            dest.wrapMode = TextureWrapMode.Clamp;
            // Point filtering keeps remapped colors exact; bilinear sampling would blend them into
            // colors no palette contains.
            dest.filterMode = FilterMode.Point;

            // loop through all the pixels in the texture
            Color[] pixels = texture.GetPixels();
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = palette.GetColor(pixels[i]);
            }

            dest.SetPixels(pixels);
            dest.Apply();
            palette.cachedTexture = dest;
            palette.cachedSource = texture;
        }

        // A property block overrides _MainTex for this renderer only, leaving the shared material
        // untouched for other units.
        block = new MaterialPropertyBlock();
        block.SetTexture("_MainTex", palette.cachedTexture);
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    void LateUpdate()
    {
        // Reapplied every frame since other code may reset the renderer's block; with an empty
        // palettes array, block is null here.
        spriteRenderer.SetPropertyBlock(block);
    }
}
