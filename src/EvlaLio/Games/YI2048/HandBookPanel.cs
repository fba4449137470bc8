/*
 * Scrolling handbook of HandBookCells laid out horizontally, one every cellSpace units, starting
 * at the manager's level. SetUnlockValueWithoutNotify rebuilds every cell and jumps near the given
 * value. SetUnlockValue unlocks one existing cell with a scroll and notification, and appends a
 * locked cell when the last one is unlocked. All scrolling goes through MoveGridToIndexCard, which
 * tweens the grid's anchored x to -index * cellSpace.
 */
using System.Collections.Generic;
using DG.Tweening;
using EvlaLio.SubGames.Sub2048;
using UnityEngine;
namespace EvlaLio.Games.YI2048
{
    public class HandBookPanel : MonoBehaviour
    {
        private GameManager _manager;
        public GameManager manager
        {
            get
            {
                if (!GameManager.instance)
                {
                    FindObjectOfType<GameManager>().SingletonInit();
                }
                if (!_manager)
                {
                    _manager = GameManager.instance;
                }
                return _manager;
            }
            set
            {
                _manager = value;
            }
        }
        public HandBookCell cell_pre;
        public RectTransform cellGrid;
        public float cellSpace = 268;
        public List<HandBookCell> handBookCells;
        public int MinCardCount = 10;
        public float moveDuration = 0.2f;
        public Ease moveEase;


        public int startValue
        {
            get
            {
                return manager.level;
            }
        }

        public int currentIndex
        {
            get
            {
                // The +1 absorbs float error in the tweened position, for example x = -535.99 with
                // cellSpace 268 gives 536.99 / 268 = 2.0 and still yields index 2.
                return (int)((-cellGrid.anchoredPosition.x + 1) / cellSpace);
            }
        }

        public void Awake()
        {
        }
        /// <summary>
        /// value must lie between the first cell's cardValue and the last one's; index is its
        /// offset from the first cell.
        /// </summary>
        public async void SetUnlockValue(int value)
        {
            var cell_Old = handBookCells[0];
            var index = value - cell_Old.cardValue;
            HandBookCell cell = handBookCells[index];


            // Unlocking the last cell appends a locked cell for value + 1, so a locked entry
            // always follows. For example, first value 1 with ten cells and value 10 gives index 9
            // and a new cell for 11.
            if (index == handBookCells.Count - 1)
            {
                //如果是最后一个,就拓展一个item
                var new_cell = Instantiate(cell_pre, cellGrid);
                handBookCells.Add(new_cell);
                var new_value = value + 1;
                var new_cardData = manager.cardManager.customCardDatas.GetCiycleItem<BigBossCardData>(new_value - 1);
                new_cell.cardData = new_cardData;
                new_cell.icon.sprite = new_cardData.icon;
                new_cell.string_value = NumberCard.GetValueString(new_value);
                new_cell.cardValue = new_value;
                new_cell.level = cell.level + 1;
                new_cell.SetValueWithoutNotify(false);
            }

            // Scrolls so the cell before the unlocked one is at the start, then waits out the
            // tween before unlocking, so the change is seen on screen.
            MoveGridToIndexCard(index - 1);
            await new WaitForSeconds(moveDuration);
            handBookCells[value - cell_Old.cardValue].isUnlocked = true;

        }

        public void SetUnlockValueWithoutNotify(int value)
        {
            foreach (var cell in handBookCells)
            {
                Destroy(cell.gameObject);
            }
            handBookCells.Clear();
            // Builds cells from startValue up to one locked cell past value, at least MinCardCount;
            // e.g. level 1 and value 4 gives 5, raised to 10.
            var generateCount = value + 2 - startValue;
            var count = generateCount > MinCardCount ? generateCount : MinCardCount;
            for (int i = 0; i < count; i++)
            {
                var cell_new = Instantiate(cell_pre, cellGrid);
                handBookCells.Add(cell_new);
                var cellValue = startValue + i;
                var cardData = manager.cardManager.customCardDatas.GetCiycleItem<BigBossCardData>(cellValue - 1);
                cell_new.cardData = cardData;
                cell_new.icon.sprite = cardData.icon;
                cell_new.string_value = NumberCard.GetValueString(cellValue);
                cell_new.level = i + 1;
                cell_new.cardValue = cellValue;
                // Cells up to value are shown unlocked, and the rest are shown locked without
                // firing the unlock event.
                cell_new.SetValueWithoutNotify(cellValue <= value);
            }
            // With level 1 and value 4, this scrolls to index 2.
            MoveGridToIndexCard(value - startValue - 1);
        }
        public void MoveGridToIndexCard(int index)
        {
            // Indexes clamp to the first and the last cell.
            if (index < 0)
            {
                index = 0;
            }
            // With an empty list this clamp gives -1, so the target becomes +cellSpace.
            if (index > handBookCells.Count - 1)
            {
                index = handBookCells.Count - 1;
            }
            DOTween.To(() => cellGrid.anchoredPosition.x, (float x) =>
            {
                cellGrid.anchoredPosition = new Vector2(x, cellGrid.anchoredPosition.y);
            }, -index * cellSpace, moveDuration)
            .SetEase(moveEase);
        }
        /// <summary>
        /// Steps from the position read now, so a press during a tween steps from wherever the grid
        /// currently is.
        /// </summary>
        public void Go_Pre()
        {
            MoveGridToIndexCard(currentIndex - 1);
        }
        public void Go_Next()
        {
            MoveGridToIndexCard(currentIndex + 1);
        }
    }
}
