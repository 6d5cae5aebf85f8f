using UnityEngine;

/// <summary>
/// Scales a sprite each frame so it fills the orthographic camera view exactly, stretching if
/// aspect ratios differ.
/// </summary>
public class SpriteFillCamera : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        SpriteRenderer spr = GetComponent<SpriteRenderer>();

        if (spr == null) return; // if no sprite attached then stop

        //if a background image is larger than viewing area, Comment these three lines out to have full pictures shown
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        var width = spr.sprite.bounds.size.x;
        var height = spr.sprite.bounds.size.y;

        //Resizing Background Images to fit Camera boundaries
        
        // Screen Height 
        float worldScreenHeight = Camera.main.orthographicSize * 2;
        // Screen WIdth
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        Vector3 tempScale = transform.localScale;
        tempScale.x = worldScreenWidth / width;
        tempScale.y = worldScreenHeight / height;
        transform.localScale = tempScale;
    }
}
