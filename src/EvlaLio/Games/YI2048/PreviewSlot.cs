/*
 * Shows the card name of a ShowBoard in a text field. The getter searches the children for a board
 * when none is cached, and assigning a board refreshes the text.
 */
using UnityEngine;
using TMPro;
using EvlaLio.SubGames.Sub2048;

namespace EvlaLio.Games.YI2048
{
    public class PreviewSlot : MonoBehaviour
    {
        public Transform slot;
        public TMP_Text text_cardName;
        private ShowBoard _valueBorad;
        public ShowBoard valueBorad
        {
            get { if (!_valueBorad) { _valueBorad = GetComponentInChildren<ShowBoard>(); Show(); } return _valueBorad; }
            set { _valueBorad = value; Show(); }
        }

        void Update()
        {
            // Reading the getter each frame retries the child lookup until a board is found.
            if (valueBorad) { }
        }

        public void Show()
        {
            if (text_cardName && _valueBorad)
            {
                text_cardName.text = _valueBorad.cardName;
            }
        }
    }
}
