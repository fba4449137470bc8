/*
 * Effect card that triggers a level-up when generated. It waits one frame, frees its grid slot,
 * waits one move duration and then passes itself to the manager's Act_LevelUp. Its merge effect
 * does nothing.
 */
using EvlaLio.SubGames.Sub2048;
using UnityEngine;
namespace EvlaLio.Games.YI2048
{
    public class LevelUpCard : EffectCard
    {
        public override async void ExcuteGenerateEffect()
        {
            await new WaitForEndOfFrame(); // 等待卡片创建

            var manager = GameManager.instance;
            var controller = manager.gameController;
            var cardPos = controller.GetCardPos(this);
            if (cardPos != -Vector2Int.one)
            {
                controller.CardArray[cardPos.x][cardPos.y] = null;
            }
            // Waiting controller.moveDuration lets the current move animation finish before the
            // level-up.
            await new WaitForSeconds(controller.moveDuration);
            manager.Act_LevelUp(this);
        }
        public override void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityEngine.Events.UnityAction onMergeEnd, ref UnityEngine.Events.UnityAction onMoveEnd)
        {

        }
    }
}
