/*
 * Maps card templates to integer indices: 0 stands for the basic number card and -1, -2 and so on
 * for effectCards entries, while GetNextCard is left for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.SubGames.Sub2048 {
    public class CardSpawner : MonoBehaviour
    {
        public virtual MergableCard GetNextCard()
        {
            return null;
        }

        public MergableCard basicNumberCard;
        public List<MergableCard> effectCards = new List<MergableCard>();

        public virtual MergableCard GetCard(int index)
        {
            if(index == 0)
            {
                return basicNumberCard;
            }
            else if(index < 0)
            {
                // Index -1 reads effectCards[0], and -2 reads effectCards[1].
                return effectCards[-index-1];
            }
            return null;
        }

        /// <summary>
        /// A number card maps to its exponent. An effect card maps to -(position + 1) of the first
        /// template with the same runtime type. Null and unmatched cards give 0.
        /// </summary>
        public virtual int ConvertCardToIndex(MergableCard card)
        {
            if (card == null)
            {
                return 0;
            }
            else if (card is NumberCard)
            {
                return (card as NumberCard).mValue;
            }
            else
            {
                for (int i = 0; i < effectCards.Count; i++)
                {
                    if (card.GetType() == effectCards[i].GetType())
                    {
                        return -i - 1;
                    }
                }
            }
            return 0;
        }
    }
}
