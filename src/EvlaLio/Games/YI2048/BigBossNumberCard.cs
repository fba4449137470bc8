/*
 * Number card whose look comes from the card manager's BigBossCardData list, chosen by the card's
 * value. When the custom view switches, the value string goes to the board, and the entry at
 * GetCiycleIndex(mValue - 1) is applied.
 */
using DG.Tweening;
using EvlaLio.SubGames.Sub2048;
using UnityEngine;
namespace EvlaLio.Games.YI2048
{
    public class BigBossNumberCard : NumberCard
    {
        public BigBossCardData cardData;
        protected override void SwitchCustom()
        {
            if (showBoard)
            {
                showBoard.valueString = string_value;
            }
            var manager = GameManager.instance.cardManager;
            var cardDatas = manager.customCardDatas;

            // Value 1 maps to position 0 of the list before GetCiycleIndex resolves it.
            ApplyCardData(cardDatas[cardDatas.GetCiycleIndex<BigBossCardData>(mValue - 1)]);
        }

        void ApplyCardData(BigBossCardData cardData)
        {
            this.cardData = cardData;
            showBoard.sprite_icon = cardData.icon_outline;
            showBoard.mainColor = cardData.color;
            showBoard.cardName = cardData.cardName;
            // The GameObject is renamed from value and card name, for example "4 - " followed by
            // the name.
            name = mValue.ToString() + " - " + cardData.cardName;
        }
    }
}
