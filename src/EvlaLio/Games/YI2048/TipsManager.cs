/*
 * Loads a key-to-text map from jsonData in Awake and sends tips to the SimpleTips panel, either as
 * raw text or looked up by key. Both show methods do nothing when no panel is assigned. An unknown
 * key only logs a message and shows nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{ 
    public class TipsManager : MonoBehaviour
    {
        public SimpleTips tips;

        public string jsonData;
        public Dictionary<string, string> map_tips;

        private void Awake()
        {
            // The map is created before loading, so ShowTipsByKey has a dictionary to check.
            map_tips = new Dictionary<string, string>();
            map_tips.Update(jsonData.DeserializeObject<Dictionary<string, string>>());
        }

        public void ShowTips(Vector3 pos, string str)
        {
            if (!tips) return;

            tips.ShowTips(pos, str);
        }

        public void ShowTipsByKey(Vector3 pos, string key)
        {
            if (!tips) return;

            if (map_tips.ContainsKey(key))
            {
                tips.ShowTips(pos, map_tips[key]);
            }
            else
            {
                Debug.Log("没有找到键值:" + key + " 对应的tips");
            }
        }
    }
}
