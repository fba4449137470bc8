/*
 * Declares two serializable boss-card records. BigBossCardData holds Unity values, namely sprites
 * and a Color. BigBossCardDataReceive has the same kind of fields as plain data, with an id and
 * with color and icon stored as text.
 */
using System;
using UnityEngine;
using EvlaLio.SubGames.Sub2048;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// 大佬卡片数据
    /// </summary>
    [Serializable]
    public class BigBossCardData
    {
        public Sprite icon_outline;
        public Sprite icon;
        public string cardName;
        public Color color;
        public string nick;
        public int sex;
        public string post;
    }
    [Serializable]
    public class BigBossCardDataReceive
    {
        public int id;
        public string name;
        public string color;
        public string icon;
        public string nick;
        public int sex;
        public string post;
    }
}
