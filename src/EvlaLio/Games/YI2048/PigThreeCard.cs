/*
 * Effect card that accepts each NumberCard value at most once. Accepted values go into a shared
 * list kept in the card manager's data. When a merge finds countPig at zero, the list is cleared
 * after movement ends, a level-up runs and the card manager is told the task is finished.
 */
using System.Collections.Generic;
using DG.Tweening;
using EvlaLio.SubGames.Sub2048;

namespace EvlaLio.Games.YI2048
{
    public class PigThreeCard : EffectCard
    {
        /// <summary>
        /// Static, yet backed by the card manager's data, so every pig card shares one list.
        /// </summary>
        public static List<int> mergedValues
        {
            get
            {
                return GameManager.instance.cardManager.data.PigMergedValues;
            }
            set
            {
                GameManager.instance.cardManager.data.PigMergedValues = value;
            }
        }
        /// <summary>
        /// A null or empty list accepts any NumberCard, and other card types are always refused.
        /// For example, after a 2 has been merged, a second 2 is refused.
        /// </summary>
        public override bool CanMergeCard(MergableCard otherCard)
        {
            if (otherCard is NumberCard)
            {
                var numberCard = otherCard as NumberCard;
                if (mergedValues == null || mergedValues.Count == 0)
                {
                    return true;
                }
                if (!mergedValues.Contains(numberCard.mValue))
                {
                    return true;
                }
            }
            return false;
        }
        public override void ExcuteGenerateEffect()
        {

        }

        public override void ExcuteMergeEffect(MergableCard otherCard, ref UnityEngine.Events.UnityAction onMergeEnd, ref UnityEngine.Events.UnityAction onMoveEnd)
        {
            if (otherCard is NumberCard)
            {
                var numberCard = otherCard as NumberCard;
                if (mergedValues == null)
                {
                    mergedValues = new List<int>();
                }
                mergedValues.Add(numberCard.mValue);

                var manager = GameManager.instance.cardManager;
                if (manager.countPig == 0)
                {
                    // Runs after movement, so clearing and levelling up do not disturb the move
                    // still in progress.
                    onMoveEnd += () =>
                    {
                        mergedValues.Clear();
                        levelUp();
                        GameManager.instance.cardManager.OnPigFinished();
                    };
                }
            }
        }
        void levelUp()
        {
            // Passes null because no card triggers this level-up.
            GameManager.instance.Act_LevelUp(null);
        }
    }
}
