/*
 * Holds one leaderboard row's name, value and rank, and writes them into its two labels only when
 * Show runs. RefreshData copies the name and value from a RankCellData without redrawing.
 */
using EvlaLio.SubGames.Sub2048;
using TMPro;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// 排行条目卡片的控制脚本
    /// </summary>
    public class RankCell : MonoBehaviour
    {
        public int rank;
        public TMP_Text text_Name;

        public TMP_Text text_Value;

        public GameObject bg_yellow;

        public string companyName;

        public SuperNumber value;

        /// <summary>
        /// Names shorter than 10 characters get the 有限公司 suffix.
        /// </summary>
        public string showName => companyName + (companyName.Length < 10 ? "有限公司" : "");

        public void RefreshData(RankCellData competitor)
        {
            companyName = competitor.companyName;
            value = competitor.dynimcValue;
        }

        public void Show()
        {
            string strRank = rank.ToString();
            // Ranks above 20 display as 99+.
            if (rank > 20)
                strRank = "99+";
            text_Name.text = strRank + ". " + showName;
            text_Value.text = "市值: " + value.ToString();
        }
    }
}
