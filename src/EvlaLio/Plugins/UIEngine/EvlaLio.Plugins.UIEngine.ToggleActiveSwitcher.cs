using DG.Tweening;
using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{
    /// <summary>
    /// Shows or hides target; only the instant path acts.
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
        /// The animated path does nothing here.
        /// </summary>
        protected override void DOSwitch(bool value)
        {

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
