/*
 * Lets a list of SimpleEvent entries, each a trigger type and a UnityEvent, react to Unity
 * lifecycle, physics and pointer callbacks. Every callback calls TriggerEvents with its type,
 * which invokes each matching entry in list order, so several entries may share a type. Pointer
 * callbacks are hooked up in Awake through AddListener, before the OnAwake entries fire.
 */
namespace EvlaLio.Plugins
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class QuickEventTrigger : MonoBehaviour
	{
		public List<SimpleEvent> events;
		private void Awake()
		{
			this.AddListener(EventTriggerType.PointerClick, x =>
			{
				this.OnPointerClick();
			});

			this.AddListener(EventTriggerType.PointerDown, x =>
			{
				this.OnPointerDown();
			});

			this.AddListener(EventTriggerType.PointerUp, x =>
			{
				this.OnPointerUp();
			});

			this.AddListener(EventTriggerType.PointerEnter, x =>
			{
				this.OnPointerEnter();
			});

			this.AddListener(EventTriggerType.PointerExit, x =>
			{
				this.OnPointerExit();
			});
			// Unity runs Awake before OnEnable and Start, so OnAwake entries fire first, then
			// OnEnable, then OnStart.
			this.TriggerEvents(TriggerType.OnAwake);
		}

		private void Start()
		{
			this.TriggerEvents(TriggerType.OnStart);
		}

		private void Update()
		{
			// Fires once per tap: on the frame the first finger lifts, or the mouse button is
			// released.
			if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0))
			{
				this.TriggerEvents(TriggerType.OnClickAnyWhere);
			}
			// Runs every frame, after any OnClickAnyWhere entries for the same frame.
			this.TriggerEvents(TriggerType.OnUpdata);
		}

		/// <summary>
		/// Called without an argument, this raises the OnEnable entries.
		/// </summary>
		public void TriggerEvents(TriggerType type = TriggerType.OnEnable)
		{
			foreach (var item in this.events)
			{
				if (item.type == type)
				{
					item.evt_onTriggered.Invoke();
				}
			}
		}

		private void OnEnable()
		{
			this.TriggerEvents(TriggerType.OnEnable);
		}

		private void OnDisable()
		{
			this.TriggerEvents(TriggerType.OnDisable);
		}

		private void OnDestroy()
		{
			this.TriggerEvents(TriggerType.OnDestroy);
		}

		/// <summary>
		/// Trigger and collision callbacks arrive only when Unity's physics rules for colliders and
		/// rigidbodies are met. The other collider is not passed on to the entries.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			this.TriggerEvents(TriggerType.OnTriggerEnter);
		}

		private void OnTriggerExit(Collider other)
		{
			this.TriggerEvents(TriggerType.OnTriggerExit);
		}

		private void OnTriggerStay(Collider other)
		{
			this.TriggerEvents(TriggerType.OnTriggerStay);
		}

		private void OnCollisionEnter(Collision collision)
		{
			this.TriggerEvents(TriggerType.OnCollisionEnter);
		}

		private void OnCollisionExit(Collision collision)
		{
			this.TriggerEvents(TriggerType.OnCollisionExit);
		}

		private void OnCollisionStay(Collision collision)
		{
			this.TriggerEvents(TriggerType.OnCollisionStay);
		}

		private void OnPointerClick()
		{
			this.TriggerEvents(TriggerType.OnPointerClick);
		}

		private void OnPointerDown()
		{
			this.TriggerEvents(TriggerType.OnPointerDown);
		}

		private void OnPointerUp()
		{
			this.TriggerEvents(TriggerType.OnPointerUp);
		}

		private void OnPointerEnter()
		{
			this.TriggerEvents(TriggerType.OnPointerEnter);
		}

		private void OnPointerExit()
		{
			this.TriggerEvents(TriggerType.OnPointerExit);
		}

		private void OnClinkAnyWhere()
		{
		}

		public enum TriggerType
		{
			OnAwake,
			OnStart,
			OnUpdata,
			OnEnable,
			OnDisable,
			OnDestroy,
			OnTriggerEnter,
			OnTriggerExit,
			OnTriggerStay,
			OnCollisionEnter,
			OnCollisionExit,
			OnCollisionStay,
			OnPointerClick,
			OnPointerDown,
			OnPointerUp,
			OnPointerEnter,
			OnPointerExit,
			OnClickAnyWhere,
			OnGameAwake,
			OnGameStart,
			OnGameUpdate,
		}

		[System.Serializable]
		public class SimpleEvent
		{
			public TriggerType type;
			public UnityEvent evt_onTriggered;
			/// <summary>
			/// Invokes this entry alone, whatever its type.
			/// </summary>
			public void TestInvoke()
			{
				this.evt_onTriggered?.Invoke();
			}
		}
	}
}
