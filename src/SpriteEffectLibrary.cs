/*
 * Holds a shine material behind a static instance set in Awake; VFX_Shine assigns it to an Image,
 * doing nothing if either is missing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI特效库
/// </summary>
public class SpriteEffectLibrary : MonoBehaviour
{
    public static SpriteEffectLibrary instance;
    public Material mtr_shine;

    private void Awake()
    {
        instance = this;
    }

    //光泽
    public void VFX_Shine(Image image)
    {
        if (!image) return;
        if (!mtr_shine) return;
        image.material = mtr_shine;
    }

}
