using DG.Tweening;
using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{
    /// <summary>
    /// Shows or hides target; the animated path switches at once too.
    /// </summary>
    public class ToggleActiveSwitcher : ToggleSwitcher
    {
        #region 外部数据
        [SerializeField]
        [HideInInspector]
        private GameObject _target;

        public GameObject target
        {
            get
            {
                // Without an assigned target the object this component is on is used.
                if (!_target)
                {
                    _target = gameObject;
                }
                return _target;
            }
            set
            {
                _target = value;
            }
        }
        #endregion

        /// <summary>
        /// There is nothing to animate, so the animated path takes the instant one.
        /// </summary>
        protected override void DOSwitch(bool value)
        {
            DOSwitchInstacne(value);
        }

        protected override void DOSwitchInstacne(bool value)
        {
            if (target)
            {
                target.SetActive(value);
            }
        }
    }
}
