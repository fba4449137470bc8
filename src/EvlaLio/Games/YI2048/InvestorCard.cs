/*
 * Effect card that removes itself as soon as it is generated. It clears its slot in the
 * controller's CardArray at once, when a position is found, then deletes itself after 0.2 s. Its
 * merge effect does nothing.
 */
using EvlaLio.SubGames.Sub2048;
using DG.Tweening;
using UnityEngine;
namespace EvlaLio.Games.YI2048
{
    public class InvestorCard : EffectCard
    {
        public int addInvestorCount = 1;
        public override async void ExcuteGenerateEffect()
        {
            var manager = GameManager.instance;
            var controller = manager.gameController;
            var cardPos = controller.GetCardPos(this);
            // GetCardPos returns -Vector2Int.one when the card is not on the grid.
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
