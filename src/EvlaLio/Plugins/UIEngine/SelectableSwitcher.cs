using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{
    /// <summary>
    /// Component with no members.
    /// </summary>
    public class SelectableSwitcher : MonoBehaviour
    {
    }
}
