/*
 * Stores a large number as value times 1000 to the power of unit. Its arithmetic and comparison
 * rest on two forms. Simplify trims value to at most three digits by moving whole thousands into
 * unit, and Complicate expands value to six or more digits by moving units back. Multiplication
 * works on the simplified forms, division and comparison on the expanded ones, and addition and
 * subtraction rescale b to a's unit. Both conversions truncate, so lower digits can be lost. JSON
 * carries only value and unit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.SubGames.Sub2048 {
    using Newtonsoft.Json;
    [System.Serializable]
    public class SuperNumber: IComparer<SuperNumber>,System.IComparable<SuperNumber> 
    {
        public int value;//数位占用前3位
        public int unit;//单位占用后2位

        [JsonIgnore]
        public string string_value
        {
            get
            {
                return ToString();
            }
        }

        [JsonIgnore]
        public SuperNumber simple
        {
            get
            {
                return Simplify();
            }
        }
        [JsonIgnore]
        public SuperNumber complex
        {
            get
            {
                return Complicate();
            }
        }

        /// <summary>
        /// Clamps a negative unit to 0 on the instance itself before formatting.
        /// </summary>
        public override string ToString()
        {
            if(unit<0)
            {
                unit = 0;
            }
            return EIExtension.ToBigBossString(value, unit, 4);
        }

        public int Compare(SuperNumber a, SuperNumber b)
        {
            // Null sorts before any number, and two nulls are equal.
            if (a == null || b == null)
            {
                if (b != null)
                    return -1;
                else if (a != null)
                    return 1;
                else
                    return 0;
            }
            if (a.value == b.value && a.unit == b.unit)
            {
                return 0;
            }
            // A zero b, in any unit, is compared by the sign of a.
            if (b.value == 0)//b为0时无有特例
            {
                return a.value.CompareTo(0);
            }
            var complex_a = a.complex;
            var complex_b = b.complex;
            // The gap in thousands-exponents. Example: a = 2 unit 1 expands to 2000 unit 0 and b =
            // 1500 unit 0, so log10(2000/1500)/3 is about 0.04 and a is larger.
            float part_diff = Mathf.Log10((float)complex_a.value / complex_b.value) / 3 + complex_a.unit - complex_b.unit;
            if (part_diff != 0)
            {

            }
            complex_a.value.CompareTo(complex_b.value);
            if (part_diff > 0)
            {
                return 1;
            }
            return part_diff < 0 ? -1 : 0;
        }

        public int CompareTo(SuperNumber other)
        {
            return Compare(this, other);
        }

        public static float operator /(SuperNumber a,SuperNumber b)
        {
            // A null operand or an exact zero divisor gives 0 instead of throwing. Example: 3 unit
            // 2 divided by 6 unit 1 is 0.5 times 1000, which is 500.
            if(a==null||b==null|| (b.value == 0 && b.unit == 0))
            {
                return 0;
            }  
            return (float)a.value/b.value * Mathf.Pow(1000, (a.unit - b.unit));
        }
        public static SuperNumber operator /(SuperNumber a, int b)
        {
            if(a==null){
                return null;
            }
            // For example, 5 unit 1 expands to 5000 unit 0, and dividing by 2 gives 2500 unit 0,
            // truncated toward zero.
            var expanded = a.complex;
            expanded.value = (int)((float)expanded.value / b);
            // Expands again when the quotient drops below six digits while unit is still above
            // zero.
            return expanded.complex;
        }
        public static SuperNumber operator /(SuperNumber a, float b)
        {
            if (a == null)
            {
                return null;
            }
            var expanded = a.complex;
            float newValue = (int)((float)expanded.value / b);
            expanded.value = (int)newValue;
            return expanded.complex;
        }

        public static SuperNumber operator *(SuperNumber a, SuperNumber b)
        {
            if (a == null || b == null)
            {
                return null;
            }

            // Values of at most three digits keep the product small, but precision is lost. For
            // example, 1500 times 2000 becomes 1 unit 1 times 2 unit 1, which is 2 unit 2 and
            // expands to 2,000,000.
            var simple_a = a.simple;
            var simple_b = b.simple;

            return new SuperNumber() { value = simple_a.value * simple_b.value, unit = simple_a.unit + simple_b.unit }.complex;
        }
        public static SuperNumber operator *(SuperNumber a, int b)
        {
            if (a == null)
            {
                return null;
            }
            var simple = a.simple;
            simple.value = simple.value * b;
            return simple.complex;
        }
        public static SuperNumber operator *(SuperNumber a, float b)
        {
            if (a == null)
            {
                return null;
            }
            var simple_a = a.simple;
            // Factors below 100 in magnitude use the expanded form, so the truncated product keeps
            // more digits; larger factors use the simplified form.
            if (Mathf.Abs(b) < 100f)
            {
                simple_a = a.complex;
            }
            float newValue = simple_a.value * b;
            int new_value = (int)newValue;
            simple_a.value = new_value;

            // A product below 1 with units left shifts down: each pass multiplies the float
            // product by 1000 and lowers unit by one. The result is returned without expanding.
            while(simple_a.unit > 0 && newValue < 1)
            {
                newValue *= 1000;
                new_value = (int)newValue;
                simple_a.value = new_value;
                simple_a.unit-=1;
            }
            return simple_a;
    }

        public static SuperNumber operator +(SuperNumber a, SuperNumber b)
        {
            if (a == null || b == null)
            {
                // Null on either side returns the other operand itself, not a copy.
                if (b != null)
                    return b;
                else if (a != null)
                    return a;
                else
                    return null;
            }
            // The result keeps a's unit, and b is scaled to it. Example: 2 unit 0 + 3 unit 1 gives
            // 3002 unit 0. A sum past the int range moves up one unit per 1000.
            return Fit(a.value + b.value * System.Math.Pow(1000, b.unit - a.unit), a.unit);

        }
        public static SuperNumber operator -(SuperNumber a, SuperNumber b)
        {
            if (a == null || b == null)
            {
                if (b != null)
                    return b;
                else if (a != null)
                    return a;
                else
                    return null;
            }

            // b is expressed in a's unit before subtracting, the same way as for addition.
            return Fit(a.value - b.value * System.Math.Pow(1000, b.unit - a.unit), a.unit);
        }

        static SuperNumber Fit(double value, int unit)
        {
            // For example, 3,000,000,000 unit 0 exceeds int.MaxValue and becomes 3,000,000 unit 1;
            // any fraction left is truncated.
            while (System.Math.Abs(value) > int.MaxValue)
            {
                value /= 1000;
                unit++;
            }
            return new SuperNumber() { value = (int)value, unit = unit };
        }

        public SuperNumber Simplify()
        {
            SuperNumber simpleNumber = new SuperNumber() { value = value, unit = unit };
            int finalLength = simpleNumber.value.ToString().Length;
            bool minus_value = value < 0;
            if (minus_value)
            {
                finalLength--;
            }
            // Each pass keeps all but the last three digits: 1234567 unit 0 becomes 1234 unit 1,
            // then 1 unit 2, and dropped digits are cut rather than rounded.
            while (finalLength > 3)
            {
                finalLength -= 3;
                // For a negative value the substring takes one more character, so the minus sign
                // stays in front.
                string remainString = simpleNumber.value.ToString().Substring(0, finalLength + (minus_value ? 1 : 0));
                try
                {
                    simpleNumber.value = int.Parse(remainString);
                }
                catch (System.Exception)
                {
                    Debug.Log("解码错误,错误字符串,原:" + simpleNumber.value);
                    Debug.Log("解码错误,错误字符串:" + remainString);
                    throw;
                }
                simpleNumber.unit++;
            }
            return simpleNumber;
        }

        public SuperNumber Complicate()
        {
            SuperNumber ComplicatedNumber = new SuperNumber() { value = value, unit = unit }; ;
            int finalLength = ComplicatedNumber.value.ToString().Length;
            // finalLength is counted rather than re-measured: 5 unit 2 becomes 5000 unit 1, then
            // 5,000,000 unit 0. The loop also stops once unit reaches 0.
            while (ComplicatedNumber.unit > 0 && finalLength < 6)
            {
                finalLength += 3;
                ComplicatedNumber.value *= 1000;
                ComplicatedNumber.unit--;
            }
            return ComplicatedNumber;
        }
    }
}
