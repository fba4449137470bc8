/*
 * Serializable record of crow and pig flags and counters, a pig-day limit that defaults to 10, a
 * start day and a list of merged pig values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Games.YI2048
{
    [System.Serializable]
    public class CardManagerData
    {
        public bool isCrow;
        public bool isPig;
        public int maxPigDay = 10;

        public int countCrow;
        public int countPig;

        public int startPigDay;
        public List<int> PigMergedValues;
    }
}
