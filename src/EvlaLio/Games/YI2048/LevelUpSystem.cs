/*
 * Keeps a level and an experience count, measured against a rate tier chosen by weight from
 * levelRates, and mirrors both onto a slider and two labels. Each entry point sets data and then
 * calls CheckLevelUp before ApplyData, so level-up events fire before the display is redrawn
 * against the new tier. AddExp also spawns a floating '+N' text when a prefab is set, and it
 * reports whether a level was gained.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

using TMPro;

using EvlaLio.Plugins.UIEngine;
namespace EvlaLio.Games.YI2048
{
    [Serializable]
    public class LevelData
    {
        public int level;

        public int exp;

        public int rateIndex;

        public int crowCount = 3;
    }
    /// <summary>
    /// 升级系统
    /// </summary>
    public class LevelUpSystem : MonoBehaviour
    {

        public SettingSlider slider;

        public JumpText  pre_jumpText;

        public Transform jumpTextGrid;

        public TMP_Text text_maxValue;

        public TMP_Text text_rate;

        public List<LevelRate> levelRates = new List<LevelRate>();

        public LevelData data = new LevelData();

        /// <summary>
        /// 计算用积分统计
        /// </summary>
        public int sumExp;
        /// <summary>
        /// 当前升级概率
        /// </summary>
        public LevelRate currentRate => levelRates[data.rateIndex];

        /// <summary>
        /// 升级需要的经验值
        /// </summary>
        public int levelUpNeedExp => currentRate.needExp;

        public UnityEvent evt_onLevelUp;

        public UnityEvent<int> evt_onLevelUpValue;

        [Serializable]
        public class LevelRate
        {
            public string rateName;
            public int needExp;
            public int weight;
            public int crowCount;
        }

        public void StartNewGame()
        {
            data = new();
            // Starts on the tier at index 2, so levelRates needs at least three entries.
            data.rateIndex = 2;
            CheckLevelUp();
            ApplyData();
        }

        public void ContinueGame(LevelData data)
        {
            this.data = data;
            CheckLevelUp();
            ApplyData();
        }

        public void ContinueGame(int sumExp)
        {
            LevelData data = new LevelData();
            // Converts an old score total into 400-exp levels: a total of 1250 gives level 3 with
            // 50 exp left.
            data.level = sumExp / 400;
            data.exp = sumExp % 400;
            data.rateIndex = levelRates.GetRandomIndex((item) => item.weight);
            this.data = data;
            Debug.Log("转换一次旧存档");
            CheckLevelUp();
            ApplyData();
        }

        public bool AddExp(int addExp)
        {
            if (pre_jumpText)
            {
                var jump = Instantiate(pre_jumpText, jumpTextGrid);
                jump.text.text = "+" + addExp.ToString();
                jump.StartShow();
            }

            data.exp += addExp;

            bool hasLevelUp = CheckLevelUp();
            ApplyData();
            return hasLevelUp;
        }

        private bool CheckLevelUp()
        {
            // Handles at most one level per call. With a need of 400, adding 900 leaves 500 exp,
            // and that surplus can only level up again on a later call.
            if (data.exp >= levelUpNeedExp)
            {
                #region 数据变化（升级）
                // Subtracts the cost and grants the finished tier's crowCount before rateIndex is
                // rerolled, because levelUpNeedExp and currentRate both read the tier at
                // rateIndex.
                data.exp -= levelUpNeedExp;
                data.level++;
                data.crowCount = currentRate.crowCount;
                data.rateIndex = levelRates.GetRandomIndex((item) => item.weight);
                #endregion

                #region 外部反馈
                evt_onLevelUp.Invoke();
                evt_onLevelUpValue.Invoke(data.level);
                #endregion

                return true;
            }
            return false;
        }

        private void ApplyData()
        {
            slider.minValue = 0;
            slider.maxValue = currentRate.needExp;
            slider.value = data.exp;
            if (text_maxValue)
                text_maxValue.text = currentRate.needExp.ToString();
            if (text_rate)
                text_rate.text = currentRate.rateName;
        }
    }
}
