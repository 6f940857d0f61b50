/*
 * Drives a started game to a bus stop and checks what dropping passengers off does. A passenger of
 * the stop's colour leaves the bus and adds score and health. A wrong colour stays aboard and sets
 * the multiplier back to 1. Nothing is dropped out of range, and a cloned bus takes over the
 * controller. Drops go through clicks on the colour buttons, except in the multiplier test, which
 * calls Score directly and lets its timers run out.
 */
using System.Linq;
using BusGame.Host;
using SolviTro.Environment;
using SolviTro.Environment.BusStops;
using SolviTro.Player;
using Xunit;

namespace BusGame.Tests
{
    public class DropOffTests
    {
        /// <summary>Waits for a spawned stop, steers to its side of the road and waits until it is in range.</summary>
        internal static BusStop ReachStop(Play play)
        {
            BusStop stop = null;
            // The predicate assigns stop inside the lambda, so the first stop found with z below
            // 40 is kept after Until returns; Show gives the failure message.
            Assert.True(play.Until(() => (stop = LevelManager.Instance.getStops().FirstOrDefault(s => s.transform.position.z < 40)) != null, 40), play.Show());
            // A stop at x = -4 gives lane 1, and one at x = 4 gives lane 3.
            int lane = stop.transform.position.x < 0 ? 1 : 3;
            // Moves one lane per tap with a 0.1 wait after each, until Game.Lane matches; from
            // lane 3 to lane 1 that is two Left taps.
            while (Game.Lane != lane) { play.Game.Tap(lane < Game.Lane ? "Left" : "Right"); play.Game.Wait(0.1f); }
            Assert.True(play.Until(() => play.Bus.inRange, 15), play.Show());
            return stop;
        }

        /// <summary>
        /// Gives Green for Purple and Purple for any other colour, so the result always differs
        /// from t.
        /// </summary>
        static PassengerType Other(PassengerType t) => t == PassengerType.Purple ? PassengerType.Green : PassengerType.Purple;

        [Fact]
        public void RightColourScoresWithMultiplierAndHealthWrongColourLowersTheMultiplier()
        {
            using var play = new Play().Start();
            Passengers aboard = play.Game.Assets.passengers;
            BusStop stop = ReachStop(play);
            PassengerType colour = stop.Type, other = Other(colour);
            aboard.addPassenger(colour); aboard.addPassenger(colour); aboard.addPassenger(other);
            Score score = LevelManager.Instance.score;
            float health = score.Health;

            play.Game.Click(colour.ToString());
            // The first right drop scores 250 at multiplier 1, and the second scores 500 at
            // multiplier 2, making 750; health rises by 0.1, capped at 1.
            Assert.Equal(250, score.TotalScore);
            Assert.Equal(System.Math.Min(1f, health + 0.1f), score.Health, 2);
            play.Game.Click(colour.ToString());
            Assert.Equal(250 + 500, score.TotalScore);
            Assert.Equal(2, score.Multiplier);
            Assert.Equal(0, play.Bus.passengerCount(colour));
            Assert.Contains("Wwise: PostEvent Cannon on Bus", play.Log);

            play.Game.Click(other.ToString());
            Assert.Equal(1, score.Multiplier);
            Assert.Equal(1, play.Bus.passengerCount(other));
            Assert.Contains("Wwise: PostTrigger Unhappy on Bus", play.Log);

            play.Game.Click(colour.ToString());
            // No passenger of the stop's colour is left aboard, so this click adds nothing and the
            // total stays 750.
            Assert.Equal(750, score.TotalScore);
        }

        [Fact]
        public void MultiplierStopsAtItsMaximumAndDropsByOneWhenItsTimerRunsOut()
        {
            using var play = new Play().Start();
            // No traffic, so no car hit resets the multiplier while its timers run out.
            UnityEngine.Object.FindObjectOfType<SolviTro.Enviroment.Cars.AIManager>().enabled = false;
            Score score = LevelManager.Instance.score;
            var drop = new PassengerActionArgs(PassengerType.Green, PassengerType.Green, ActionType.DropOff);
            // Six drops step the multiplier 1, 2, 3, 4, 5 and then hold it at 5, giving 250 × 20 =
            // 5000.
            for (int i = 0; i < 6; i++) score.passengerDropped(drop);
            Assert.Equal(5, score.Multiplier);
            Assert.Equal(250 * (1 + 2 + 3 + 4 + 5 + 5), score.TotalScore);
            Assert.Equal(1, score.Health);
            Assert.InRange(LevelManager.Instance.scoreInfo().timePercent, 0.95f, 1f);
            play.Game.Wait(10.1f);
            ScoreInfo info = LevelManager.Instance.scoreInfo();
            Assert.Equal(4, score.Multiplier);
            // After each step down, timePercent is back near full, so the next step needs another
            // full timer.
            Assert.InRange(info.timePercent, 0.95f, 1f);
            play.Game.Wait(10.1f);
            LevelManager.Instance.scoreInfo();
            Assert.Equal(3, score.Multiplier);
            // A mistake sets the multiplier from 3 straight to 1, not one step down.
            score.onMistake();
            Assert.Equal(1, score.Multiplier);
        }

        [Fact]
        public void ASecondBusTakesOverTheControllerAndTheDropOffsOfTheOldOne()
        {
            using var play = new Play().Start();
            BusStop stop = ReachStop(play);
            Bus old = play.Bus;
            play.Game.Assets.passengers.addPassenger(stop.Type);
            play.Game.Assets.passengers.addPassenger(stop.Type);
            var bus = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(old.gameObject);
            play.Game.Wait(0.1f);
            Assert.Empty(UnityEngine.Engine.Errors);
            // The old bus is gone after the 0.1 wait, and Unity's null comparison reports a
            // destroyed object as null.
            Assert.True(old == null);
            Assert.Same(bus.GetComponent<PlayerCon>(), PlayerCon.Instance);

            play.Game.Click(stop.Type.ToString());
            // Two passengers were added before the clone, and one drop leaves one, so the new bus
            // carries on with the old one's load and drop-offs.
            Assert.Equal(1, play.Bus.passengerCount(stop.Type));
        }

        [Fact]
        public void NothingIsDroppedOutOfRange()
        {
            using var play = new Play().Start();
            play.Game.Assets.passengers.addPassenger(PassengerType.Orange);
            play.Game.Wait(1);
            // After one second no stop is in range yet, so the click keeps the passenger aboard
            // and the score stays 0.
            Assert.False(play.Bus.inRange);
            play.Game.Click("Orange");
            Assert.Equal(1, play.Bus.passengerCount(PassengerType.Orange));
            Assert.Equal(0, LevelManager.Instance.score.TotalScore);
        }
    }
}
