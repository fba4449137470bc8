/*
 * Effect card that disappears right after it is generated. It frees its grid slot at once, so the
 * board no longer counts it, then deletes itself after 0.2 s. Its merge effect does nothing.
 */
using DG.Tweening;
using EvlaLio.SubGames.Sub2048;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    public class MoneyCard : EffectCard
    {
        public int addMoney = 100;
        public override async void ExcuteGenerateEffect()
        {
            var manager = GameManager.instance;
            var controller = manager.gameController;
            var cardPos = controller.GetCardPos(this);
            if (cardPos != -Vector2Int.one)
            {
                controller.CardArray[cardPos.x][cardPos.y] = null;
            }
            await new WaitForSeconds(0.2f);
            controller.DeleteCard(this);
        }
        public override void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityEngine.Events.UnityAction onMergeEnd, ref UnityEngine.Events.UnityAction onMoveEnd)
        {

        }
    }
}
