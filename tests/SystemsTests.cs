/*
 * Checks shared game systems one at a time: the frame counter's text and colour, camera
 * interpolation on Space, the lane grid around the bus, the named event manager, persistent
 * singletons across scene loads, and the not-found exception types. Each test builds its own Play
 * except the exception test, which needs no running game.
 */
using System.Linq;
using SolviTro;
using SolviTro.Player;
using SolviTro.Tools.Exceptions;
using SolviTro.Tools.Util;
using SolviTro.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BusGame.Tests
{
    public class SystemsTests
    {
        [Fact]
        public void FrameCounterShowsFpsInTheColourOfItsBand()
        {
            using var play = new Play().Start();
            play.Game.Wait(1);
            Text counter = Play.Find("FrameCounter").GetComponent<Text>();
            // With fixed 0.02-second frames the counter reads 50 FPS and 20 ms, which falls in the
            // green band.
            Assert.Equal("FPS : 50.00 \nMS : 20.00", counter.text);
            Assert.Equal(Color.green, counter.color);
            Assert.Equal("FPS Counter Panel", counter.transform.parent.name);
        }

        [Fact]
        public void SpaceRunsTheCameraInterpolationToItsPose()
        {
            using var play = new Play().Start();
            var interpolation = Play.Find("Main Camera").GetComponent<CamInterpMovement>();
            Assert.True(interpolation.IsInterComplete);
            Assert.True(PlayerCon.Instance.canMove);
            Assert.Equal(0.05f, PlayerCon.Instance.LaneChangeSpeed);
            // Space starts the interpolation: one second later it is not complete, it finishes
            // within six seconds, and it ends with an x rotation near 45.5 degrees.
            play.Game.Key("Space");
            play.Game.Wait(1);
            Assert.False(interpolation.IsInterComplete);
            Assert.True(play.Until(() => interpolation.IsInterComplete, 6));
            Assert.InRange(interpolation.transform.eulerAngles.x, 45.4f, 45.6f);
        }

        [Fact]
        public void BoundGridTellsWhichLaneACarBesideTheBusIsIn()
        {
            using var play = new Play().Start();
            // A sedan at x -2 beside the bus sets only the left flag; moved to z 20, it clears all
            // three.
            var car = (GameObject)Object.Instantiate(Resources.Load("prefabs/spawnables/cars/Sedan"), new Vector3(-2, 0, 0), Quaternion.identity);
            play.Game.Wait(0.1f);
            BoundGrid grid = BoundGrid.Instance;
            Assert.True(grid.LeftGrid);
            Assert.False(grid.CenterGrid || grid.RightGrid);
            car.transform.position = new Vector3(0, 0, 20);
            play.Game.Wait(0.1f);
            Assert.False(grid.LeftGrid || grid.CenterGrid || grid.RightGrid);
        }

        [Fact]
        public void EventSystemManagerAddsRemovesAndClearsListeners()
        {
            using var play = new Play();
            int calls = 0;
            UnityEngine.Events.UnityAction count = () => calls++;
            // Registering the same listener twice makes one trigger call it twice; one
            // StopListening removes only one of them, HardInit drops the rest, and the log must
            // contain NotInvokes.
            EventSystemManager.StartListening("Honk", count);
            EventSystemManager.StartListening("Honk", count);
            EventSystemManager.TriggerEvent("Honk");
            Assert.Equal(2, calls);
            EventSystemManager.StopListening("Honk", count);
            EventSystemManager.TriggerEvent("Honk");
            Assert.Equal(3, calls);
            EventSystemManager.HardInit();
            EventSystemManager.TriggerEvent("Honk");
            Assert.Equal(3, calls);
            Assert.Contains("NotInvokes", play.Log);
        }

        /// <summary>
        /// Local subclasses give each singleton kind its own static Instance.
        /// </summary>
        public class Keeper : PersistentSingleton<Keeper> { }
        public class Humble : PersistentHumbleSingleton<Humble> { }

        [Fact]
        public void PersistentSingletonsKeepOneInstanceAcrossScenes()
        {
            using var play = new Play();
            // Of two Keepers, the first is kept through the scene load and the second is
            // destroyed.
            var first = new GameObject("Keeper").AddComponent<Keeper>();
            var second = new GameObject("Keeper2").AddComponent<Keeper>();
            play.Game.Load("Store");
            Assert.Same(first, Keeper.Instance);
            Assert.NotNull(Play.Find("Keeper"));
            Assert.Null(Play.Find("Keeper2"));

            // Read before its Awake, as another script's Awake may do, it is kept all the same.
            Object.Destroy(first.gameObject);
            play.Game.Wait(0.02f);
            var early = Engine.Build(() => new GameObject("EarlyKeeper").AddComponent<Keeper>());
            Assert.Same(early, Keeper.Instance);
            early.gameObject.SetActive(false);
            early.gameObject.SetActive(true);
            play.Game.Load("Credits");
            Assert.NotNull(Play.Find("EarlyKeeper"));

            // The humble kind works the other way: the newer instance replaces the older one,
            // which is gone after the load.
            var older = new GameObject("Humble").AddComponent<Humble>();
            play.Game.Wait(0.1f);
            var newer = new GameObject("Humble2").AddComponent<Humble>();
            play.Game.Load("Credits");
            Assert.Null(Play.Find("Humble"));
            Assert.Same(newer, Humble.Instance);
        }

        [Fact]
        public void ObjectNotFoundKeepsItsFixedMessageAndTheNamesGiven()
        {
            // The message stays fixed whatever name is passed, and the parameterless form leaves
            // ObjectName null.
            var one = new ObjectNotFound("Bus");
            Assert.Equal("Object not found", one.Message);
            Assert.Equal("Bus", one.ObjectName);
            Assert.Null(new ObjectNotFound().ObjectName);
            var many = new ObjectsNotFound(new[] { "Bus", "Stop" });
            Assert.Equal("Objects not found", many.Message);
            Assert.Equal(new[] { "Bus", "Stop" }, many.ObjectNames);
        }
    }
}
