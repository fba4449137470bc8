/*
 * Extension methods for a Unity project. They switch GameObjects and components on and off, singly
 * or as lists where one item is shown and the rest hidden. They filter, map and pick from lists,
 * arrays and dictionaries by cyclic, clamped, random or weighted index. They also cover
 * transforms, angle and range math, short number strings with unit suffixes, EventTrigger wiring,
 * JSON and binary copies, hex colors and random GB2312 text. The generic MonoBehaviour list
 * methods look at the first item and hand the whole list to the IPickable or GameObject overload.
 * Every weighted pick over a delegate ends in GetWeightsRandomIndex, all LinerTo overloads end in
 * the five-range one, and the number formatters use ToUnit or ToAlphabetNumber for their suffixes.
 * The only shared state is the readonly bitUnit table.
 */
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace EvlaLio
{
    /// <summary>
    /// A static class with no instance state; its one field is the readonly suffix table used by
    /// the int ToMoneyString.
    /// </summary>
    public static class EIExtension
    {
        #region ActiveObject

        /// <summary>
        /// Calls SetActive only when the object's own flag would change. activeSelf ignores the
        /// parents, so an object under an inactive parent still counts as active here and is left
        /// alone.
        /// </summary>
        public static void SetActiveEI(this GameObject go, bool isActive)
        {
            if (go.activeSelf != isActive)
            {
                go.SetActive(isActive);
            }
        }

        /// <summary>
        /// The same check as the GameObject overload, applied to the GameObject the component sits
        /// on.
        /// </summary>
        public static void SetActiveEI<T>(this T go, bool isActive) where T : MonoBehaviour
        {
            if (go.gameObject.activeSelf != isActive)
            {
                go.gameObject.SetActive(isActive);
            }
        }
        /// <summary>
        /// Unlike the EI variants, this calls SetActive every time, even when the state is already
        /// the requested one.
        /// </summary>
        public static void SetActive<T>(this T go, bool isActive) where T : MonoBehaviour
        {
            go.gameObject.SetActive(isActive);
        }
        /// <summary>
        /// Turns a component list into either IPickable or GameObject form, picks the entry at
        /// index through the matching overload, and maps the result back to T.
        /// </summary>
        public static T PickOneObjectInlistAt<T>(this List<T> TargetList, int index, bool ActiveTarget = true, bool AutoCircle = true) where T : MonoBehaviour
        {
            if (TargetList == null || TargetList.Count == 0)
            {
                return null;
            }

            // Only the first item decides the path. If it has an IPickable, every item is looked
            // up that way, and items without one become null entries that the IPickable overload
            // skips.
            if (TargetList[0].GetComponent<IPickable>() != null)
            {
                List<IPickable> pickables = new List<IPickable>();
                foreach (var item in TargetList)
                {
                    pickables.Add(item.GetComponent<IPickable>());
                }
                // The result is the IPickable component cast with as, so it comes back non-null
                // only when that component is itself a T.
                return PickOneObjectInlistAt(pickables, index, ActiveTarget, AutoCircle) as T;
            }
            else
            {
                List<GameObject> gameObjects = new List<GameObject>();
                foreach (var item in TargetList)
                {
                    gameObjects.Add(item.gameObject);
                }
                // If nothing could be picked, the call before GetComponent returns null, and so does
                // this one.
                return PickOneObjectInlistAt(gameObjects, index, ActiveTarget, AutoCircle)?.GetComponent<T>();
            }
        }

        /// <summary>
        /// Sets every live object to the opposite of ActiveTarget and then sets the picked one to
        /// ActiveTarget. With the defaults this shows one object and hides the rest; with
        /// ActiveTarget false it hides one and shows the rest.
        /// </summary>
        public static GameObject PickOneObjectInlistAt(this List<GameObject> TargetList, int index, bool ActiveTarget = true, bool AutoCircle = true)
        {
            if (TargetList == null || TargetList.Count == 0)
            {
                return null;
            }
            // An out-of-range index either gives null (AutoCircle false) or wraps around the list
            // (AutoCircle true).
            if (index < 0 || index >= TargetList.Count)
            {
                if (!AutoCircle)
                {
                    return null;
                }
                else
                {
                    // Wraps any length either way. With Count 3, index -4 becomes 2 and index 7
                    // becomes 1.
                    index = (index % TargetList.Count + TargetList.Count) % TargetList.Count;
                }
            }
            // Starts from the first entry, so if the entry at index is null or destroyed, the
            // first entry is the one switched and returned.
            GameObject picked = TargetList[0];
            int i = 0;
            foreach (var go in TargetList)
            {
                // Unity's bool conversion is false for destroyed objects as well as null, so those
                // are neither toggled nor picked.
                if (go)
                {
                    go.gameObject.SetActive(!ActiveTarget);
                    // i counts every slot, null ones included, so index refers to the position in
                    // the list and not among live objects.
                    if (i == index)
                    {
                        picked = go;
                    }
                }
                i++;

            }
            // This runs after the loop, so the picked object ends with ActiveTarget even though
            // the loop first gave it the opposite state.
            picked.gameObject.SetActive(ActiveTarget);
            return picked;
        }
        /// <summary>
        /// Mirrors the GameObject overload through IPickable.SetActive. The check here is a plain
        /// C# null test, so only null entries, such as items without an IPickable, are skipped.
        /// </summary>
        public static IPickable PickOneObjectInlistAt(this List<IPickable> TargetList, int index, bool ActiveTarget = true, bool AutoCircle = true)
        {
            if (TargetList == null || TargetList.Count == 0)
            {
                return null;
            }
            if (index < 0 || index >= TargetList.Count)
            {
                if (!AutoCircle)
                {
                    return null;
                }
                else
                {
                    // Count 4, index -6 gives (-6 % 4 + 4) % 4 = 2.
                    index = (index % TargetList.Count + TargetList.Count) % TargetList.Count; ;
                }
            }
            IPickable picked = TargetList[0];
            int i = 0;
            foreach (var pickable in TargetList)
            {
                if (pickable != null)
                {
                    // Every non-null entry first gets the opposite state; the picked one is
                    // switched back after the loop.
                    pickable.SetActive(!ActiveTarget);
                    if (i == index)
                    {
                        picked = pickable;
                    }

                }
                i++;

            }
            picked.SetActive(ActiveTarget);
            return picked;
        }
        /// <summary>
        /// 全都显示/隐藏
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="TargetList"></param>
        /// <param name="ActiveTarget"></param>
        public static void SetActiveAll<T>(this List<T> TargetList, bool ActiveTarget = false) where T : MonoBehaviour
        {
            if (TargetList == null || TargetList.Count == 0)
            {
                return;
            }
            // As in PickOneObjectInlistAt, only the first item decides whether the list is
            // switched through IPickable or through the GameObjects.
            if (TargetList[0].GetComponent<IPickable>() != null)
            {
                List<IPickable> pickables = new List<IPickable>();
                foreach (var item in TargetList)
                {
                    pickables.Add(item.GetComponent<IPickable>());
                }
                SetActiveAll(pickables, ActiveTarget);
            }
            else
            {
                List<GameObject> gameObjects = new List<GameObject>();
                foreach (var item in TargetList)
                {
                    gameObjects.Add(item.gameObject);
                }
                SetActiveAll(gameObjects, ActiveTarget);
            }
        }
        /// <summary>
        /// 全都显示/隐藏
        /// </summary>
        /// <param name="TargetList"></param>
        /// <param name="ActiveTarget"></param>
        public static void SetActiveAll(this List<GameObject> TargetList, bool ActiveTarget = false)
        {
            if (TargetList == null || TargetList.Count == 0)
            {
                return;
            }
            foreach (var go in TargetList)
            {
                // Each GameObject is set directly. The default ActiveTarget of false means a call
                // with no second argument hides the whole list.
                go.SetActive(ActiveTarget);
            }
        }
        /// <summary>
        /// 全都显示/隐藏
        /// </summary>
        /// <param name="Pickables"></param>
        /// <param name="ActiveTarget"></param>
        public static void SetActiveAll(this List<IPickable> TargetList, bool ActiveTarget = false)
        {
            if (TargetList == null || TargetList.Count == 0)
            {
                return;
            }
            // Null entries (items without an IPickable) are skipped, as in PickOneObjectInlistAt.
            foreach (var pickable in TargetList)
            {
                pickable?.SetActive(ActiveTarget);
            }
        }

        /// <summary>
        /// A new list of the same items as IPickable. A null or empty list gives null.
        /// </summary>
        public static List<IPickable> ToIPickables<T>(this List<T> TargetList) where T : IPickable
        {
            if (TargetList == null || TargetList.Count == 0)
            {
                return null;
            }
            return TargetList.ConvertAll(item => (IPickable)item);
        }


        /// <summary>
        /// 全都显示/隐藏
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="TargetList"></param>
        /// <param name="ActiveTarget"></param>
        public static void SetAllObjectTo<T>(this List<T> TargetList, bool ActiveTarget = true) where T : MonoBehaviour
        {
            // Destroyed or null items are skipped by Unity's bool conversion. This method defaults
            // to showing (true), unlike SetActiveAll, which defaults to hiding.
            foreach (var item in TargetList)
            {
                if (item)
                {
                    item.gameObject.SetActive(ActiveTarget);
                }
            }
        }


        #endregion




        #region List

        /// <summary>
        /// Delegate types taken by the list and array helpers. They have the same shape as
        /// Func&lt;T,bool&gt;, Func&lt;T,int&gt; and Func&lt;T,V&gt;, and lambdas convert to them,
        /// but a Func variable cannot be passed without wrapping it.
        /// </summary>
        public delegate bool getter_Bool<T>(T item);
        public delegate int getter_Int<T>(T item);
        public delegate V getter_Value<T, V>(T item);

        /// <summary>
        /// list摧毁，并清空table
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="TargetList"></param>
        public static void DestroyAndClearAll<T>(this List<T> TargetList) where T : MonoBehaviour
        {
            // Destroy takes effect at the end of the frame, while Clear empties the list at once.
            // The objects can still be seen this frame, but the list no longer refers to them.
            foreach (var item in TargetList)
            {
                if (item)
                {
                    GameObject.Destroy(item.gameObject);
                }
            }
            TargetList.Clear();
        }

        /// <summary>
        /// list摧毁，并移除table
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="TargetList"></param>
        public static void DestroyAndRemove<T>(this List<T> TargetList, int index) where T : MonoBehaviour
        {
            // An index at or past Count returns without doing anything.
            if (index >= TargetList.Count)
            {
                return;
            }
            T target = TargetList[index];

            // Remove works by equality and drops the first matching entry. If the same component
            // also sits earlier in the list, that earlier slot is the one removed, though the
            // object is destroyed either way.
            TargetList.Remove(target);

            GameObject.Destroy(target.gameObject);
        }
        /// <summary>
        /// 过滤
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_list"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static List<T> Filter<T>(this List<T> _list, getter_Bool<T> filter)
        {
            // Builds a new list in the original order and leaves the source list unchanged.
            List<T> back = new List<T>();
            foreach (var item in _list)
            {
                if (filter(item))
                {
                    back.Add(item);
                }
            }
            return back;
        }

        /// <summary>
        /// 值构成的列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="_list"></param>
        /// <param name="GetValue"></param>
        /// <returns></returns>
        public static List<V> Extra<T, V>(this List<T> _list, getter_Value<T, V> dlg, bool allowNullValue = true)
        {
            // A null or empty source gives null rather than an empty list, so callers must check
            // before iterating.
            if (_list == null || _list.Count == 0)
            {
                return null;
            }
            List<V> values = new List<V>();
            foreach (var item in _list)
            {
                V value = dlg(item);
                // With allowNullValue false, null results are dropped. When V is a non-nullable
                // value type, value != null is always true and nothing is dropped.
                if (allowNullValue || value != null)
                {

                    values.Add(value);
                }
            }
            return values;
        }

        /// <summary>
        /// 请使用下面的方法
        /// </summary>
        public static int GetCiycleIndex<T>(this List<T> _list, int index)
        {
            // A negative index gets Count added, once per recursive call, until it is
            // non-negative, and the modulo then wraps large values. With Count 3, -4 goes to -1,
            // then to 2, and 2 % 3 = 2; index 7 gives 1.
            int maxIndex = _list.Count;
            if (index < 0)
            {
                index += maxIndex; return GetCiycleIndex<T>(_list, index);
            }
            return index % maxIndex;
        }


        public static int GetClampIndex<T>(this List<T> _list, int index)
        {
            // Out-of-range values are pinned to the ends. With Count 5, -3 gives 0 and 9 gives 4.
            int maxIndex = _list.Count;
            if (index < 0)
            {
                return 0;
            }
            if (index >= maxIndex)
            {
                return maxIndex - 1;
            }
            return index;
        }
        public static int GetRandomIndex<T>(this List<T> _list)
        {
            // A null or empty list is logged and gives 0. Otherwise the int overload of
            // Random.Range excludes its upper bound, so the result is in 0..Count-1.
            if (_list == null || _list.Count == 0)
            {
                Debug.Log("列表为空");
                return 0;
            }
            return UnityEngine.Random.Range(0, _list.Count);
        }
        public static int GetRandomIndex<T>(this List<T> _list, getter_Int<T> dlg_Weight)
        {
            if (_list == null || _list.Count == 0)
            {
                Debug.Log("列表为空");
                return 0;
            }
            // Each item's weight comes from the delegate in list order, so weight position i
            // matches item i when GetWeightsRandomIndex picks.
            List<int> weights = new List<int>();
            foreach (var item in _list)
            {
                weights.Add(dlg_Weight(item));
            }
            return weights.GetWeightsRandomIndex();
        }

        public static T GetCiycleItem<T>(this List<T> _list, int index)
        {
            // The empty check comes first because GetCiycleIndex itself divides by Count.
            if (_list == null || _list.Count == 0)
            {
                Debug.Log("列表为空"); return default(T);
            }
            return _list[_list.GetCiycleIndex<T>(index)];
        }
        public static T GetClampItem<T>(this List<T> _list, int index)
        {
            // Gives default(T) on a null or empty list; any other index is clamped to the first or
            // last item.
            if (_list == null || _list.Count == 0)
            {
                Debug.Log("列表为空"); return default(T);
            }
            return _list[_list.GetClampIndex<T>(index)];
        }
        public static T GetRandomItem<T>(this List<T> _list)
        {
            if (_list == null || _list.Count == 0)
            {
                Debug.Log("列表为空"); return default(T);
            }
            // Every item has the same chance of being picked.
            int index = UnityEngine.Random.Range(0, _list.Count);
            return _list[index];
        }
        public static T GetRandomItem<T>(this List<T> _list, getter_Int<T> dlg_Weight)
        {
            if (_list == null || _list.Count == 0)
            {
                Debug.Log("列表为空"); return default(T);
            }
            // Weights are read from each item in turn; an item whose weight is 0 is never returned
            // unless all weights are 0, in which case item 0 is.
            List<int> weights = new List<int>();
            foreach (var item in _list)
            {
                weights.Add(dlg_Weight(item));
            }
            int index = weights.GetWeightsRandomIndex();
            return _list[index];
        }

        /// <summary>
        /// A negative or too-large index falls back to the first element instead of wrapping or
        /// clamping.
        /// </summary>
        [Obsolete]
        public static T FindByIndex_DefaultFirst<T>(this List<T> _list, int index)
        {
            if (_list == null)
            {
                return default(T);
            }
            if (index < 0 || index >= _list.Count)
            {
                index = 0;
            }
            return _list[index];
        }


        #endregion

        #region Array
        /// <summary>
        /// 过滤
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_list"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static T[] Filter<T>(this T[] _list, getter_Bool<T> filter)
        {
            // The array version collects matches in a List and copies them into a new array,
            // keeping their order.
            List<T> back = new List<T>();
            foreach (var item in _list)
            {
                if (filter(item))
                {
                    back.Add(item);
                }
            }
            return back.ToArray();
        }

        /// <summary>
        /// 根据序号过滤
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_list"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static T[] FilterByIndex<T>(this T[] _list, getter_Bool<int> filter)
        {
            // The predicate sees only the position, not the item. For example, i => i % 2 == 0
            // keeps elements 0, 2, 4 and so on.
            List<T> back = new List<T>();
            for (int i = 0; i < _list.Length; i++)
            {
                T item = _list[i];
                if (filter(i))
                {
                    back.Add(item);
                }
            }
            return back.ToArray();
        }
        /// <summary>
        /// 值构成的列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="_list"></param>
        /// <param name="GetValue"></param>
        /// <returns></returns>
        public static V[] Extra<T, V>(this T[] _list, getter_Value<T, V> dlg, bool allowNullValue = true)
        {
            // As with the List overload, a null or empty array gives null, and nulls are only
            // dropped for reference or nullable V.
            if (_list == null || _list.Length == 0)
            {
                return null;
            }
            List<V> values = new List<V>();
            foreach (var item in _list)
            {
                V value = dlg(item);
                if (allowNullValue || value != null)
                {
                    values.Add(value);
                }
            }
            return values.ToArray();
        }
        /// <summary>
        /// 请使用下面的方法
        /// </summary>
        public static int GetCiycleIndex<T>(this T[] _list, int index)
        {
            // Same recursion as the List version. With Length 4, -6 becomes -2, then 2, and 2 % 4
            // = 2.
            int maxIndex = _list.Length;
            if (index < 0)
            {
                index += maxIndex; return GetCiycleIndex<T>(_list, index);
            }
            return index % maxIndex;
        }
        public static int GetClampIndex<T>(this T[] _list, int index)
        {
            // With Length 5, -1 gives 0 and 8 gives 4.
            int maxIndex = _list.Length;
            if (index < 0)
            {
                return 0;
            }
            if (index >= maxIndex)
            {
                return maxIndex - 1;
            }
            return index;
        }
        public static int GetRandomIndex<T>(this T[] _list)
        {
            // Logs and gives 0 for a null or empty array; otherwise the result is uniform over
            // 0..Length-1.
            if (_list == null || _list.Length == 0)
            {
                Debug.Log("列表为空");
                return 0;
            }
            return UnityEngine.Random.Range(0, _list.Length);
        }
        public static int GetRandomIndex<T>(this T[] _list, getter_Int<T> dlg_Weight)
        {
            if (_list == null || _list.Length == 0)
            {
                Debug.Log("列表为空"); return 0;
            }
            // Weights are collected in array order and passed to the shared List<int> picker.
            List<int> weights = new List<int>();
            foreach (var item in _list)
            {
                weights.Add(dlg_Weight(item));
            }
            return weights.GetWeightsRandomIndex();
        }

        public static T GetCiycleItem<T>(this T[] _list, int index)
        {
            if (_list == null || _list.Length == 0)
            {
                Debug.Log("列表为空"); return default(T);
            }
            // Wraps any index onto the array, so with Length 3, index 5 gives element 2 and -1
            // gives element 2.
            return _list[_list.GetCiycleIndex<T>(index)];
        }
        public static T GetClampItem<T>(this T[] _list, int index)
        {
            if (_list == null || _list.Length == 0)
            {
                Debug.Log("列表为空"); return default(T);
            }
            return _list[_list.GetClampIndex<T>(index)];
        }
        public static T GetRandomItem<T>(this T[] _list)
        {
            if (_list == null || _list.Length == 0)
            {
                Debug.Log("列表为空"); return default(T);
            }
            // Uniform pick; Random.Range with ints never returns Length itself.
            int index = UnityEngine.Random.Range(0, _list.Length);
            return _list[index];
        }
        public static T GetRandomItem<T>(this T[] _list, getter_Int<T> dlg_Weight)
        {
            if (_list == null || _list.Length == 0)
            {
                Debug.Log("列表为空"); return default(T);
            }
            List<int> weights = new List<int>();
            foreach (var item in _list)
            {
                weights.Add(dlg_Weight(item));
            }
            // The weight list has the same length and order as the array, so the returned index is
            // always a valid element index.
            int index = weights.GetWeightsRandomIndex();
            return _list[index];
        }
        #endregion
        #region Dictionary

        /// <summary>
        /// 更新/Add数据
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="Dic"></param>
        /// <param name="Data"></param>
        public static void Update<TKey, TValue>(this Dictionary<TKey, TValue> Dic, Dictionary<TKey, TValue> Data)
        {
            // Each key from Data overwrites the matching value in Dic or is added as a new entry.
            // Dic is changed in place and Data is only read.
            foreach (var item in Data)
            {
                if (Dic.ContainsKey(item.Key))
                {
                    Dic[item.Key] = item.Value;
                }
                else
                {
                    Dic.Add(item.Key, item.Value);
                }
            }
        }
        /// <summary>
        /// 更新/Add数据
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="Dic"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void Update<TKey, TValue>(this Dictionary<TKey, TValue> Dic, TKey key, TValue value)
        {
            // Wraps the single pair in a one-entry dictionary and reuses the merge, so a key
            // already present is overwritten rather than throwing as Add would.
            var Data = new Dictionary<TKey, TValue>();
            Data.Add(key, value);
            Dic.Update<TKey, TValue>(Data);
        }

        /// <summary>
        /// 获得随机数据
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="Dic"></param>
        /// <returns></returns>
        public static TValue GetRandomValue<TKey, TValue>(this Dictionary<TKey, TValue> Dic)
        {
            if (Dic == null || Dic.Count == 0)
            {
                return default(TValue);
            }
            // Picks a position from 0 to Count-1 and walks the enumeration up to it. Which value
            // sits at a position follows the dictionary's enumeration order.
            int randomIndex = UnityEngine.Random.Range(0, Dic.Count);
            int i = 0;
            foreach (var item in Dic)
            {
                // The post-increment compares the old count. With randomIndex 0, the first entry
                // matches before i becomes 1.
                if (i++ == randomIndex)
                {
                    return item.Value;
                }
            }
            Debug.Log("字典错误");
            return default(TValue);

        }

        /// <summary>
        /// 获得随机索引
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="Dic"></param>
        /// <returns></returns>
        public static TKey GetRandomKey<TKey, TValue>(this Dictionary<TKey, TValue> Dic)
        {
            if (Dic == null || Dic.Count == 0)
            {
                return default(TKey);
            }
            // Same walk as GetRandomValue, returning the key found at the random position.
            int randomIndex = UnityEngine.Random.Range(0, Dic.Count);
            int i = 0;
            foreach (var item in Dic)
            {
                if (i++ == randomIndex)
                {
                    return item.Key;
                }
            }
            Debug.Log("字典错误");
            return default(TKey);

        }

        /// <summary>
        /// 获取值列表
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="Dic"></param>
        /// <returns></returns>
        public static List<TValue> GetValueList<TKey, TValue>(this Dictionary<TKey, TValue> Dic)
        {
            // A null or empty dictionary gives null; otherwise the values come in enumeration
            // order, duplicates kept.
            if (Dic == null || Dic.Count == 0)
            {
                return null;
            }
            List<TValue> list = new List<TValue>();
            foreach (var item in Dic)
            {
                list.Add(item.Value);
            }
            return list;
        }


        /// <summary>
        /// 获取键值列表
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="Dic"></param>
        /// <returns></returns>
        public static List<TKey> GetKeyList<TKey, TValue>(this Dictionary<TKey, TValue> Dic)
        {
            // A null or empty dictionary gives null; otherwise every key in enumeration order.
            if (Dic == null || Dic.Count == 0)
            {
                return null;
            }
            List<TKey> list = new List<TKey>();
            foreach (var item in Dic)
            {
                list.Add(item.Key);
            }
            return list;
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="Dic"></param>
        /// <param name="dlg"></param>
        /// <param name="allowNull"></param>
        /// <returns></returns>
        public static List<V> ExtraList<TKey, TValue, V>(this Dictionary<TKey, TValue> Dic, getter_Value<KeyValuePair<TKey, TValue>, V> dlg, bool allowNull = true)
        {
            // The delegate gets each whole KeyValuePair, so the result can be built from key,
            // value or both. Nulls are dropped only when allowNull is false and V can be null.
            if (Dic == null || Dic.Count == 0)
            {
                return null;
            }
            var list = new List<V>();
            foreach (var item in Dic)
            {
                var newItem = dlg(item);
                if (allowNull || newItem != null)
                {
                    list.Add(newItem);
                }
            }
            return list;
        }

        #endregion
        #region Unity
        /// <summary>
        /// 在场景里寻找组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="caller"></param>
        /// <returns></returns>
        public static List<T> FindObjectsInSceneOfTypeAll<T>(this MonoBehaviour caller) where T : MonoBehaviour
        {
            List<T> results = new List<T>();

            // Resources.FindObjectsOfTypeAll also returns inactive objects and objects that are
            // not in any open scene, such as loaded prefab assets. Only the hideFlags check below
            // narrows that set.
            foreach (GameObject go in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
            {

                // The comparison is for exact equality, so an object whose hideFlags combine other
                // bits with these is not skipped.
                if (go.hideFlags == HideFlags.NotEditable || go.hideFlags == HideFlags.HideAndDontSave)

                    continue;

                T comp = go.GetComponent<T>();

                if (comp)

                    results.Add(comp);

            }

            return results;

        }

        /// <summary>
        /// 摧毁所有孩子
        /// </summary>
        /// <param name="transform"></param>
        public static void ClearChildren(this Transform transform)
        {
            // The children are gathered first and destroyed afterwards. Destroy is deferred to the
            // end of the frame, so childCount and the hierarchy do not change during this method.
            List<GameObject> children = new List<GameObject>();
            for (int i = 0; i < transform.childCount; i++)
            {
                children.Add(transform.GetChild(i).gameObject);
            }
            foreach (var item in children)
            {
                GameObject.Destroy(item);
            }
        }

        public static void SetPositionAndRotation(this Transform transform, Transform TargetTransform)
        {
            // Copies the target's world position and rotation; a destroyed or null target leaves
            // the transform unchanged.
            if (TargetTransform)
            {
                transform?.SetPositionAndRotation(TargetTransform.position, TargetTransform.rotation);
            }
        }
        public static void ReverseChildren(this Transform transform)
        {
            // Moving child i to the front in order 0..n-1 reverses the list. With A,B,C: step 0
            // leaves A,B,C, step 1 gives B,A,C, step 2 gives C,B,A.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).SetAsFirstSibling();
            }
        }

        #endregion
        #region Vector3

        /// <summary>
        /// 根据概率获得随机的序号
        /// </summary>
        /// <param name="weight"></param>
        /// <returns></returns>
        public static int GetRandomIndexByWeight(this float[] weight)
        {
            // Draws a number in 0..total and walks the weights, subtracting each one the draw
            // passes. Weights {1,3} with a draw of 2.5 pass slot 0 (2.5 is not < 1, leaving 1.5)
            // and stop at slot 1 (1.5 < 3). If the walk ends without a match, index 0 is returned.
            int randomIndex = 0;
            float toatlWeight = 0;
            for (int i = 0; i < weight.Length; i++)
            {
                toatlWeight += weight[i];
            }
            float index = UnityEngine.Random.Range(0, toatlWeight);

            for (int i = 0; i < weight.Length; i++)
            {
                if (index < weight[i])
                {
                    randomIndex = i; break;
                }
                else
                {
                    index -= weight[i];
                }
            }
            return randomIndex;
        }

        /// <summary>
        /// 根据概率获得随机的序号
        /// </summary>
        /// <param name="weight"></param>
        /// <returns></returns>
        public static int GetRandomIndexByWeight(this List<float> weight)
        {
            // The same walk as the float array version, over a List<float>.
            int randomIndex = 0;
            float toatlWeight = 0;
            for (int i = 0; i < weight.Count; i++)
            {
                toatlWeight += weight[i];
            }
            float index = UnityEngine.Random.Range(0, toatlWeight);

            for (int i = 0; i < weight.Count; i++)
            {
                if (index < weight[i])
                {
                    randomIndex = i; break;
                }
                else
                {
                    index -= weight[i];
                }
            }
            return randomIndex;
        }


        public static int GetRandomIndexByWeight(this int[] weight)
        {
            // Integer Random.Range excludes the total, so the draw is 0..total-1. Weights {2,0,5}
            // with a draw of 4: 4 is not < 2 (leaves 2), not < 0 (leaves 2), and 2 < 5, so index
            // 2. A zero weight can never stop the walk.
            int randomIndex = 0;
            int toatlWeight = 0;
            for (int i = 0; i < weight.Length; i++)
            {
                toatlWeight += weight[i];
            }
            int index = UnityEngine.Random.Range(0, toatlWeight);

            for (int i = 0; i < weight.Length; i++)
            {
                if (index < weight[i])
                {
                    randomIndex = i; break;
                }
                else
                {
                    index -= weight[i];
                }
            }
            return randomIndex;
        }

        /// <summary>
        /// The shared picker used by the delegate-weighted GetRandomIndex and GetRandomItem
        /// overloads. Each slot's chance is its weight over the sum, and if the total is 0 the draw
        /// is 0 and index 0 comes back.
        /// </summary>
        public static int GetWeightsRandomIndex(this List<int> weight)
        {
            int randomIndex = 0;
            int toatlWeight = 0;
            for (int i = 0; i < weight.Count; i++)
            {
                toatlWeight += weight[i];
            }
            int index = UnityEngine.Random.Range(0, toatlWeight);

            for (int i = 0; i < weight.Count; i++)
            {
                if (index < weight[i])
                {
                    randomIndex = i; break;
                }
                else
                {
                    index -= weight[i];
                }
            }
            return randomIndex;
        }
        /// <summary>
        /// 方向
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="Invert">反向</param>
        /// <returns></returns>
        public static float GetAngle(this Vector3 from, Vector3 to, bool Invert = false)
        {
            // Vector3.Angle is unsigned, 0 to 180. The sign comes from the y part of the cross
            // product. From forward (0,0,1) to right (1,0,0) the cross is (0,1,0), so the result
            // is +90; from right to forward it is -90. Invert flips the sign.
            float ang = Vector3.Angle(from, to);
            ang = ang * (Vector3.Dot(Vector3.up, Vector3.Cross(from, to)) < 0 ? -1 : 1);
            return Invert ? -ang : ang;
        }
        /// <summary>
        /// Vector3 is a struct, so this returns a changed copy. Writing transform.position.SetX(1)
        /// alone moves nothing; the result has to be assigned back.
        /// </summary>
        public static Vector3 SetX(this Vector3 v, float value)
        {
            v = new Vector3(value, v.y, v.z);
            return v;
        }
        public static Vector3 SetY(this Vector3 v, float value)
        {
            v = new Vector3(v.x, value, v.z);
            return v;
        }
        public static Vector3 SetZ(this Vector3 v, float value)
        {
            v = new Vector3(v.x, v.y, value);
            return v;
        }




        /// <summary>
        /// 线性映射
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="RangeFromX"></param>
        /// <param name="RangeFromY"></param>
        /// <param name="RangeToX"></param>
        /// <param name="RangeToY"></param>
        /// <param name="isClamp"></param>
        /// <param name="power">设置缩放</param>
        /// <returns></returns>
        public static float LinerTo(this float Value, float RangeFromX, float RangeFromY, float RangeToX, float RangeToY, bool isClamp = false, float power = 1)
        {
            // Clamping, when asked for, happens before the ratio is taken. Mapping 5 from 0..10
            // onto 100..200 gives T = 0.5 and the result 150; values outside the source range
            // extrapolate unless isClamp is set.
            Value = isClamp ? Value.Clamp(RangeFromX, RangeFromY) : Value;
            float T = (Value - RangeFromX) / (RangeFromY - RangeFromX);
            // Only a positive power other than 1 reshapes T. With power 2, T = 0.5 becomes 0.25,
            // so the example above gives 125 instead of 150.
            if (power != 1 && power > 0)
            {
                T = Mathf.Pow(T, power);
            }
            return RangeToX + T * (RangeToY - RangeToX);
        }

        /// <summary>
        /// Maps onto 0..1. For example, 30 in 20..40 gives 0.5.
        /// </summary>
        public static float LinerTo01(this float Value, float minValue, float maxValue, bool isClamp = false, float power = 1)
        {
            return Value.LinerTo(minValue, maxValue, 0, 1, isClamp, power);
        }
        /// <summary>
        /// Range.x is taken as the source start and Range.y as the source end.
        /// </summary>
        public static float LinerTo01(this float Value, Vector2 Range, bool isClamp = false, float power = 1)
        {
            return Value.LinerTo01(Range.x, Range.y, isClamp, power);
        }
        public static float LinerTo(this float Value, Vector2 Range, float from, float to, bool isClamp = false, float power = 1)
        {
            return Value.LinerTo(Range.x, Range.y, from, to, isClamp, power);
        }
        /// <summary>
        /// Both ranges come as Vector2s, x being the start and y the end of each.
        /// </summary>
        public static float LinerTo(this float Value, Vector2 Range, Vector2 toRange, bool isClamp = false, float power = 1)
        {
            return Value.LinerTo(Range.x, Range.y, toRange.x, toRange.y, isClamp, power);
        }

        /// <summary>
        /// 区间限定
        /// </summary>
        /// <param name="value"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static float Clamp(this float value, float min, float max)
        {
            return Mathf.Clamp(value, min, max);
        }

        /// <summary>
        /// 右手坐标系转左手
        /// </summary>
        /// <param name="q"></param>
        /// <returns></returns>
        public static Quaternion ConvertRotation(this Quaternion q)
        {
            // Negating z and w gives the same rotation as (-x, -y, z, w), since q and -q describe
            // one orientation.
            return new Quaternion(q.x, q.y, -q.z, -q.w);
        }
        /// <summary>
        /// 姿态角转旋转值
        /// </summary>
        /// <param name="q"></param>
        /// <returns></returns>
        public static Quaternion AttitudeConvertToRotation(this Quaternion q)
        {
            // The components are rearranged, not just negated: the new x is the old y, the new y
            // the old z, the new z minus the old x, and the new w minus the old w.
            return new Quaternion(q.y, q.z, -q.x, -q.w);
        }

        /// <summary>
        /// 角度修正
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static float ClampAngle(this float angle, float min, float max)
        {
            // Angles above 180 are moved into the negative range first, so an Euler 350 becomes
            // -10 and ClampAngle(350, -30, 30) gives -10 instead of 30.
            angle = angle > 180 ? angle - 360 : angle;
            return Mathf.Clamp(angle, min, max);
        }
        /// <summary>
        /// 三次角度插值
        /// </summary>
        /// <param name="v"></param>
        /// <param name="targetAngles"></param>
        /// <param name="lerps"></param>
        /// <returns></returns>
        public static Vector3 LerpAnglers(this Vector3 v, Vector3 targetAngles, Vector3 lerps)
        {
            // Mathf.LerpAngle takes the short way around the circle and clamps t to 0..1. From 350
            // to 10 at 0.5 it gives 360, the same direction as 0, rather than 180.
            v.x = Mathf.LerpAngle(v.x, targetAngles.x, lerps.x);
            v.y = Mathf.LerpAngle(v.y, targetAngles.y, lerps.y);
            v.z = Mathf.LerpAngle(v.z, targetAngles.z, lerps.z);
            return v;
        }
        /// <summary>
        /// 三次角度插值
        /// </summary>
        /// <param name="v"></param>
        /// <param name="targetAngles"></param>
        /// <param name="lerps"></param>
        /// <returns></returns>
        public static Vector3 LerpAnglers(this Vector3 v, Vector3 targetAngles, float lerps = 1)
        {
            // The one factor is used for all three axes; the default 1 jumps straight to the
            // target angles.
            return v.LerpAnglers(targetAngles, lerps * Vector3.one);
        }

        /// <summary>
        /// x方向的角度插值
        /// </summary>
        /// <param name="v"></param>
        /// <param name="value"></param>
        /// <param name="lerp"></param>
        /// <returns></returns>
        public static Vector3 LerpAngles_x(this Vector3 v, float value, float lerp = 1)
        {
            // Only x moves, by the shortest way around; y and z are returned unchanged in the
            // copy.
            v.x = Mathf.LerpAngle(v.x, value, lerp);
            return v;
        }
        /// <summary>
        /// y方向的角度插值
        /// </summary>
        /// <param name="v"></param>
        /// <param name="value"></param>
        /// <param name="lerp"></param>
        /// <returns></returns>
        public static Vector3 LerpAngles_y(this Vector3 v, float value, float lerp = 1)
        {
            // Only y is interpolated; x and z pass through.
            v.y = Mathf.LerpAngle(v.y, value, lerp);
            return v;
        }
        /// <summary>
        /// z方向的角度插值
        /// </summary>
        /// <param name="v"></param>
        /// <param name="value"></param>
        /// <param name="lerp"></param>
        /// <returns></returns>
        public static Vector3 LerpAngles_z(this Vector3 v, float value, float lerp = 1)
        {
            // Only z is interpolated; x and y pass through.
            v.z = Mathf.LerpAngle(v.z, value, lerp);
            return v;
        }


        #endregion
        #region String


        /// <summary>
        /// The lambda's body has to be a plain field or property access, e.g. GetVarName(s =&gt;
        /// hp) gives "hp". Any other body fails the cast to MemberExpression with an exception.
        /// </summary>
        public static string GetVarName<T>(Expression<Func<string, T>> exp)
        {
            return (((MemberExpression)exp.Body).Member).Name;
        }

        /// <summary>
        /// Shortens a number by groups of three digits. 1234567 has 7 digits, so index 2; the dot
        /// goes after the first digit, "1.234567", and cutting to pric digits plus the dot gives
        /// "1.234m". 12345 gives "12.34k".
        /// </summary>
        public static string ToMoneyString(this long money, int pric = 4)
        {
            if (money == 0)
            {
                return "0";
            }
            string value = "";
            // The sign is written first and the rest of the work uses the positive value.
            if (money < 0)
            {
                value = "-"; money = -money;
            }
            string s = money.ToString();
            int _length = s.Length;
            // (length - 1) / 3 is the number of whole three-digit groups above the leading digits:
            // 1 to 3 digits give 0, 4 to 6 give 1, 7 to 9 give 2.
            int index = (_length - 1) / 3;
            string[] units = new string[] { "", "k", "m", "b", "t", "aa", "ab", "ac", "ad", "ae", "af", "aj", "am" };
            if (index == 0)
            {
                value += money.ToString();
            }
            else
            {
                // The digit count is capped at the number's own length. 1234 has 4 digits, so with
                // pric 4 the result is "1.234k"; with pric 2 it is "1.2k".
                int substr_Length = pric < _length ? pric : _length;
                value += s.Insert(s.Length - index * 3, ".").Substring(0, substr_Length + 1) + units[index];
            }
            return value;
        }

        /// <summary>
        /// The ulong version has no sign handling; otherwise it works the same way, e.g. 5000000
        /// gives "5.000m".
        /// </summary>
        public static string ToMoneyString(this ulong money, int pric = 4)
        {
            if (money == 0)
            {
                return "0";
            }
            string value = "";
            string s = money.ToString();
            int _length = s.Length;
            int index = (_length - 1) / 3;
            string[] units = new string[] { "", "k", "m", "b", "t", "aa", "ab", "ac", "ad", "ae", "af", "aj", "am" };
            if (index == 0)
            {
                value += money.ToString();
            }
            else
            {
                int substr_Length = pric < _length ? pric : _length;
                value += s.Insert(s.Length - index * 3, ".").Substring(0, substr_Length + 1) + units[index];
            }
            return value;
        }

        /// <summary>
        /// Default suffix table for the int ToMoneyString. ToUnit builds combined suffixes from it
        /// once the unit index runs past its end.
        /// </summary>
        private static readonly string[] bitUnit = new string[] { "", "K", "M", "G", "T", "P", "E", "Z", "Y", "B", "N", "D" };
        /// <summary>
        /// valueUnit says which unit the input is already in, and each group of three digits raises
        /// it by one. 1234567 with valueUnit 0 gives index 2 and suffix "M", so "1.234M"; the same
        /// value with valueUnit 1 gives "1.234G".
        /// </summary>
        public static string ToMoneyString(this int value, int valueUnit, int pric = 4, string[] units = null)
        {
            units ??= bitUnit;
            // The sign is kept apart, so only digits are counted and split.
            string sign = value < 0 ? "-" : "";
            // Widening to long before Math.Abs lets int.MinValue become positive as well.
            string s = Math.Abs((long)value).ToString();
            int _length = s.Length;
            int index = (_length - 1) / 3;
            valueUnit += index;
            string suit = units.ToUnit(valueUnit);
            int substr_Length = pric < _length ? pric : _length;

            if (index == 0)
            {
                return $"{sign}{s}{suit}";
            }
            else
            {
                // The dot is placed index * 3 digits from the right, and the text is then cut to
                // substr_Length digits plus the dot.
                return $"{sign}{s.Insert(s.Length - index * 3, ".").Substring(0, substr_Length + 1)}{suit}";
            }
        }



        /// <summary>
        /// 转换成大Boss用的单位显示
        /// </summary>
        /// <param name="value"></param>
        /// <param name="valueUnit">0 = "", 1 = "k", 2 = "m", 3 = "b", 4 = "t"</param>
        /// <returns></returns>
        public static string ToBigBossString(this int value, int valueUnit, int pric = 4)
        {
            // Units 0 to 4 come from this table; higher units are turned into letter pairs by
            // ToAlphabetNumber.
            string[] infinityUnits = new string[] { "", "k", "m", "b", "t" };
            string s = value.ToString();
            int _length = s.Length;
            int index = (_length - 1) / 3;
            // The final unit is the given unit plus one for each three-digit group. 1234 with
            // valueUnit 1 gives index 1 and unit 2, so "m".
            int unit = valueUnit + index;

            string unitString = null;
            int ALPHABET_CNT = 26;
            // Past the table, unit 5 becomes 27 and so "aa", unit 6 becomes 28 and so "ab", and so
            // on through two-letter names.
            if (unit < infinityUnits.Length)
                unitString = infinityUnits[unit];
            else
                unitString = ((unit - infinityUnits.Length) + (ALPHABET_CNT + 1)).ToAlphabetNumber();
            int substr_Length = pric;
            // In unit 0 the plain digits are returned without a decimal part.
            if (unit == 0)
            {
                return s + unitString;
            }
            else if (index == 0)
            {
                // A short number in a higher unit is padded with zeros up to pric digits. 12 with
                // valueUnit 1 gives "12.00k" (pric 4 minus 2 digits gives two zeros).
                return s + "." + "0000".Substring(0, substr_Length - _length) + unitString;
            }
            else
            {
                // As in ToMoneyString: 1234 with valueUnit 1 gives "1.234m".
                return s.Insert(s.Length - index * 3, ".").Substring(0, substr_Length + 1) + unitString;
            }
        }

        /// <summary>
        /// Writes a positive number in base 26 without a zero digit: 1 to 26 give "a" to "z", 27
        /// gives "aa", 28 gives "ab", 52 gives "az" and 53 gives "ba". Zero or a negative value
        /// gives an empty string.
        /// </summary>
        public static string ToAlphabetNumber(this int value, bool useCapital = false)
        {
            int num = value; int ALPHABET_CNT = 26; char ALPHABET_HEAD_CHAR = useCapital ? 'A' : 'a';
            string rev = ""; string ret = "";
            while (num > 0)
            {
                int x = num % ALPHABET_CNT;
                num = (num - 1) / ALPHABET_CNT;
                // A remainder of 0 is written as the last letter, whose 26 the quotient above does
                // not count again. The digits come out lowest first and are reversed below.
                if (x == 0)
                    rev += (char)(ALPHABET_HEAD_CHAR + ALPHABET_CNT - 1);
                else
                    rev += (char)(ALPHABET_HEAD_CHAR + x - 1);
            }
            for (int i = 0; i < rev.Length; i++)
                ret += rev[rev.Length - 1 - i];
            return ret;
        }


        public static string ToShowBigCount(this long num)
        {
            // The sign is taken off first, and the thresholds below are checked against the
            // positive value.
            string value = ""; if (num < 0) { value = "-"; num *= -1; }
            string numberToString = num.ToString();
            // Numbers up to five digits are shown in full.
            if (num <= 99999)
            {
                return value + numberToString;
            }
            else if (99999 < num && num <= 99999999)
            {
                // The dot goes four digits from the right and the text is cut to five characters.
                // 123456 gives "12.34" with the ten-thousand suffix, and 12345678 gives "1234."
                // with the trailing dot trimmed.
                return value + numberToString.Insert(numberToString.Length - 4, ".").Substring(0, 5).TrimEnd('.') + "万";
            }
            else if (99999999 < num && num <= 99999999999)
            {
                // The dot goes eight digits from the right: 100000000 gives "1.000" with the
                // hundred-million suffix. Values above 99999999999 get the fixed text in the else
                // branch.
                return value + numberToString.Insert(numberToString.Length - 8, ".").Substring(0, 5).TrimEnd('.') + "亿";
            }
            else
            {
                return value + "非常多";
            }
        }

        /// <summary>
        /// Indexes inside the table are returned directly, and negative ones give "". Past the end,
        /// the suffix is units[n % (L-1) + 1] followed by the last entry n / (L-1) times. With the
        /// 12-entry bitUnit, 12 gives "M" + "D" and 13 gives "G" + "D".
        /// </summary>
        public static string ToUnit(this string[] units, int valueUnit)
        {
            if (valueUnit < 0) return "";
            if (valueUnit < units.Length) return units[valueUnit];
            string cur = units[valueUnit % (units.Length - 1) + 1];
            for (int i = 0; i < valueUnit / (units.Length - 1); i++)
            {
                cur += units[units.Length - 1];
            }
            return cur;
        }

        /// <summary>
        /// 传入类型和事件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventTriggerType"></param>
        /// <param name="callback"></param>
        public static void AddListener(this Component obj, EventTriggerType eventTriggerType, UnityAction<BaseEventData> callback)
        {
            // Finds or adds the object's EventTrigger, then adds the callback to the entry for the
            // given event type, creating that entry if the trigger has none yet.
            EventTrigger eventTrigger = obj.GetComponent<EventTrigger>();
            if (eventTrigger == null)
            {
                eventTrigger = obj.gameObject.AddComponent<EventTrigger>();//自动挂载
            }
            if (eventTrigger.triggers == null)
            {
                eventTrigger.triggers = new List<EventTrigger.Entry>();
            }
            EventTrigger.Entry entry = new EventTrigger.Entry();
            bool HadContians = false;
            // The loop doesn't stop at the first match, so if several entries share the event
            // type, the callback goes to the last one.
            for (int i = 0; i < eventTrigger.triggers.Count; i++)
            {
                if (eventTrigger.triggers[i].eventID == eventTriggerType)
                {
                    entry = eventTrigger.triggers[i];
                    HadContians = true;
                }
            }
            // Nothing is checked for repeats, so registering the same callback twice makes it run
            // twice per event.
            entry.callback.AddListener(callback);

            // A fresh entry is added only when no entry for this type existed; an entry that was
            // found is already in the list.
            if (!HadContians)
            {
                entry.eventID = eventTriggerType;
                eventTrigger.triggers.Add(entry);
            }
        }


        /// <summary>
        /// Copies an object by writing it to a memory stream with BinaryFormatter and reading it
        /// back, so the copy shares no references with the source.
        /// </summary>
        public static T DeepCopy<T>(this T source)
        {
            // The check uses the static type T, so a value held through an interface or
            // object-typed variable is tested on that type and not on its runtime type.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            if (source == null)
            {
                return default(T);
            }
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            using (System.IO.Stream stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, source);
                // The stream is rewound after writing so deserialization starts at the first byte.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }




        /// <summary>
        /// Json序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string SerializeObject<T>(this T obj)
        {
            // Serializes through ToJsonString, so reference loops are skipped here too.
            return obj.ToJsonString();
        }
        public static T DeserializeObject<T>(this string Value)
        {
            // A thin wrapper over JsonConvert.DeserializeObject using its default settings.
            return JsonConvert.DeserializeObject<T>(Value);
        }
        public static T[] DeserializeArray<T>(this string Value)
        {
            // The text is parsed as a JSON array first and then converted element by element to T,
            // so the top-level value must be an array.
            JArray jsonMembers = JsonConvert.DeserializeObject<JArray>(Value);
            return jsonMembers.ToObject<T[]>();
        }



        /// <summary>
        /// 数据结构转Json格式
        /// </summary>
        /// <param name="list"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static string ToJsonString<T>(this T list)
        {
            // ReferenceLoopHandling.Ignore leaves out any property that would lead back to an
            // object already being written, instead of throwing on the loop.
            var setting = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            return JsonConvert.SerializeObject(list, setting);
        }


        public static void Log<T>(this T obj)
        {
            // Writes the value's ToString to the Unity console as a normal log entry.
            Debug.Log(obj);
        }




        public static string ToHexCode(this UnityEngine.Color color)
        {
            // Each channel is scaled to 0..255 and rounded. Color(1, 0.5, 0, 1) gives 255, 128, 0,
            // 255 and so "FF8000FF", with no '#' and with alpha last.
            int r = Mathf.RoundToInt(color.r * 255);
            int g = Mathf.RoundToInt(color.g * 255);
            int b = Mathf.RoundToInt(color.b * 255);
            int a = Mathf.RoundToInt(color.a * 255);
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
        }

        /// <summary>
        /// Reads RRGGBB or RRGGBBAA, with or without a leading '#', so it reads back what ToHexCode
        /// writes.
        /// </summary>
        public static Color ToColor_Hex(this string hex)
        {
            if (hex[0] == '#')
            {
                hex = hex.Substring(1);
            }
            byte rB = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte gB = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte bB = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            // With only six hex digits, alpha defaults to FF, which is fully opaque.
            byte aB = hex.Length > 6 ? byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber) : byte.Parse("FF", System.Globalization.NumberStyles.HexNumber);

            float r = rB / 255f;
            float g = gB / 255f;
            float b = bB / 255f;
            float a = aB / 255f;

            return new Color(r, g, b, a);
        }

        /// <summary>
        /// Builds count characters by forming two-byte codes in the GB2312 encoding and decoding
        /// each pair. A new System.Random is made on every call.
        /// </summary>
        public static string GenerateChineseWord(int count)
        {
            string str = "";
            System.Random rm = new System.Random();
            rm = new System.Random();
            Encoding gb = Encoding.GetEncoding("gb2312");
            for (int i = 0; i < count; i++)
            {
                // Next excludes its upper bound, so the row is 0x10 to 0x37 and the column 1 to
                // 94, except row 55, which only draws columns 1 to 89.
                int regions = rm.Next(0x10, 0x38);
                int position;
                if (regions == 55)
                {
                    position = rm.Next(1, 90);
                }
                else
                {
                    position = rm.Next(1, 95);
                }
                // Adding 0xA0 to row and column gives a high byte from 0xB0 to 0xD7 and a low byte
                // from 0xA1 to 0xFE, which are then decoded as one character.
                int highByte = 0xA0 + regions;
                int lowByte = 0xA0 + position;
                byte[] bytes = new byte[] { (byte)highByte, (byte)lowByte };
                str += gb.GetString(bytes);
            }
            return str;
        }






        #endregion


    }




}
