/*
 * Four play-through tests check the running world against the level's own state. They cover HUD
 * values against LevelManager's score info, car lanes and the health cost of a hit, a car's state
 * change and a standalone Radar, and a long sampled run. That run checks speed, distance, the
 * cycle of road areas, the tunnel and the reuse of pedestrian objects. Each test starts its own
 * Play in a `using` declaration, so the run is disposed when the test ends.
 */
using System.Collections.Generic;
using System.Linq;
using BusGame.Host;
using SolviTro;
using SolviTro.Enviroment.Cars;
using SolviTro.Environment;
using SolviTro.Environment.Pedestrians;
using SolviTro.Player;
using SolviTro.Spawners;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BusGame.Tests
{
    public class WorldTests
    {
        [Fact]
        public void HudShowsScoreCountsTimerFuelAndTheUpcomingStop()
        {
            using var play = new Play().Start();
            play.Game.Assets.passengers.addPassenger(PassengerType.Purple);
            play.Game.Assets.passengers.addPassenger(PassengerType.Purple);
            play.Game.Wait(2);
            ScoreInfo info = LevelManager.Instance.scoreInfo();
            Assert.Equal(info.Score.ToString(), Play.Text("score_num"));
            Assert.Equal("x1", Play.Text("Multiplier"));
            Assert.Equal("2", Play.Text("PurpleText"));
            Assert.Equal("0", Play.Text("OrangeText"));
            // Before any drop-off the multiplier timer bar is empty.
            Assert.Equal(0, Play.Find("mult_timer_bar").GetComponent<Image>().fillAmount);
            float fuel = Play.Find("FuelPointer").transform.localEulerAngles.z;
            // The fuel needle angle follows health, rounded to whole degrees: healthPercent 1
            // gives (90-180+360)%360 = 270, 0.5 gives 0, and 0 gives 90.
            Assert.Equal((90 - 180 * info.healthPercent + 360) % 360, fuel, 0);

            var stop = DropOffTests.ReachStop(play);
            string[] colours = { "PurpleImage", "YellowImage", "GreenImage", "OrangeImage" };
            // `Where` keeps the array's order, so exactly one colour image may be visible and it
            // must match the stop's type.
            Assert.Equal(new[] { stop.Type + "Image" }, colours.Where(c => Play.Find(c) != null));
            // The sign of the stop's x picks the arrow: a positive x shows only RightImage.
            Assert.NotNull(Play.Find(stop.transform.position.x > 0 ? "RightImage" : "LeftImage"));
            Assert.Null(Play.Find(stop.transform.position.x > 0 ? "LeftImage" : "RightImage"));

            play.Game.Assets.passengers.addPassenger(stop.Type);
            play.Game.Assets.passengers.addPassenger(stop.Type);
            // Two passengers of the stop's colour, delivered with two clicks, raise the multiplier
            // to x2. After a one-second wait the timer bar must have drained a little from full.
            play.Game.Click(stop.Type.ToString());
            play.Game.Click(stop.Type.ToString());
            play.Game.Wait(1);
            Assert.Equal("x2", Play.Text("Multiplier"));
            float timer = Play.Find("mult_timer_bar").GetComponent<Image>().fillAmount;
            Assert.InRange(timer, 0.8f, 0.95f);
        }

        [Fact]
        public void CarsComeInLanesAndAHitIsAMistakeOnlyOutsideTheWobble()
        {
            using var play = new Play().Start();
            CarAI car = null;
            Assert.True(play.Until(() => (car = Object.FindObjectsOfType<CarAI>().FirstOrDefault()) != null, 10));
            Assert.Contains(car.transform.position.x, new[] { -2f, 0f, 2f });
            // Lanes sit 2 units apart. For example, x = -2 gives Lane 0, x = 0 gives 1 and x = 2
            // gives 2.
            Assert.Equal((int)car.Lane, Mathf.RoundToInt(car.transform.position.x / 2) + 1);
            // `Game.Lane` counts one higher than the car's lane. The loop taps toward the car,
            // with a short wait after each tap, until the bus is in the car's path.
            while (Game.Lane != (int)car.Lane + 1) { play.Game.Tap(Game.Lane > (int)car.Lane + 1 ? "Left" : "Right"); play.Game.Wait(0.1f); }
            Score score = LevelManager.Instance.score;
            float before = 0;
            // Until the bus starts rotating, each poll stores the current health, so `before`
            // holds the last reading taken before the hit.
            Assert.True(play.Until(() => { if (play.Bus.IsRotating) return true; before = score.Health; return false; }, 20), play.Show());
            Assert.InRange(before - score.Health, 0.2f, 0.21f);
            Assert.Equal(1, score.Multiplier);
            Assert.NotNull(Play.Find("P_impact(Clone)"));

            // A second car into the bus during the wobble costs nothing.
            float during = score.Health;
            // A copy of the first car is placed right on the bus while it is still rotating.
            Object.Instantiate(car.gameObject, play.Bus.transform.position, Quaternion.identity);
            play.Game.Wait(0.1f);
            Assert.InRange(during - score.Health, 0f, 0.01f);
            Assert.True(play.Until(() => !play.Bus.IsRotating, 10));
            // Once the wobble ends, the bus's yaw must be back to 0 to one decimal place.
            Assert.Equal(0, play.Bus.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void ACarPushedIntoTheSlowStateReturnsToNormalAndARadarSeesOnlyWhatIsInRangeNow()
        {
            using var play = new Play().Start();
            CarAI car = null;
            Assert.True(play.Until(() => (car = Object.FindObjectsOfType<CarAI>().FirstOrDefault(c => c.enabled)) != null, 20));
            car.pushSlowState = car.testState = true;
            play.Game.Wait(0.1f);
            Assert.Equal(CarAI.CarState.Slow, car.CurrentState);
            Assert.True(play.Until(() => car.CurrentState == CarAI.CarState.Normal, 2));

            // A radar left with its unset layer mask scans every layer.
            var radar = new GameObject("Radar").AddComponent<Radar>();
            radar.tagFilter = "Car";
            radar.excludedObjects = new List<Collider>();
            radar.transform.position = car.transform.position;
            radar.FireRadar();
            Assert.True(radar.IsOccupied);
            // Once the radar is 50 units above the car, the call with an argument of 2 must find
            // nothing.
            radar.transform.position = car.transform.position + new Vector3(0, 50, 0);
            radar.FireRadar(2);
            Assert.False(radar.IsOccupied);
        }

        [Fact]
        public void SpeedDistanceAndTheTunnelCycleRunWithSpawnersRecyclingTheirObjects()
        {
            using var play = new Play().Start();
            float startSpeed = LevelManager.Instance.speed;
            var seen = new HashSet<GameObject>();
            int activations = 0;
            bool tunnel = false, ducked = false;
            var active = new HashSet<GameObject>();
            var areas = new HashSet<int>();
            int overlaps = 0;
            // The predicate always returns false, so the whole limit runs and the lambda serves
            // only to sample the world on each poll.
            play.Until(() =>
            {
                areas.Add(RoadSpawner.Instance.curArea);
                // Passengers of a group stand one behind the other along their spawner's side.
                var spots = Object.FindObjectsOfType<AiPedestrian>().Select(p => p.transform.position).ToList();
                // A pedestrian counts as overlapping if another one has exactly the same x and
                // lies less than 0.55 away in z. Each such pair is counted twice.
                overlaps += spots.Count(a => spots.Any(b => a != b && a.x == b.x && Mathf.Abs(a.z - b.z) < 0.55f));
                var now = Object.FindObjectsOfType<AiPedestrian>().Select(p => p.gameObject).ToList();
                activations += now.Count(p => !active.Contains(p));
                active = new HashSet<GameObject>(now);
                seen.UnionWith(now);
                // The tunnel counts as seen only if transition pieces exist while the road is in
                // area 0.
                tunnel |= RoadSpawner.Instance.curArea == 0 && GameObject.FindGameObjectsWithTag("TransitionPiece").Length > 0;
                ducked |= Play.Find("Main Camera").GetComponent<TunnelTrigger>().tunnelCollisions > 0;
                return false;
            }, 40);
            Assert.True(LevelManager.Instance.speed > startSpeed + 1);
            Assert.True(LevelManager.Instance.DistanceTraveled > 40);
            Assert.True(tunnel);
            Assert.True(ducked);
            Assert.NotEqual(0, RoadSpawner.Instance.curArea);
            // Over the run the sampled areas must cover exactly 0 to 3.
            Assert.Equal(new[] { 0, 1, 2, 3 }, areas.OrderBy(a => a));
            Assert.Equal(0, overlaps);
            // LevelManager's run time and GameManager's timer must agree to within 0.05.
            Assert.InRange(LevelManager.Instance.RunTime - GameManager.Instance.TimeSinceStartedRunning, 0, 0.05f);
            Assert.True(activations > seen.Count, activations + " activations of " + seen.Count + " pedestrians");
            Assert.Empty(Engine.Errors);
        }
    }
}
