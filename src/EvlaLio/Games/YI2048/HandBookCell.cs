/*
 * One handbook entry that shows a card's icon, name, value and level when unlocked, or a black
 * icon and question marks when locked. Both ways of setting the lock state redraw the cell, but
 * each fires a different event.
 */
using EvlaLio.SubGames.Sub2048;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace EvlaLio.Games.YI2048
{
    public class HandBookCell : MonoBehaviour
    {
        public BigBossCardData cardData;
        [SerializeField]
        public Image icon;
        [SerializeField]
        public TMP_Text text_name;
        [SerializeField]
        public TMP_Text text_value;
        [SerializeField]
        public TMP_Text text_level;
        public bool _isUnlocked = false;
        public int cardValue = 0;
        public int level = 0;
        public string string_value;
        public string string_level
        {
            get
            {
                // Built from cardValue, not from level.
                return "p" + cardValue.ToString();
            }
        }
        public UnityEvent evt_OnUnlocked;
        /// <summary>
        /// Setting this redraws the cell and fires evt_isUnlockChanged.
        /// </summary>
        public bool isUnlocked
        {
            get
            {
                return _isUnlocked;
            }
            set
            {
                _isUnlocked = value;
                ShowUnlock(_isUnlocked);
                evt_isUnlockChanged.Invoke(value);
            }
        }
        /// <summary>
        /// Redraws like the isUnlocked setter, but fires evt_isUnlockChanged_Instance instead.
        /// </summary>
        public void SetValueWithoutNotify(bool value)
        {
            _isUnlocked = value;
            ShowUnlock(_isUnlocked);
            evt_isUnlockChanged_Instance.Invoke(value);
        }
        public UnityEvent<bool> evt_isUnlockChanged;
        public UnityEvent<bool> evt_isUnlockChanged_Instance;
        public void ShowUnlock()
        {
            ShowUnlock(isUnlocked);
        }

        public void ShowUnlock(bool value)
        {
            icon.color = value ? Color.white : Color.black;
            // cardData is read only on the unlocked branch, so a locked cell can be drawn without
            // card data.
            text_name.text = value ? cardData.cardName : "???";
            text_value.text = value ? string_value : "???";
            text_level.text = value ? string_level : "??";
        }



    }
}
