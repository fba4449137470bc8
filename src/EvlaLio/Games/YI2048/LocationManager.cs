/*
 * Reads the province and city table from the dicJson text in Awake and stores it in the static
 * province_dic, so CompanyName can look names up without a reference to this component. The last
 * GetDic call replaces the table for every reader.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    public class LocationManager : MonoBehaviour
    {
        public string dicJson;

        [HideInInspector, SerializeField]
        private IPLocationUtil _iPLocation;

        public static Dictionary<int, Province> province_dic;

        public IPLocationUtil iPLocation
        {
            get
            {
                if (!_iPLocation) _iPLocation = GetComponentInChildren<IPLocationUtil>();
                return _iPLocation;
            }
            set
            {
                _iPLocation = value;
            }
        }

        private void Awake()
        {
            GetDic();
        }

        public void GetDic()
        {
            province_dic = dicJson.DeserializeObject<Dictionary<int, Province>>();
        }
    }
}
