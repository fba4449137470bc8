// Host: scene "factory" built in code: a machine makes items, a belt carries them from start to end, a store takes them; a robot arm stands by.
using System.Text;
using EvlaLio.FactorySystem;
using UnityEngine;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// Builds a small factory chain under one Canvas and reports what its nodes hold; Show finds
    /// nodes only under a root that Build has made.
    /// </summary>
    public static class FactoryScene
    {
        public static GameObject Build(HostOptions o)
        {
            // Holder for the item template, kept inactive so the template object under it never
            // wakes.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            float W = Screen.width, H = Screen.height;
            // Built inactive so no component added below wakes before the wiring is done.
            var root = Go("Factory", null, 0, 0, W, H, false);
            // Screen-pixel position: the root's centre sits at the screen centre.
            Rt(root.transform).position = new Vector3(W / 2, H / 2, 0);
            root.AddComponent<Canvas>();
            var manager = root.AddComponent<FactoryManager>();
            manager.item_pre = Item("Item", prefabs.transform);

            // Item data is made at run time, and its object name and ID are set to the same
            // string.
            var ore = ScriptableObject.CreateInstance<FactoryItemData>();
            ore.name = ore.ID = "ore";
            ore.itemName = "矿石";
            ore.icon = Placeholder("ore");

            // Left to right on one row: machine at x -400, a 500-wide belt centred at 0 with its
            // ends at ±240 inside it, store at 400, and the arm 250 above the store.
            var machine = Img("Machine", root.transform, -400, 0, 200, 200).gameObject.AddComponent<StopingMachine>();
            machine.minertal = ore;
            var belt = Img("Belt", root.transform, 0, 0, 500, 80).gameObject.AddComponent<BandCarrier>();
            belt.InputNode = machine.gameObject;
            belt.start = Go("belt_start", belt.transform, -240, 0, 10, 10).transform;
            belt.end = Go("belt_end", belt.transform, 240, 0, 10, 10).transform;
            belt.carringItemLot = Item("belt_item", belt.transform);
            var store = Img("Store", root.transform, 400, 0, 200, 200).gameObject.AddComponent<Store>();
            // Links run machine to belt to store; the arm takes from the belt and puts into the
            // store.
            store.InputNode = belt;
            var arm = Img("RobotArm", root.transform, 400, 250, 100, 100).gameObject.AddComponent<FactoryRobotArm>();
            arm.inputNode = belt;
            arm.outPutNode = store;
            arm.carryTime = 1;
            // Activating the root wakes every component added above, now that their links are set.
            root.SetActive(true);
            return root;
        }

        static FactoryItem Item(string name, Transform parent)
        {
            var item = Go(name, parent, 0, 0, 60, 60).AddComponent<FactoryItem>();
            item.image_Icon = Img(name + "_icon", item.transform, 0, 0, 60, 60);
            return item;
        }

        // Each node's slots and what they hold.
        public static string Show(GameObject root)
        {
            // N turns missing item data into "-" so an empty slot still prints a line.
            string N(FactoryItemData d) => d ? d.itemName : "-";
            var sb = new StringBuilder("factory:\n");
            // Sections print machines, belts, stores, then arms; this GetComponentsInChildren
            // overload skips inactive objects.
            foreach (var m in root.GetComponentsInChildren<StopingMachine>())
                sb.Append($" {m.name}: output {N(m.output.itemDatas)}\n");
            foreach (var b in root.GetComponentsInChildren<BandCarrier>())
                sb.Append($" {b.name}: carrying {N(b.store.itemDatas)}, output {N(b.output.itemDatas)}\n");
            foreach (var s in root.GetComponentsInChildren<Store>())
                sb.Append($" {s.name}: store {N(s.output.itemDatas)}\n");
            foreach (var a in root.GetComponentsInChildren<FactoryRobotArm>())
                sb.Append($" {a.name}: holding {N(a.carringItem)}\n");
            return sb.ToString();
        }
    }
}
