using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SolviTro{
	/// <summary>
	/// Static string-keyed event registry; an event is created the first time anyone listens to it.
	/// </summary>
	public class EventSystemManager {
		/// <summary>
		/// Instiantate Event System. Only gets invoked once.
		/// Creates dictionary to hash event pairs
		/// </summary>

		private static Dictionary <string, UnityEvent> eventDictionary;
		
		static void Init () {

			if (eventDictionary == null) {
				eventDictionary = new Dictionary <string, UnityEvent> ();
			}
		}

        /// <summary>
        /// Drops every registered listener; used on scene reloads so listeners from the unloaded
        /// scene are not kept.
        /// </summary>
        public static void HardInit ()
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
		/// <summary>
		/// Add one listener to eventDictionary
		/// </summary>

		public static void StartListening (string eventName, UnityAction listener) {
			Init ();
			UnityEvent thisEvent = null;
			// Listening twice to the same name adds the listener twice.
			if (eventDictionary.TryGetValue (eventName, out thisEvent)) {
				thisEvent.AddListener (listener);
			} else {
				thisEvent = new UnityEvent ();
				thisEvent.AddListener (listener);
				eventDictionary.Add (eventName, thisEvent);
			}
		}

		/// <summary>
		/// Stop listening for event, removing the listener from its event
		/// </summary>
		/// <param name="eventName">Event name.</param>
		/// <param name="listener">Listener.</param>
		public static void StopListening (string eventName, UnityAction listener) {
			Init ();
			UnityEvent thisEvent = null;
			if (eventDictionary.TryGetValue (eventName, out thisEvent)) {
				thisEvent.RemoveListener (listener);
			}
		}

		/// <summary>
		/// Trigger the event passed 
		/// </summary>
		/// <param name="eventName">Event name.</param>
		public static void TriggerEvent (string eventName) {
			Init ();
			UnityEvent thisEvent = null;
			// Triggering a name with no listeners only logs.
			if (eventDictionary.TryGetValue (eventName, out thisEvent)) {
				thisEvent.Invoke ();
			} else { 
				Debug.Log ("NotInvokes");
			}
		}
    }
}
