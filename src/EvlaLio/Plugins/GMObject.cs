/*
 * At Start, hides its object when CommonManager marks the build as not a GM build, either
 * deactivating or destroying it as hideType selects.
 */
using UnityEngine;

namespace EvlaLio.Plugins
{
    public class GMObject : MonoBehaviour
    {
        public enum HideType
        {
            Disable,
            Destory
        }

        public HideType hideType;

        // Start is called before the first frame update
        void Start()
        {
            // Needs a CommonManager in the scene. The check runs once, so changing isGMBuild later
            // has no effect.
            if (!CommonManager.instance.isGMBuild)
            {
                switch (hideType)
                {
                    case HideType.Disable:
                        this.gameObject.SetActive(false);
                        break;
                    case HideType.Destory:
                        Destroy(this.gameObject);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
