/*
 * Pulls the item from InputNode's output into its own slot on a three-second timer and offers it
 * through output, which is the same slot as _store.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.FactorySystem
{
    public class Store : MonoBehaviour, IFactoryNode
    {
        public FactoryNodeInterface _store;

        public List<FactoryNodeInterface> inputs => null;
        public FactoryNodeInterface output => _store;

        public FactoryNodeInterface store => null;
        public IFactoryNode InputNode;

        public bool canWork => GetCanWork();

        public EvlaLio.TimerAPI.DalteNex workingTimer = new EvlaLio.TimerAPI.DalteNex { maxCountTime = 3 };

        private void Update()
        {
            // InputNode must be assigned before the first Update, since GetCanWork reads it
            // without a null check.
            if (!canWork) return;
            if (workingTimer.isTimerRuning) workingTimer.ActCount(Time.deltaTime);
            else { Work(); workingTimer.ActRestartCount(); }
        }

        private void Work()
        {
            var input = InputNode.output.itemDatas;
            InputNode.output.itemDatas = null;
            // Because output returns _store, these two lines write the same field, replacing any
            // item already stored.
            _store.itemDatas = null;
            output.itemDatas = input;
        }

        public bool GetCanWork()
        {
            // Uses Unity's Object-to-bool conversion: true only when the input node offers an
            // item that is not destroyed.
            return InputNode.output.itemDatas;
        }
    }
}
