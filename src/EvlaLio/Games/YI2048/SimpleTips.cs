/*
 * Fits one tooltip panel's RectTransform to the preferred size of its text, using 200 as the width
 * limit. ShowTips hides the panel, sets position and text, and resets the height. It waits between
 * resizing and reading preferred sizes, then picks one of three sizing cases, shows the panel and
 * scales it in from zero. When the scale tween completes, FixSize matches the height again.
 * SetSize is a simpler two-case refit, and OnDisable resets the height to 0.
 */
using UnityEngine;
using EvlaLio.Plugins.UIEngine;
using DG.Tweening;

namespace EvlaLio.Games.YI2048
{
    public class SimpleTips : MonoBehaviour
    {
        [HideInInspector, SerializeField]
        private UITextTarget _text;
        public UITextTarget text
        {
            get
            {
                if (!_text) _text = GetComponentInChildren<UITextTarget>();
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Returns this component itself; the tipsTr and panel calls go through it.
        /// </summary>
        private SimpleTips tips
        {
            get
            {
                return this;
            }
        }

        private RectTransform tipsTr
        {
            get
            {
                return tips.transform as RectTransform;
            }
        }

        public async void ShowTips(Vector3 pos, string str)
        {
            //前置参数
            float time_delay = 0.05f;//初始化延时

            //初始化
            tips.gameObject.SetActive(false);//隐藏 
            tipsTr.position = pos;//坐标
            tips.text.text = str;//文本            
            tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);//高度重置

            //耐心等待
            await new WaitForSeconds(time_delay);

            //当前高度变量
            float currentHeight;
            //最大宽度
            int maxLength = 200;

            //1、没有达到最大宽度，平铺显示出来+显示
            if (tips.text.preferredWidth < maxLength)
            {
                tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tips.text.preferredWidth);
                tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tips.text.preferredHeight);
            }
            //2、宽度已充满，尝试显示高度
            else
            {
                // The text is at least 200 wide, so the width is capped at 200. After the wait,
                // the wrapped height decides between the two remaining cases.
                tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maxLength);

                await new WaitForSeconds(time_delay);

                //高度没充满的时候
                currentHeight = tips.text.preferredHeight;
                if (currentHeight < maxLength)
                {
                    tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tips.text.preferredHeight);
                }
                //3、高度也充满了，根据文字数量调节而并不是充满填入
                else
                {
                    //容器格子数
                    float containerNum = Mathf.Pow(currentHeight * maxLength, 0.5f);

                    tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, containerNum);
                    await new WaitForSeconds(time_delay);
                    tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tips.text.preferredHeight);
                }
            }

            //显示
            tips.gameObject.SetActive(true);//显示
            tips.transform.localScale = Vector3.one;//缩放数值

            // From() plays from scale zero up to the scale of one set just above, over 0.2 seconds
            // with InSine easing.
            var tween = tips.transform.DOScale(Vector3.zero, 0.2f).From().SetEase(Ease.InSine);
            // After the pop-in, the height is matched to the text's final preferred height.
            tween.onComplete += FixSize;
        }

        /// <summary>
        /// Refits the current text without the third case. Text wider than 200 gets width 200 and
        /// whatever height it needs, and the width is never reset before measuring.
        /// </summary>
        public async void SetSize()
        {
            //初始化
            tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);//高度重置

            //耐心等待
            await new WaitForSeconds(0.2f);

            //本轮宽高
            float currentHeight = tips.text.preferredHeight;
            float currentWidth = tips.text.preferredWidth;

            //最大宽度
            int maxLength = 200;

            //1、没有达到最大宽度，平铺显示出来+显示
            if (currentWidth < maxLength)
            {
                tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, currentWidth);
                tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, currentHeight);
            }
            //2、宽度已充满，尝试显示高度
            else
            {
                tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maxLength);

                await new WaitForSeconds(0.2f);

                tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tips.text.preferredHeight);
            }
        }

        public void FixSize()
        {
            tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tips.text.preferredHeight);
        }

        private void OnDisable()
        {
            // Leaves the panel at zero height while hidden, so the next show starts from the same
            // state.
            tipsTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
        }
    }
}
