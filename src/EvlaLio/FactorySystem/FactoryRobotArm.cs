/*
 * Moves one item from a source node's output to the target node's first input slot, holding it in
 * carringItem for carryTime seconds on the way. It has no Update, so callers check canCarry and
 * call Carry themselves.
 */
using UnityEngine;

namespace EvlaLio.FactorySystem
{
    public class FactoryRobotArm : MonoBehaviour
    {
        public IFactoryNode inputNode;
        public IFactoryNode outPutNode;

        public EvlaLio.TimerAPI.DalteNex cdTimer;

        public float carryTime;
        public FactoryItemData carringItem;

        public bool canCarry => GetCanCarry();

        async public void Carry()
        {
            var item = inputNode.output.itemDatas;
            inputNode.output.itemDatas = null;

            carringItem = item;
            await new WaitForSeconds(carryTime);
            carringItem = null;

            outPutNode.inputs[0].itemDatas = item;
        }

        public bool GetCanCarry()
        {
            // The target needs a first input slot, and that slot must be empty.
            if (inputNode != null &&
                inputNode.output.itemDatas != null)
                return outPutNode?.inputs?[0] != null && outPutNode.inputs[0].itemDatas == null;
            // Also false when the source is null or its output is empty.
            return false;
        }
    }
}
