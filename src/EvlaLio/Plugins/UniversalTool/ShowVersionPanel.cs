/*
 * Each time the panel is enabled, it copies Application.version into version, overwriting any
 * value set in the Inspector, and shows "version:" plus that value when a TMP text is assigned.
 */
using TMPro;
using UnityEngine;

namespace EvlaLio.Plugins.UniversalTool
{
    /// <summary>
    /// 热更新通用方案版本显示面板
    /// </summary>
    public class ShowVersionPanel:MonoBehaviour
    {
        public string version;
        public TMP_Text text_version;
        void OnEnable()
        {
            RefreshVersion();
           
        }

        void RefreshVersion()
        {
            version = Application.version;
            if (text_version)
            {
                text_version.text = "version:" + version;
            }

        }

     

    }
}
