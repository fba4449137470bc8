/*
 * Abstract color holder; DOColor tweens through the color property from the current color to
 * endValue over duration, with DOTween's default ease.
 */
using DG.Tweening;
using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{
    //颜色过渡目标类
    //ToggleColorSwitcher会对当前类进行过渡操作
    public abstract class UIColorTarget : MonoBehaviour
    {
        public abstract Color color { get; set; }

        public virtual void DOColor(Color endValue, float duration)
        {
            DOTween.To(() => color, x => color = x, endValue, duration);
        }
    }
}
