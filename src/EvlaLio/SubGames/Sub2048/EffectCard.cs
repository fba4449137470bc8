/*
 * Base for cards that merge only with number cards; the merge runs the subclass effect on the
 * number card, which survives.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.SubGames.Sub2048 {
    public abstract class EffectCard : MergableCard
    {

        public abstract void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityAction onMergeEnd, ref UnityAction onMoveEnd);
        public abstract void ExcuteGenerateEffect();
        public override MergableCard MergeCard(MergableCard otherCard, ref UnityAction onMergeEnd, ref UnityAction onMoveEnd)
        {
            // The effect runs before the type check, so it also runs for a non-number card, and
            // the result is then null.
            ExcuteMergeEffect(otherCard,ref onMergeEnd, ref onMoveEnd);
            if(otherCard is NumberCard)
            {
                return otherCard;
            }
            return null;
        }
        public override bool CanMergeCard(MergableCard otherCard)
        {
            if (otherCard is NumberCard)
            {
                return true;
            }
            return false;
        }
    }
}
