/*
 * Holds an exponent mValue, so the card's number is 2 to that power. Merging two cards with equal
 * exponents raises the survivor's exponent by one and defers the redraw to the move-end callback.
 * For display, the exponent is split into unitPart, one per ten exponent steps, plus a remainder,
 * which gives short labels such as 32k. Show updates the text and the board by displayMode.
 * SetValue changes state only, so callers pair it with Show, either directly or through
 * SetValue_Instance or SetValue_Action.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;


namespace EvlaLio.SubGames.Sub2048 {
    using TMPro;

    public class NumberCard : MergableCard
    {
        public enum DisplayMode
        {
            ShowBoradData,
            Prefab,
            Custom
        }
        public DisplayMode displayMode = DisplayMode.Prefab;


        public bool useAutoUnit = true;
        static public string[] units = { "", "K", "M", "G", "T", "P", "E", "Z", "Y", "B", "N", "D" };


        public List<ShowBoard> valueBorads;
        public List<Color> colors;
        public Transform boradRoot;
        public TMP_Text numberText;

        public int mValue;
        public int unitPart;
        /// <summary>
        /// The remainder once ten per unit is taken out: mValue 15 with unitPart 1 gives 5.
        /// </summary>
        public int mvaluePart { get { return mValue - unitPart * 10; } }

        public int number { get { return (int)Mathf.Pow(2, mValue); } }

        public string string_value
        {
            get
            {
                if (unitPart < 0) return "符号不能小于0";
                return GetValueString(mvaluePart, unitPart);
            }
        }
        
        public override MergableCard MergeCard(MergableCard otherCard, ref UnityAction onMergeEnd, ref UnityAction onMoveEnd)
        {
            // Does not depend on CanMergeCard being called first, since unequal exponents or a
            // non-number card return null here.
            if (otherCard is NumberCard)
            {
                NumberCard numberCard = otherCard as NumberCard;
                if (this.mValue == numberCard.mValue)
                {
                    if(this!=null)
                    {
                        // The value changes now, while the text and board refresh only when
                        // onMoveEnd runs.
                        DoubleValue();
                    }
                    onMoveEnd += delegate
                    { 
                        // The card may be destroyed before the callback runs, so the exception is
                        // logged and not rethrown.
                        try
                        {
                            Show();
                        }
                        catch(System.Exception)
                        {
                            Debug.Log("回调里的物体已经被删除");
                        }
                        
                    };
                    return this;
                }
            }
            return null;
        }


        public override bool CanMergeCard(MergableCard otherCard) 
        {
            if (otherCard is NumberCard)
            {
                NumberCard numberCard = otherCard as NumberCard;
                return this.mValue == numberCard.mValue;
            }
            return false;
        }

        void SwitchShowBorad()
        {
            if (showBoard)
            {
                Destroy(showBoard.gameObject);
            }
            // Prefabs cycle by exponent: with 4 prefabs, mValue 1 and mValue 5 both use the first.
            // The old board is destroyed first so only one stays under boradRoot.
            showBoard = Instantiate(valueBorads[(mValue - 1) % valueBorads.Count], boradRoot);
            showBoard.valueString = string_value;
        }
        void SwitchShowBoradData()
        {
            if (showBoard)
            {
                // Colors cycle the same way, by mValue - 1 modulo the count.
                showBoard.mainColor = colors[(mValue - 1) % colors.Count];
                showBoard.valueString = string_value;
            }
        }
        /// <summary>
        /// An empty hook that subclasses fill in for DisplayMode.Custom.
        /// </summary>
        protected virtual void SwitchCustom()
        {

        }
        public virtual void SetValue(int value)
        {
            mValue = value;
            // With useAutoUnit off, unitPart keeps its previous value, so the label split stays as
            // set.
            if(useAutoUnit)
            {
                unitPart = GetUnitPart(value);
            }
        }
        public virtual void Show()
        {
            //若文本框 value 刷新值
            if (numberText)
            {
                // The text shows the full number, not the unit label: mValue 15 shows 32768.
                numberText.text = number.ToString();
            }



            switch (displayMode)
            {
                case DisplayMode.ShowBoradData:
                    SwitchShowBoradData();
                    break;
                case DisplayMode.Prefab:
                    SwitchShowBorad();
                    break;
                case DisplayMode.Custom:
                    SwitchCustom();
                    break;
                default:
                    break;
            }
        }
        public virtual void SetValue_Instance(int value)
        {
            SetValue(value);
            Show();
        }

        public virtual UnityAction SetValue_Action(int value)
        {
            SetValue(value);
            // Returns Show without calling it, so the caller decides when the new value appears.
            return Show;
        }


        public void DoubleValue()
        {
            // Incrementing the exponent doubles the number, and SetValue recomputes unitPart for
            // the new exponent.
            SetValue(++mValue);
        }


        public static string GetValueString(int value)
        {
            // For example, 15 splits into unit part 1 and remainder 5, which gives 32k.
            int unitPart = GetUnitPart(value);
            return GetValueString(value - unitPart * 10, unitPart);
        }

        public static string GetValueString(int valuePart, int unitPart)
        {
            int shownValue = (int)Mathf.Pow(2, valuePart);
            SuperNumber superNumber = new SuperNumber();
            superNumber.value = shownValue;
            superNumber.unit = unitPart;
            // This local list shadows the static units. Indices beyond it go to ToAlphabetNumber,
            // offset by alphabetCount + 1 = 27.
            string[] units = { "", "k", "m", "b", "t" };
            int index = unitPart;
            string unit = null;
            int alphabetCount = 26;
            // Unit parts 0 to 4 use the local list: exponent 25 splits into 2 and 5 and shows 32m.
            if (index < units.Length)
            {
                unit = units[index];
            }
            else
            {
                unit = EIExtension.ToAlphabetNumber(index - units.Length + (alphabetCount + 1), false);
            }
            return shownValue.ToString() + unit;
        }


        /// <summary>
        /// Exponents below 14 stay unsplit, so 8192 shows in full. From 14 on, ten steps make one
        /// unit: 14 gives 16k, and 29 gives unit 2 with remainder 9, so 512m.
        /// </summary>
        public static int GetUnitPart(int value)
        {
            int unitPart = 0;
            if (value < 14)
            {
                unitPart = 0;
            }
            else
            {
                unitPart = value / 10;
            }
            return unitPart;
        }
    }



    
}
