/*
 * Merged into a number card, raises its exponent by one, doubling its number, and defers the
 * redraw to the end of the move.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.SubGames.Sub2048 {
    public class DoubleCard : EffectCard
    {
        public override void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityAction onMergeEnd, ref UnityAction onMoveEnd)
        {
            if (TriggerCard is NumberCard)
            {
                var numberCard = TriggerCard as NumberCard;
                numberCard.DoubleValue();
                onMoveEnd += delegate {
                    try
                    {
                        numberCard?.Show();
                    }
                    catch (System.Exception)
                    {
                        Debug.Log("回调里的物体已经被删除");
                    }
   
                };
            }
        }
        public override void ExcuteGenerateEffect()
        {
        }
    }
}
