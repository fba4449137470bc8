/*
 * Tracks a total experience value and derives a level from it with a quadratic cost curve: level 1
 * costs basicExp and each later level costs addedExp more, so the defaults give levels costing
 * 800, 1800, 2800 and so on. Writes go through the sumExp setter, which also tweens sumExp_Smooth
 * for animated display. currentLevel and currentExp read the exact total, while
 * currentExp_nomalized_smooth reads the smoothed one.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace EvlaLio.ExpAPI
{
    [Serializable]
    public class EILevelHandler
    {
        public int sumExp
        {
            get => _sumExp;
            // Each assignment stores the exact total first, so level queries see it at once, then
            // starts a 0.2 second DOTween tween of sumExp_Smooth toward it.
            set
            {
                _sumExp = value;
                DOTween.To(() =>
                {
                    return sumExp_Smooth;
                }, (x) =>
                {
                    sumExp_Smooth = x;
                }, _sumExp, 0.2f);
            }
        }

        public int sumExp_Smooth { get; private set; }
        public int currentLevel => GetLevelFromExp(_sumExp);

        /// <summary>
        /// Experience inside the current level: with the defaults and a total of 1000, the level is
        /// 2 and S(1) is 800, giving 200.
        /// </summary>
        public int currentExp => _sumExp - GetSummationExpFormLevel(currentLevel - 1);
        public float currentExp_nomalized_smooth
        {
            get
            {
                int currentLevel = GetLevelFromExp(sumExp_Smooth);
                Vector2Int range = GetLevelRange(currentLevel);
                int Start = range.x;
                int End = range.y;
                float res = 0;
                // An empty range, as for level 0 reached by a negative total, reports 1 instead of
                // dividing by zero.
                if (Start == End)
                {
                    res = 1;
                }
                else
                {
                    // Example: a smoothed 1000 in level 2's range (800, 2600) gives 200 / 1800,
                    // about 0.11.
                    res = ((float)sumExp_Smooth - Start) / (End - Start);
                }
                return res;
            }
        }

        public Vector2Int currentLevelRange => GetLevelRange(currentLevel);

        public int basicExp = 800;
        public int addedExp = 1000;
        public Vector2Int GetLevelRange(int level)
        {
            Vector2Int res = Vector2Int.zero;
            res.y = GetSummationExpFormLevel(level);
            if (level - 1 == 0)
            {
                res.x = 0;
            }
            else
            {
                res.x = GetSummationExpFormLevel(level - 1);
            }
            return res;
        }

        public int GetLevelFromExp(int sumExp)
        {
            float a = 0.5f * addedExp;
            float b = basicExp - addedExp * 0.5f;
            int c = -sumExp;
            // Positive root of 0.5*addedExp*L² + (basicExp - addedExp/2)*L - sumExp = 0,
            // truncated, plus 1. With the defaults, 799 gives 0.999 and level 1, and 800 gives
            // exactly 1 and level 2.
            return (int)(((-b + Mathf.Pow(b * b - 4 * a * c, 0.5f))) / (2 * a)) + 1;
        }

        private int GetSummationExpFormLevel(int level)
        {
            if (level < 1)
                return 0;
            // Total needed to finish the given level, or 0 for level 0 or below; the defaults give
            // 800 for level 1 and 2600 for level 2.
            return (int)(0.5f * addedExp * level * level + (basicExp - addedExp * 0.5f) * level);
        }

        public ExpType type;

        private int _sumExp;


        public void SetExp_WithoutNotice(int sumExp)
        {
            this.sumExp = sumExp;
            // Snapping the smooth value after the setter stops the display from animating.
            sumExp_Smooth = sumExp;
        }

        public void SetExp(int sumExp)
        {
            this.sumExp = sumExp;

        }

        public void SetExp_WithoutNotice(int level, int exp)
        {
            // Level 2 with 200 inside it gives 800 + 200 = 1000.
            int sumExp = GetSummationExpFormLevel(level - 1) + exp;
            SetExp_WithoutNotice(sumExp);
        }
        public void AddExp(int addExp)
        {
            this.sumExp += addExp;
        }

        public enum ExpType
        {
            Linear,
            LinearMulti,
            Exponential,

        }
    }


}
