/*
 * Turns Unity's collision and trigger callbacks into public events, so other components can react
 * to a GameObject's physics contacts without subclassing it. Each private callback raises its
 * matching event with the same argument. If no handler is attached, the callback does nothing.
 */
using UnityEngine;

namespace ObjectPool.Base
{
	/// <summary>
	/// Simple Event handlers for OnCollisionEnter/Stay/Exit and OnTriggerEnter/Stay/Exit.
	/// </summary>
	public class MonoEvents : MonoBehaviour
	{
		public delegate void OnCollisionEnterEventHandler(Collision c);
		public event OnCollisionEnterEventHandler OnCollisionEnterEvent;
		/// <summary>
		/// Unity finds these message methods by name, so they work even though they are private.
		/// Renaming one silently stops its event.
		/// </summary>
		private void OnCollisionEnter(Collision c)
		{
			if (OnCollisionEnterEvent != null)
				OnCollisionEnterEvent(c);
		}

		public delegate void OnCollisionStayEventHandler(Collision c);
		public event OnCollisionStayEventHandler OnCollisionStayEvent;
		private void OnCollisionStay(Collision c)
		{
			if (OnCollisionStayEvent != null)
				OnCollisionStayEvent(c);
		}

		public delegate void OnCollisionExitEventHandler(Collision c);
		public event OnCollisionExitEventHandler OnCollisionExitEvent;
		private void OnCollisionExit(Collision c)
		{
			if (OnCollisionExitEvent != null)
				OnCollisionExitEvent(c);
		}

		#region trigger
		/// <summary>
		/// Trigger callbacks receive only the other Collider, not a Collision, because Unity
		/// supplies no contact details for triggers.
		/// </summary>
		public delegate void OnTriggerEnterEventHandler(Collider c);
		public event OnTriggerEnterEventHandler OnTriggerEnterEvent;
		private void OnTriggerEnter(Collider c)
		{
			if (OnTriggerEnterEvent != null)
				OnTriggerEnterEvent(c);
		}

		public delegate void OnTriggerStayEventHandler(Collider c);
		public event OnTriggerStayEventHandler OnTriggerStayEvent;
		private void OnTriggerStay(Collider c)
		{
			if (OnTriggerStayEvent != null)
				OnTriggerStayEvent(c);
		}

		public delegate void OnTriggerExitEventHandler(Collider c);
		public event OnTriggerExitEventHandler OnTriggerExitEvent;
		private void OnTriggerExit(Collider c)
		{
			if (OnTriggerExitEvent != null)
				OnTriggerExitEvent(c);
		}
		#endregion
	}
}
