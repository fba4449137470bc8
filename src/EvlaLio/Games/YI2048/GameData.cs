/*
 * GameData is a serializable snapshot of one game's state: counters, card and undo data, rank data
 * and the player's company name. CompanyName keeps only a province index, a city index and mName
 * in JSON. Its JsonIgnore getters turn those indexes into names through the static
 * LocationManager.province_dic, falling back to province 11 and city 1 when an index is missing.
 * The lookups need that dictionary to be loaded first. Until then, pv and the name getters return
 * null and ToString returns an empty string.
 */
using System.Collections.Generic;
using UnityEngine;
using EvlaLio.SubGames.Sub2048;
using Newtonsoft.Json;

namespace EvlaLio.Games.YI2048
{
    [System.Serializable]
    public class GameData
    {
        public GameData() { }

        public GameModel gameModel;

        public int satisfaction;

        public int investorCount;

        public int combinedLevel;

        public int unLockValue;

        public int sumExp;
        
        public LevelData levelData;

        public int operationCount;

        public int[][] convertedCardArray;

        /// <summary>
        /// These sub-objects are created with the instance, so a new or deserialized GameData has
        /// them even when the JSON omits them. levelData, undoDatas and convertedCardArray stay
        /// null until something assigns them.
        /// </summary>
        public CardManagerData cardManagerData = new CardManagerData();

        public CompanyName companyName = new CompanyName();

        public SuperNumber lastMonth_mv = new SuperNumber();

        public SuperNumber lastYear_mv = new SuperNumber();

        public RankData rankData = new RankData();

        public List<GameController2048.UndoData> undoDatas;
    }

    [System.Serializable]
    public class CompanyName
    {
        /// <summary>
        /// 省区序号
        /// </summary>
        public int province = 11;

        /// <summary>
        /// 所在省内城市的序号
        /// </summary>
        public int city = 1;

        /// <summary>
        /// 完整公司名称多项注意！
        /// </summary>
        public string mName;

        /// <summary>
        /// Derived from the province index on each read and kept out of JSON, so only the indexes
        /// are saved.
        /// </summary>
        [JsonIgnore]
        public Province pv
        {
            get
            {
                if (LocationManager.province_dic == null || LocationManager.province_dic.Count == 0)
                {
                    return null;
                }

                int provinceIndex = province;
                if (!LocationManager.province_dic.ContainsKey(provinceIndex))
                {
                    // An index missing from the table, such as 99, is read as 11. Key 11 must
                    // itself be in the table, or the dictionary indexer throws.
                    provinceIndex = 11;
                }
                return LocationManager.province_dic[provinceIndex];
            }
        }

        [JsonIgnore]
        public string string_pv
        {
            get
            {
                if (pv == null)
                {
                    return null;
                }
                return pv.province_name;
            }
        }

        [JsonIgnore]
        public string string_ct
        {
            get
            {
                if (pv == null)
                {
                    return null;
                }
                // Same fallback as pv, on the city table of the resolved province: a missing city
                // index is read as 1.
                int cityIndex = city;
                if (!pv.city_dic.ContainsKey(cityIndex))
                {
                    cityIndex = 1;
                }
                return pv.city_dic[cityIndex];
            }
        }

        /// <summary>
        /// 公司全称，也是多语言注意点3
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (LocationManager.province_dic == null || LocationManager.province_dic.Count == 0)
            {
                return "";
            }

            string suffix = "有限公司";
            // The empty-dictionary check above means pv is not null here. For example, province
            // name P, city name C and mName M give "PCM" plus the suffix.
            string string_location = pv.province_name + string_ct;
            // The order is province name, city name, mName, then the fixed suffix.
            return string_location + mName + suffix;
        }
    }
}
