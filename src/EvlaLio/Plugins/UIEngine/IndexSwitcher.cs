/*
 * Component whose single public SetValue method takes an int and has an empty body.
 */
using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{
    public class IndexSwitcher : MonoBehaviour
    {
        public void SetValue(int value)
        {

        }
    }
}
