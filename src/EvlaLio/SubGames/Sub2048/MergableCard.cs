/*
 * Base for board cards. It caches the card's RectTransform and child ShowBoard, places or tweens
 * the card to world positions, and declares the merge contract. Cards sort with number cards
 * ordered by exponent and above every other card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using System;

namespace EvlaLio.SubGames.Sub2048
{
    public abstract class MergableCard : MonoBehaviour, IComparable<MergableCard>, IComparer<MergableCard>
    {
        [HideInInspector]
        [SerializeField]
        ShowBoard _showBoard;
        /// <summary>
        /// Found among the children on first access; NumberCard replaces it through the setter when
        /// it spawns a new board prefab.
        /// </summary>
        public ShowBoard showBoard { get { if (!_showBoard) { _showBoard = GetComponentInChildren<ShowBoard>(); }return _showBoard; } set => _showBoard = value; }
        RectTransform _rectTr;
        RectTransform rectTr { get { if (!_rectTr) { _rectTr = GetComponent<RectTransform>(); }return _rectTr; } set => _rectTr = value; }
        public static float defualtDuration = 0.2f;
        public void SetPosition(Vector3 worldPosition)
        {
            rectTr.position = worldPosition;
        }
        public void SetPosition(RectTransform posTr)
        {
            SetPosition(posTr.position);
        }
        public void MovePosition(Vector3 worldPosition,float duration)
        {
            // A DOTween move with linear easing; the overload without a duration uses
            // defualtDuration, 0.2 seconds.
            rectTr.DOMove(worldPosition, duration).SetEase(Ease.Linear);
        } 
        public void MovePosition(Vector3 worldPosition)
        {
            MovePosition(worldPosition, defualtDuration);
        }

        public abstract bool CanMergeCard(MergableCard otherCard);
        /// <summary>
        /// Returns the surviving card, or null when no merge happens. The shown subclasses append
        /// their redraw to onMoveEnd so it runs after the move.
        /// </summary>
        public abstract MergableCard MergeCard(MergableCard otherCard,ref UnityAction onMergeEnd, ref UnityAction onMoveEnd);
        public int Compare(MergableCard x, MergableCard y)
        {
            var xNumberCard = x as NumberCard;
            var yNumberCard = y as NumberCard;
            int result = 0;
            if (xNumberCard)
            {
                if (yNumberCard)
                {
                    result = xNumberCard.mValue.CompareTo(yNumberCard.mValue);
                }
                else
                {
                    result = 1;
                }
            }
            else
            {
                // Two non-number cards compare equal, and a non-number card sorts below any number
                // card.
                result = yNumberCard ? -1 : 0;
            }
            return result;
        }
        public int CompareTo(MergableCard other)
        {
            return Compare(this,other);
        }
    }
}
