/*
 * Shows a keyed tip when CallTips is invoked, for example from a UI event. It passes tipsCenter's
 * position and key to the TipsManager owned by the GameManager. The manager is found lazily and
 * cached, and tipsCenter defaults to this object's own transform when none is set.
 */
using UnityEngine;

namespace EvlaLio.Games.YI2048
{   
    /// <summary>
    /// 快速提示调用器。
    /// </summary>
    public class QuickTipsCaller : MonoBehaviour
    {
        private GameManager _manager;

        public GameManager manager
        {
            get
            {
                if (_manager) return _manager;
                // When no singleton instance exists yet, this finds a GameManager in the scene and
                // calls SingletonInit on it before reading instance. It assumes one exists in the
                // scene.
                if (!GameManager.instance) FindObjectOfType<GameManager>().SingletonInit();
                if (!_manager) _manager = GameManager.instance;
                return _manager;
            }
            set
            {
                _manager = value;
            }
        }

        [HideInInspector, SerializeField]
        private Transform _tipsCenter;

        /// <summary>
        /// 提示中心点
        /// </summary>
        public Transform tipsCenter
        {
            get
            {
                if (!_tipsCenter) _tipsCenter = transform;
                return _tipsCenter;
            }
            set
            {
                _tipsCenter = value;
            }
        }

        /// <summary>
        /// 键
        /// </summary>
        public string key;

        public TipsManager tipsManager
        {
            get
            {
                // Read through manager on every call, so this always uses the current manager's
                // tips.
                return manager.tips;
            }
        }

        /// <summary>
        /// 显示提示，[Event事件触发的方式还是得手动]。
        /// </summary>
        public void CallTips() 
        { 
            tipsManager.ShowTipsByKey(tipsCenter.position, key);
        }
    }
}
