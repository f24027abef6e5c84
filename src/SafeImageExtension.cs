using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an image by name on a uGUI image, loading it through ResourceManager; a name that is
/// empty, or names nothing that loads, leaves the image as it is.
/// </summary>
public static class SafeImageExtension
{
    public static void SafeSetImage(this RawImage image, string image_name)
    {
        Texture texture = LoadTexture(image, image_name);
        if (texture != null)
        {
            image.texture = texture;
        }
    }

    /// <summary>
    /// Like SafeSetImage, for an image on an object of the world: the object is shown once the
    /// image is on it.
    /// </summary>
    public static void SafeSetImageForObject(this RawImage image, string image_name)
    {
        Texture texture = LoadTexture(image, image_name);
        if (texture != null)
        {
            image.texture = texture;
            image.gameObject.SetActive(true);
        }
    }

    public static void SafeSetImage(this Image image, string image_name)
    {
        if (image == null || string.IsNullOrEmpty(image_name))
        {
            return;
        }
        Sprite sprite = ResourceManager.Load(image_name) as Sprite;
        if (sprite != null)
        {
            image.sprite = sprite;
        }
    }

    private static Texture LoadTexture(RawImage image, string image_name)
    {
        if (image == null || string.IsNullOrEmpty(image_name))
        {
            return null;
        }
        return ResourceManager.Load(image_name) as Texture;
    }
}
