/*
 * A conveyor belt polled every frame. When its input node offers an item and both its carrying and
 * output slots are empty, it moves the item into the carrying slot. It then tweens an item sprite
 * from start to end over carryTime seconds and finally places the item in the output slot.
 */
using EvlaLio.TimerAPI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EvlaLio.FactorySystem
{
    public class BandCarrier : MonoBehaviour, IFactoryNode
    {
        public FactoryNodeInterface _output;
        public FactoryNodeInterface _carring;

        public GameObject InputNode;
        public FactoryItem carringItemLot;
        public Transform start;
        public Transform end;
        public float carryTime = 1;

        public List<FactoryNodeInterface> inputs => null;
        public FactoryNodeInterface output => _output;
        public FactoryNodeInterface store => _carring;
        /// <summary>
        /// Looked up with GetComponent on every access; null when InputNode is unset or has no
        /// IFactoryNode component.
        /// </summary>
        public IFactoryNode InputNodeInterface => InputNode ? InputNode.GetComponent<IFactoryNode>() : null;

        public bool canCarry => GetCanCarry();
        private void Start()
        {
            // Falls back to a copy of the shared prefab on this belt, which needs
            // FactoryManager.Awake to have set instance.
            if (!carringItemLot) carringItemLot = Instantiate(FactoryManager.instance.item_pre, transform);
            carringItemLot.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (GetCanCarry()) Carry();
            // The sprite stays visible while a delivered item waits in the output slot and hides
            // once that item has been taken.
            if (!_carring.itemDatas && !_output.itemDatas) carringItemLot.gameObject.SetActive(false);
        }

        async public void Carry()
        {
            // Clearing the source slot right away keeps each item in exactly one slot.
            var item = InputNodeInterface.output.itemDatas;
            InputNodeInterface.output.itemDatas = null;
            _carring.itemDatas = item;
            carringItemLot.gameObject.SetActive(true);
            carringItemLot.itemData = item;
            carringItemLot.RefreshItem();

            carringItemLot.transform.position = start.position;
            carringItemLot.transform.DOMove(end.position, carryTime).SetEase(Ease.Linear);

            await new WaitForSeconds(carryTime);
            // While _carring holds the item, GetCanCarry is false, so Update starts no second
            // carry during the wait.
            _carring.itemDatas = null;
            output.itemDatas = item;
        }

        public bool GetCanCarry()
        {
            return InputNodeInterface != null &&
                InputNodeInterface.output != null &&
                InputNodeInterface.output.itemDatas != null &&
                _carring.itemDatas == null &&
                output.itemDatas == null;
        }
    }
}
