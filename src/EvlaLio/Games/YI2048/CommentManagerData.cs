using System.Collections.Generic;
using UnityEngine;
using EvlaLio;
using Newtonsoft.Json;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// One comment entry from config; triggerType is read as its enum name through
    /// StringEnumConverter.
    /// </summary>
    [System.Serializable]
    public class CommentDataReceive
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        /// <summary>
        /// 触发类型
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CommentType triggerType;
        /// <summary>
        /// 优先级 普通（0）-重要（3）-比较重要（5）
        /// </summary>
        public int priority;
        /// <summary>
        /// 停留时间
        /// </summary>
        public int type2;
        /// <summary>
        /// 触发概率
        /// </summary>
        public int type3;
        /// <summary>
        /// 显示标记
        /// </summary>
        public int type4;
        /// <summary>
        /// 内容
        /// </summary>
        public string content;
    }
    /// <summary>
    /// Extension helpers used by CardManager to pick comment variants.
    /// </summary>
    public static class CommentExtend
    {
        /// <summary>
        /// 按标记筛选
        /// </summary>
        /// <param name="originList"></param>
        /// <param name="sign"></param>
        /// <returns></returns>
        public static List<CommentDataReceive> FilterBySign(this List<CommentDataReceive> originList, int sign)
        {
            // Returns a new list, possibly empty, and leaves the source list unchanged.
            var targetList = new List<CommentDataReceive>();
            foreach (var item in originList)
            {
                // The display mark is matched against sign; CardManager uses 0 for appearance, 1
                // for crow finish and 2 for boss failure.
                if (item.type4 == sign)
                {
                    targetList.Add(item);
                }
            }
            return targetList;
        }
    }
}
