/*
 * Shows one 2048 tile. It sets a shared colour on a group of images, the value text and the icon
 * sprite. It plays DOTween animations for spawning, merging and a squash in the move direction,
 * and briefly swaps in a shine material. Each animation first invokes an inspector event so
 * another animation system can react, and the built-in tween can be turned off.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using EvlaLio;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EvlaLio.SubGames.Sub2048 {
    public class ShowBoard : MonoBehaviour {

        [Header("预制")]
        //显示方格(往外移动动画)
        public RectTransform root;
        public Image img_icon;
        //改变颜色(逐渐变淡)
        public List<Image> color_Images;
        [HideInInspector]
        public Color _mainColor;
        /// <summary>
        /// The setter pushes the colour to every non-null image in color_Images. The getter only
        /// returns the cached value, so colours changed directly on the images are not reflected.
        /// </summary>
        public Color mainColor {
            get {
                return _mainColor;
            }
            set {
                _mainColor = value;
                foreach (var item in color_Images) {
                    if (item) {
                        item.color = mainColor;
                    }
                }
            }
        }
        public TMP_Text text_value;
        /// <summary>
        /// The getter tolerates a missing text_value, but the setter needs it assigned.
        /// </summary>
        public string valueString {
            get {
                return text_value?.text;
            }
            set {
                text_value.text = value;
            }
        }
        public Sprite sprite_icon {
            get {
                if (!img_icon) {
                    return null;
                }
                return img_icon.sprite;
            }
            set {
                if (img_icon) {
                    img_icon.sprite = value;
                }
            }
        }

        //震动动画震动力度
        public static float power = -0.02f;
        public List<Image> vfx_Images;

        //显示权重，显示动画
        public bool useDefualtDoTweenAnimation = true;
        public float duration = 0.2f;
        //带名字让外部的动画系统调用
        public string cardName;
        public UnityEvent evt_onGenerateAnimation;
        //带名字让外部的动画系统调用
        public UnityEvent evt_onMergeAnimation;
        /// <summary>
        /// From() tweens from the given scale back to the current one. Resetting localScale to one
        /// first makes the end scale 1, so a new tile grows from 0 to 1 and a merged tile shrinks
        /// from 1.2 to 1.
        /// </summary>
        public virtual void PlayGenerateAnimation() {
            evt_onGenerateAnimation?.Invoke();
            if (useDefualtDoTweenAnimation) {
                root.transform.localScale = Vector3.one;
                root.DOScale(0.0f, duration).From();
            }

        }

        public virtual void PlayMergeAnimation() {
            evt_onMergeAnimation?.Invoke();
            if (useDefualtDoTweenAnimation) {
                root.transform.localScale = Vector3.one;
                root.DOScale(1.2f, duration).From();
            }
        }

        /// <summary>
        /// The pivot is moved to the edge facing the move, for example (0.5, 1) for Up, so the
        /// squash compresses toward that edge. Abs keeps the punch on one axis. An unknown
        /// direction leaves dir at zero, which gives a centred pivot and no punch. The onComplete
        /// resets the pivot to the centre.
        /// </summary>
        public virtual void PlayDoungAnimation(MoveDirection _dir, int powerLevel = 0) {
            //获取方向
            var rt = GetComponent<RectTransform>();
            Vector2 dir = Vector2.zero;
            switch (_dir) {
                case MoveDirection.Up:
                    dir = new Vector2(0, 1);
                    break;
                case MoveDirection.Down:
                    dir = new Vector2(0, -1);
                    break;
                case MoveDirection.Left:
                    dir = new Vector2(-1, 0);
                    break;
                case MoveDirection.Right:
                    dir = new Vector2(1, 0);
                    break;
                default:
                    break;
            }
            rt.pivot = (dir / 2) + 0.5f * Vector2.one;
            rt.localScale = Vector3.one;

            // Example: Right with powerLevel 0 punches the scale by (-0.05, 0, 0); the vertical
            // base of -0.1 is twice the horizontal one.
            rt.DOPunchScale(new Vector3(Mathf.Abs(dir.x) * (-0.05f + power * powerLevel), Mathf.Abs(dir.y) * (-0.1f + power * powerLevel), 0), duration: 0.2f, vibrato: 12, elasticity: 1)
                .onComplete = () => {
                    rt.pivot = new Vector2(0.5f, 0.5f);
                };
        }
        /// <summary>
        /// When x is zero, the sign of y picks Up or Down, so a zero vector gives Down. Otherwise
        /// the sign of x wins, so (1, 1) gives Right.
        /// </summary>
        public virtual void PlayDoungAnimation(Vector2Int dir, int powerLevel = 0) {
            MoveDirection _dir = MoveDirection.Up;
            if (dir.x == 0) {
                _dir = dir.y > 0 ? MoveDirection.Up : MoveDirection.Down;
            }
            else {
                _dir = dir.x > 0 ? MoveDirection.Right : MoveDirection.Left;
            }
            PlayDoungAnimation(_dir, powerLevel);
        }

        /// <summary>
        /// Every image in vfx_Images gets the shared shine material. After times seconds the
        /// material is set to null, not to whatever it was before.
        /// </summary>
        public virtual async void VFX_Shine(float times = 0.2f) {
            foreach (var item in vfx_Images) {
                item.material = SpriteEffectLibrary.instance.mtr_shine;
            }
            await new WaitForSeconds(times);
            foreach (var item in vfx_Images) {
                item.material = null;
            }
        }

        /// <summary>
        /// A coroutine that waits time seconds and then invokes the action; it has to be run
        /// through StartCoroutine.
        /// </summary>
        IEnumerator IE_Timer(float time, UnityAction unityAction) {
            yield return new WaitForSeconds(time);
            unityAction?.Invoke();
        }
    }
}
