using System.Collections.Generic;
using UnityEngine;
using SolviTro.Environment;

namespace SolviTro.Player
{   
    /// <summary>
    /// Class handling all score related action. To get score, you need to.. get score.
    /// You shouldn't need to recalculate the score, unless you call multiple instances of this,
    /// but why would you do that, you can't uninstantiate it, but we don't talk about that
    /// do we? 
    /// </summary>
    public class Score
    {
        private int totalScore;
        private float distance; // Not really.
        private int droppedPassengers;
        private float playerHealth;
        private ScoreConstants constants;
        private int multiplier;
		private const float multiplierTimer = 10.0f;
		private bool runUpdate;
		private float finalMultTimer;
        private PassengerType prevColor;

        public delegate void emptyEvent();

        /// <summary>
		/// Occurs when on player collision mistake.
		/// </summary>
        public event emptyEvent CollisionMistake;

        public Score(ScoreConstants constants)
        {
            this.constants = constants;
            // Removing before adding keeps the handler from being subscribed twice to the same
            // bus.
            Bus.Instance.PassengerDropOff -= passengerDropped;
            Bus.Instance.PassengerDropOff += passengerDropped;
            totalScore = droppedPassengers = 0;
            Multiplier = 1;
            playerHealth = constants.baseHealth;
            prevColor = PassengerType.NONE;
            // Raising CollisionMistake runs onMistake, so a car hit costs health and resets the
            // multiplier.
            CollisionMistake += onMistake;
        }

        #region Properties
        /// <summary>
        /// Gets or sets the player health and returns it.
        /// </summary>
        /// <value>The health.</value>
        public float Health
        {
            get
            {
                return playerHealth;
            }
            set
            {
                // Health is clamped to 0 to baseHealth when set through this property; Update and
                // onMistake write the field directly and skip the clamp.
                if (value > constants.baseHealth)
                    playerHealth = constants.baseHealth;
                else if (value < 0f)
                    playerHealth = 0f;
                else
                    playerHealth = value;
            }
        }
        /// <summary>
        /// Gets or sets the distance travelled by the Bus. This won't do you any good,
        /// but it does seem to be healthy to have this.
        /// </summary>
        /// <value>The distance.</value>
        public float Distance
        {
            get
            {
                return distance;
            }
            set
            {
                distance = value;
            }
        }
        /// <summary>
        /// Gets or sets the multiplier.That does nothing to return a score, you really should just
        /// use TotalScore.
        /// </summary>
        /// <value>The multiplier.</value>
        public int Multiplier
        {
            get
            {
                return multiplier;
            }
            private set
            {
                // Clamps to minMult to maxMult, so with min 1 and max 5 a value of 7 becomes 5 and
                // 0 becomes 1.
                multiplier = value < constants.maxMult ? value > constants.minMult ? value : constants.minMult : constants.maxMult;
                // Any multiplier above the minimum restarts the 10-second timer, after which
                // checkTime drops it by one.
                if(multiplier > constants.minMult)
                {
                    startMultTimer();
                }
            }
        }
        /// <summary>
        /// Returns the Final Score. This is a droppedPassengers times base times multiplier element.
        /// </summary>
        /// <value>The total score.</value>
        public int TotalScore
        {
            get
            {
                // Pops any extraneous passengers so it recalculates.
                while(score.Count != 0)
                {
                    totalScore += score.Pop();
                }
                return totalScore;
            }
        }


        protected Stack<int> score = new Stack<int>();

        #endregion inspector viewable properties.

        #region Local Methods
		/// <summary>
		/// Called when passengers are dropped off
		/// </summary>
		/// <param name="args">Args.</param>
        public void passengerDropped(PassengerActionArgs args)
        {
            if (args.Action == ActionType.DropOff)
            {
                droppedPassengers++;
                // Will only be true when it drops off in range.
                calculateMult(args.Passenger);
                score.Push(scoreFormula());
                // Goes through the Health setter, so the gain never pushes health past baseHealth.
                Health += 0.1f;

                // Following fun sound plays only when successfully dropping off a passenger.
                AkSoundEngine.PostEvent(AudioConstants.Triggers.Cannon, GameObject.FindGameObjectWithTag("Player"));
            }
            if(args.Action == ActionType.WrongType)
            {
                AkSoundEngine.PostTrigger(AudioConstants.Triggers.BadDropoff, GameObject.FindGameObjectWithTag("Player"));
                Multiplier--;
            }
        }

        
        /// <summary>
		/// Lose Health over time
		/// </summary>
        public void Update()
        {
            // Writes the field directly, so health can fall below zero here.
            playerHealth -= constants.healthLossPerTime * Time.deltaTime;
        }

		/// <summary>
		/// Penalty when on collision mistake
		/// </summary>
        private void onCarMistake()
        {
			CollisionMistake();
		}

		/// <summary>
		/// Lose Health on a mistake and resets multiplier
		/// </summary>
        public void onMistake()
        {
            // Player needs to feel this to encourage actually accurate play.
            playerHealth -= constants.healthLossPerError;
            Multiplier = 1;
        }

		public ScoreInfo getInfo()
        {
			Distance = LevelManager.Instance.DistanceTraveled;
			var temp = new ScoreInfo();
            temp.Multiplier = Multiplier;
            // This actually ensures that we have accurate score data.
            temp.Score = TotalScore + (int)(Distance * constants.distanceScore);
            // checkTime may lower the multiplier, but it has already been copied above, so the
            // shown value lags by one call.
            temp.timePercent = checkTime();
            temp.Currency = currencyConversion(temp.Score);
			temp.healthPercent = playerHealth / constants.baseHealth;
			return temp;
        }

		/// <summary>
        /// Resets the multipler, as you've done something like collide with cars or something? 
        /// </summary>
        public void resetMultiplier()
        {
            Multiplier = 1;
        }

		/// <summary>
		/// For debugging, Prints the total score for current play
		/// </summary>
        public void printScoreHandler()
        {
            string temp = "Score Handler:";
            temp += "\nScore: " + TotalScore;
            temp += "\nMultiplier: " + Multiplier;
            Debug.Log(temp);
        }
        #endregion

        #region Private Methods

        private float checkTime()
        {
            // Takesoff multiplier when final timer is hit
            if(runUpdate && Time.time > finalMultTimer)
            {
                // Cleared first, as the setter restarts the timer while the multiplier stays above
                // its minimum.
                runUpdate = false;
                Multiplier--;
            }
            // Determine the return value for the time percentage
            if(Time.time > finalMultTimer)
                return 0f;
            if(Multiplier == 1)
                return 0f;
            // Fraction of the 10-second window left; with 4 seconds remaining this gives 0.4.
            return (finalMultTimer - Time.time)/multiplierTimer;
        }

        /// <summary>
        /// Calculates the score of a successful passenger dropoff:
        /// 
        /// score = Multiplier * passengerScore
        /// </summary>
        /// <returns>The score.</returns>
        private int scoreFormula()
        {
            return Multiplier * constants.passengerScore;
        }


        private int calculateMult(PassengerType newType)
        {
            if (prevColor == newType)
            {
                Multiplier++;
            }
            prevColor = newType;
            return Multiplier;
        }

        private void startMultTimer()
        {
            finalMultTimer = Time.time + multiplierTimer;
            runUpdate = true;
        }

        private int currencyConversion(int score)
        {
            // Integer division: a score of 2999 gives 2 currency.
            return score / 1000;
        }

        #endregion        
    }
}
