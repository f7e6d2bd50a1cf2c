/*
 * Fills this object's Image with the sprite named SpriteNameToLoad from bundle SpriteBundle, on
 * Start and each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class sprite_SpriteLoader : MonoBehaviour
{

    public string SpriteNameToLoad;
    public SpriteBundleName SpriteBundle;

    Image spriteImage;

    // Use this for initialization

    void Start()
    {
        // OnEnable runs before Start, so the first activation loads the sprite twice.
        LoadSprite();
    }

    void OnEnable()
    {
        LoadSprite();
    }

    void LoadSprite()
    {
        // Needs an Image on the same GameObject; without one the sprite assignment throws.
        spriteImage = gameObject.GetComponent<Image>();
        spriteImage.sprite = all_SpriteLoader.SpriteLoader.GetSprite(SpriteBundle, SpriteNameToLoad);
    }
}
