/*
 * Holds one popup message: its text, an icon and a priority. Comparisons use the priority alone,
 * in ascending order.
 */
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// 评论弹窗
    /// </summary>
    [System.Serializable]
    public class Comment : System.IComparable<Comment>
    {
        public string content;
        /// <summary>
        /// 优先级
        /// </summary>
        public int priority;
        public Sprite sprite_icon;
        public int CompareTo(Comment other)
        {
            return priority.CompareTo(other.priority);
        }
    }
}
