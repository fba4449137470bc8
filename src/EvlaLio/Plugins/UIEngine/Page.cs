/*
 * One page that opens or closes through pageActived. Opening activates its GameObject and raises
 * evt_onOpen; closing raises evt_onClose and deactivates the object only when instanceHideOnClose
 * is set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Plugins.UIEngine
{
    public class Page : MonoBehaviour
    {
        public bool isInteractive;
        private bool _active;
        public bool hideOnInit = true;
        public bool instanceHideOnClose;
        public UnityEvent evt_onOpen;
        public UnityEvent evt_onClose;

        public bool pageActived
        {
            get => _active;
            // The setter runs the open or close path on every assignment, even when the flag
            // already had that value.
            set
            {
                _active = value;
                if (_active)
                {
                    OpenPage();
                }
                else
                {
                    ClosePage();
                }
            }
        }

        public void SetPageActiveWithoutNotify(bool actvie)
        {
            _active = actvie;
        }

        void OpenPage()
        {
            gameObject.SetActive(true);
            evt_onOpen.Invoke();
        }
        void ClosePage()
        {
            if (instanceHideOnClose)
            {
                gameObject.SetActive(false);
            }
            evt_onClose.Invoke();
        }
    }
}
