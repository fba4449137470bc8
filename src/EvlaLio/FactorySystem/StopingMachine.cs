/*
 * Creates a fresh copy of the minertal item in its output slot, pacing production with a
 * three-second timer.
 */
using EvlaLio.TimerAPI;
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.FactorySystem
{
    public class StopingMachine : MonoBehaviour, IFactoryNode
    {
        public FactoryItemData minertal;
        public float speed = 3;

        public DalteNex workingTimer = new DalteNex { maxCountTime = 3 };
        public List<FactoryNodeInterface> inputs => null;
        public FactoryNodeInterface _output = new FactoryNodeInterface();
        public FactoryNodeInterface output => _output;

        public FactoryNodeInterface store => null;

        public bool canWork => GetCanWork();
        private void Update()
        {
            // The timer only advances while the output is empty. The first item appears at once,
            // and each later one appears after three seconds of empty time following the removal
            // of the previous item.
            if (!canWork) return;
            if (workingTimer.isTimerRuning) workingTimer.ActCount(Time.deltaTime);
            else { Work(); workingTimer.ActRestartCount(); }
        }

        private void Work()
        {
            _output.itemDatas = Instantiate(minertal);
        }

        public bool GetCanWork()
        {
            return !_output.itemDatas;
        }
    }
}
