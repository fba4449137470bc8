/*
 * Detects one swipe per drag from Unity's drag callbacks and invokes the GestureEvent entries for
 * that direction. OnBeginDrag stores the start position and OnDrag measures the offset from it.
 * Once that offset reaches sensitive pixels, TriggerInput fires and latches isTrigged until the
 * next drag begins.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

namespace EvlaLio.Plugins
{
	public class QuickGestrueTrigger : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
	{
		public float sensitive = 50.0f;
		public List<GestureEvent> events;

		public bool isDraging;
		public bool isPointDown;
		public bool isTrigged;
		public Vector2 delta;


		private Vector2 startPos;

		private void TriggerInput(UnityEngine.Vector2 delta)
		{
			if (delta.magnitude < this.sensitive)
				return;

			// The larger axis wins, and a tie between |x| and |y| goes vertical. Example: (40,
			// -30) is right and (40, 40) is up, while (30, 30) has a length of 42.4, under the
			// default 50, and fires nothing.
			if (delta.x >= 0 && delta.x > Mathf.Abs(delta.y))
			{
				TriggerEvent(GestureType.SwipeRight);
				
			}
			else if (delta.x < 0 && -delta.x > Mathf.Abs(delta.y))
			{
				TriggerEvent(GestureType.SwipeLeft);
			}
			else if (delta.y >= 0)
			{
				TriggerEvent(GestureType.SwipeUp);
			}
			else
			{
				TriggerEvent(GestureType.SwipeDown);
			}
			this.isTrigged = true;
		}

		private void TriggerEvent(GestureType type)
		{
			foreach (var item in this.events.Filter(item=>item.type == type))
			{
					item.evt_onTriggered.Invoke();
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			this.isDraging = true;
			this.isTrigged = false;
			this.startPos = eventData.position;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (this.isDraging && !this.isTrigged)
			{
				this.delta = eventData.position - this.startPos;
				this.TriggerInput(this.delta);
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			this.isDraging = false;
		}
	}

	[System.Serializable]
	public class GestureEvent
	{
		public GestureType type;
		public UnityEvent evt_onTriggered;
	}
}
