/*
 * Persistent singleton that drives scene-wide event triggers and reports screen resolution
 * changes. On Awake, the surviving instance collects the QuickEventTrigger objects and fires their
 * game-awake events. Start reports the initial resolution and fires the game-start events. Update
 * polls the screen size every frame, reports any change and fires the game-update events.
 * isGMBuild is read by other components to decide whether debug objects stay.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Plugins
{
    public class CommonManager : MonoBehaviour
    {
        private static CommonManager _instance;
        public Vector2Int screenResolution;
        public UnityEvent<Vector2Int> evt_OnScreenResolutionChanged;
        public QuickEventTrigger[] triggers;

        public bool isGMBuild = true;
        /// <summary>
        /// Returns the existing instance, or finds one in the scene and initializes it. Returns
        /// null when the scene has none.
        /// </summary>
        public static CommonManager instance
        {
            get
            {
                if (_instance)
                {
                    return _instance;
                }
                else
                {
                    if (!_instance)
                    {
                        FindObjectOfType<CommonManager>()?.SingletonInit();
                    }
                }

                return _instance;
            }
            set { _instance = value; }
        }

        public void SingletonInit()
        {
            // A later duplicate destroys its own object and leaves the existing instance in place.
            if (_instance && _instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            _instance = this;
            // Kept across scene loads.
            DontDestroyOnLoad(_instance);
        }

        private void Awake()
        {
            SingletonInit();
            // A duplicate stops here: the game events are the instance's to fire.
            if (_instance != this)
            {
                return;
            }
            //游戏Awake的时候触发对应的事件
            triggers = EIExtension.FindObjectsInSceneOfTypeAll<QuickEventTrigger>(this).ToArray();
            foreach (var trigger in triggers)
            {
                trigger?.TriggerEvents(QuickEventTrigger.TriggerType.OnGameAwake);
            }
        }


        private void Start()
        {
            screenResolution = new Vector2Int(Screen.width, Screen.height);
            // Fires the change event once at startup so listeners receive the initial size.
            OnScreenResolutionChanged(screenResolution);

            //游戏Start的时候触发对应的事件
            foreach (var trigger in triggers)
            {
                trigger?.TriggerEvents(QuickEventTrigger.TriggerType.OnGameStart);
            }
        }

        private void Update()
        {
            // Compared every frame; only an actual change fires the event and the log.
            if (this.screenResolution != new Vector2Int(Screen.width, Screen.height))
            {
                this.screenResolution = new Vector2Int(Screen.width, Screen.height);
                this.OnScreenResolutionChanged(this.screenResolution);
            }

            //游戏Update的时候触发对应的事件
            foreach (var trigger in triggers)
            {
                trigger?.TriggerEvents(QuickEventTrigger.TriggerType.OnGameUpdate);
            }
        }

        private void OnScreenResolutionChanged(Vector2Int screenResolution)
        {
            evt_OnScreenResolutionChanged.Invoke(screenResolution);
            Debug.Log("分辨率改变:" + screenResolution);
        }
    }
}
