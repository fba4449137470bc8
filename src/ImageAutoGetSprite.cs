/*
 * Copies the source Image's sprite onto this object's Image at Start and on every read of sprite,
 * so reads return the source's current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 目标图片自动获取Sprite
/// </summary>
public class ImageAutoGetSprite : MonoBehaviour
{
    private Image _image;
    public Sprite sprite
    {
        get
        {
            GetSprite();
            return image ? image.sprite : null;
        }
    }

    public Image image //代理下 快捷访问
    {
        get
        {
            if (!_image)
            {
                _image = GetComponent<Image>();
            }
            return _image;
        }
        set { _image = value; }
    }

    public Image sourceImage;

    public void GetSprite()
    {
        // With either image missing, nothing is copied and the target keeps its old sprite.
        if (image&&sourceImage)
        {
            image.sprite = sourceImage.sprite;
        }
    }

    private void Start()
    {
        GetSprite();
    }
}
