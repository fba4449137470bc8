/*
 * Holds one province's display name and its city names, keyed by city index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{ 
    [System.Serializable]
    public class Province
    {
        public string province_name;

        //城市字典
        public Dictionary<int, string> city_dic;
    }
}
