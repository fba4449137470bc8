/*
 * Effect card that doubles a NumberCard merged into it. When the card manager's countCrow is zero
 * at that moment, it shows the finishing comment. The generate effect does nothing.
 */
using System;
using EvlaLio.SubGames.Sub2048;
using UnityEngine;
using UnityEngine.Events;
namespace EvlaLio.Games.YI2048
{
    public class CrowCard : EffectCard
    {
        public override void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityEngine.Events.UnityAction onMergeEnd, ref UnityEngine.Events.UnityAction onMoveEnd)
        {
            if (TriggerCard is NumberCard)
            {
                var numberCard = TriggerCard as NumberCard;
                numberCard.DoubleValue();
                var manager = GameManager.instance.cardManager;
                Debug.Log("牛牛卡合成");
                if (manager && manager.countCrow == 0)
                {
                    Debug.Log("牛牛卡完成任务");
                    manager.ShowComment_CrowFinish();
                }
                // onMoveEnd is passed by ref, so the appended callback reaches the caller and
                // redraws the card after movement ends.
                onMoveEnd += () =>
                {
                    // The card may have been destroyed before the callback runs, so the exception
                    // is caught and only logged.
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
