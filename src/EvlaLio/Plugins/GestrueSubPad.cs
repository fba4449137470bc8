/*
 * Forwards begin-drag, drag and end-drag events received by this object to the QuickGestrueTrigger
 * on itself or its nearest ancestor. The trigger is found on first use and cached, so drags that
 * start on a child element still reach its swipe detection.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


namespace EvlaLio.Plugins
{
	public class GestrueSubPad : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
	{
		[HideInInspector]
        [SerializeField]
		private QuickGestrueTrigger _trigger;
		public QuickGestrueTrigger trigger
		{
			get
			{
				if (!_trigger)
				{
					_trigger = GetComponentInParent<QuickGestrueTrigger>();
				}
				return _trigger;
			}
			set
			{
				_trigger = value;
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			this.trigger.OnDrag(eventData);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			this.trigger.OnBeginDrag(eventData);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			this.trigger.OnEndDrag(eventData);
		}
	}
}
