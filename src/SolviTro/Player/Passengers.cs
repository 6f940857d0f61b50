using System.Collections.Generic;
using SolviTro.Environment;
using UnityEngine;

namespace SolviTro.Player
{
	/// <summary>
	/// Object with respect to the passengers the bus is carrying.
	/// </summary>
	public class Passengers : ScriptableObject
	{
		private Dictionary<PassengerType, int> passengers;

		/// <summary>
		/// Restricts the amount of passengers the bus can carry.
		/// Using "Max" will return the value.
		/// </summary>
		private int maxPassengerCount = 20;

		private void Awake()
		{
			// Only these four colours have keys; adding or removing any other type, NONE included,
			// does nothing and returns false.
			passengers = new Dictionary<PassengerType, int>(4);
			passengers.Add(PassengerType.Orange, 0);
			passengers.Add(PassengerType.Purple, 0);
			passengers.Add(PassengerType.Green, 0);
			passengers.Add(PassengerType.Yellow, 0);
		}

		/// <summary>
		/// Returns the number of passengers in the bus.
		/// </summary>
		/// <value>The count.</value>
		public int Count { get; private set; }

		/// <summary>
		/// Returns Max Passenger Amount
		/// </summary>
		/// <value>The max passengers.</value>
		public int Max
		{
			get
			{
				return maxPassengerCount;
			}
		}

		/// <summary>
		/// Return the count of a specific passenger type.
		/// </summary>
		/// <value>The <see cref="SolviTro.Player.Passengers"/> at the specified type.</value>
		/// <param name="type">Type.</param>
		public int this[PassengerType type]
		{
			get
			{
				if (passengers.ContainsKey(type))
					return passengers[type];
				// -1 marks a type that has no slot, so callers can tell it apart from an empty
				// slot.
				return -1;
			}
		}

		/// <summary>
		/// Retrieves the state of the passenger list.
		/// </summary>
		public bool Full
		{
			// Full is what caps the bus; addPassenger itself never checks the limit.
			get { return Count >= maxPassengerCount; }
		}

		/// <summary>
		/// Adds the passenger.
		/// </summary>
		/// <returns><c>true</c>, if passenger was added, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		public bool addPassenger(PassengerType type)
		{
			if (passengers.ContainsKey(type))
			{
				Count++;
				passengers[type]++;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes the passenger.
		/// </summary>
		/// <returns><c>true</c>, if passenger was removed, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		public bool removePassenger(PassengerType type)
		{
			if (passengers.ContainsKey(type))
			{
				// Nothing here stops a count going below zero; Bus only calls this after seeing a
				// positive count for that colour.
				Count--;
				passengers[type]--;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Resets the passengers.
		/// </summary>
		public void resetPassengers()
		{
			// Creating the dictionary on demand lets a reset work even before Awake has run.
			if (passengers == null)
				Awake();

			Count = 0;
			// The four colours are numbered 1 to 4.
			for (int i = 1; i <= passengers.Keys.Count; ++i)
			{
				passengers[(PassengerType)i] = 0;
			}
		}
	}
}
