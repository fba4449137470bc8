/*
 * Invokes evt_onClose when a press lands outside this UI object. The check raycasts the UI under
 * the pointer through the current EventSystem, and the isTriggered latch limits a held touch to
 * one check.
 */
namespace EvlaLio.Plugins
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class ClosePad : MonoBehaviour
	{
		public UnityEvent evt_onClose;
		public bool allowClickChildren;
		public bool isTriggered;
		private void Update()
		{
			// 判断输入
			if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
			{
				// 输入位置，包括鼠标和触摸
				Vector3 InputPosition = Input.mousePosition;
				// 存储射线碰撞的结果
				List<RaycastResult> results = new List<RaycastResult>();
				// 新建一个用于鼠标射线检测的消息
				// 将屏幕位置赋值给射线的位置
				PointerEventData eventData = new PointerEventData(EventSystem.current);
				eventData.position = new Vector2(InputPosition.x, InputPosition.y);
				// 调用射线检测
				EventSystem.current.RaycastAll(eventData, results);
				//发射的射线 
				//判断是否碰撞到UI物体
				if (!isTriggered)
				{
					isTriggered = true;
					this.CheckResult(results);
				}
			}
			// Mouse input leaves touchCount at 0, so the latch clears every frame and each mouse
			// press is checked. A touch is checked once, until all fingers lift.
			if (Input.touchCount == 0)
			{
				isTriggered = false;
			}
		}

		private void CheckResult(List<RaycastResult> results)
		{
			foreach (var item in results)
			{
				Debug.Log(item.gameObject.name);
				// A hit on this object keeps the pad open. So does a hit on a child whose nearest
				// ClosePad is this one, when allowClickChildren is set. A press with no UI hits
				// closes it.
				if (item.gameObject == gameObject)
				{
					return;
				}
				if (allowClickChildren)
			{
				var _closePad = item.gameObject.GetComponentInParent<ClosePad>();
				if (_closePad == this)
				{
					return;
				}
			}
			}
			this.OnClose();
		}

		public void OnClose()
		{
			this.evt_onClose.Invoke();
		}
	}
}
