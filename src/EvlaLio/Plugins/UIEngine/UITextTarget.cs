/*
 * Gives UI code one text and preferred-size interface over either a legacy Unity Text or a
 * TextMeshPro text. Each implementation keeps a serialized reference that is hidden from the
 * Inspector. When that reference is empty, it is filled with the first matching component on this
 * object or its children and then cached. With no matching component, every property throws
 * NullReferenceException.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace EvlaLio.Plugins.UIEngine
{
    /// <summary>
    /// 用这个类,不需要再去考虑项目里是使用TMP 还是UI的Text了
    /// 方便自定义扩展
    /// </summary>
    public abstract class UITextTarget : MonoBehaviour
    {
        public abstract string text { get; set; }
        public abstract float preferredHeight { get; }
        public abstract float preferredWidth { get; }
    }

    public class TextTargetUnityText : UITextTarget
    {
        [HideInInspector]
        [SerializeField]
        Text _unityText;
        public Text unityText
        {
            get
            {
                // Unity's null check also triggers a new lookup after the cached component is
                // destroyed.
                if (!_unityText)
                {

                    _unityText = GetComponentInChildren<Text>();
                }
                return _unityText;
            }
            set
            {
                // Assigning a component overrides the lookup, and assigning null brings the lookup
                // back on the next read.
                _unityText = value;
            }
        }

        public override string text
        {
            get
            {
                return unityText.text;
            }
            set
            {
                unityText.text  = value;
            }
        }

        public override float preferredHeight => unityText.preferredHeight;

        public override float preferredWidth => unityText.preferredWidth;
    }

    public class TextTargetTMPText : UITextTarget
    {
        [HideInInspector]
        [SerializeField]
        TMP_Text _tmpText;
        public TMP_Text tmpText
        {
            get
            {
                // Same lazy lookup as the Unity Text version, for TMP_Text.
                if (!_tmpText)
                {

                    _tmpText = GetComponentInChildren<TMP_Text>();
                }
                return _tmpText;
            }
            set
            {
                _tmpText = value;
            }
        }

        public override string text
        {
            get
            {
                return tmpText.text;
            }
            set
            {
                tmpText.text = value;
            }
        }

        public override float preferredHeight => tmpText.preferredHeight;

        public override float preferredWidth => tmpText.preferredWidth;
    }
}
