using UnityEngine;

namespace SolviTro.Player {

    /*
     * Score formula
     * (dropoff * timeScalar) + (distance * distanceScalar)
     */
	/// <summary>
	/// Score constants.
	/// </summary>
    public class ScoreConstants : ScriptableObject {
        /// <summary>
        /// Binaural score per dorffOff ... right now not binaural.
        /// </summary>
        [Header("Score", order = 101)]public int passengerScore;
        /// <summary>
        /// Score rate per unit of distance traveled
        /// </summary>
		public float distanceScore;
        /// <summary>
        /// Multipliers form
        /// </summary>
        [Header("Multipliers", order = 102)]
        /// <summary>
        /// Minimum of multipliers. Base = 1
        /// </summary>
		public int minMult;
		/// <summary>
		/// Max multiplier you can earn
		/// </summary>
		public int maxMult;
        /// <summary>
        /// Depletes when hitting a car or not placing passenger correctly.
        /// </summary>
        [Header("Health", order = 103)]
        /// <summary>
        /// Just base health.
        /// </summary>
        public float baseHealth;
        /// <summary>
        /// Health loss when you hit an object like a car.
        /// </summary>
		public float healthLossPerError;
        /// <summary>
		/// The health loss per time.
		/// </summary>
		public float healthLossPerTime;
        
    }
}
