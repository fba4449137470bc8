/*
 * Both effects do nothing, so merging returns the number card unchanged.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.SubGames.Sub2048 {
    public class LevelUpCard : EffectCard
    {
        public override void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityAction onMergeEnd, ref UnityAction onMoveEnd)
        {
        }
        public override void ExcuteGenerateEffect()
        {
        }
    }
}
