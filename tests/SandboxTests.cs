/*
 * Exercises the Sandbox scene's fixtures: each test boots the game, loads Sandbox and waits a
 * tenth of a second before finding objects by name. One test follows the road ring as tiles get
 * props, lose them and wrap around. One drives keyboard keys for the bus flash, the bus tilt, the
 * meters and the cannon. The others run the fade styles, then check showcases, rotators, spawners
 * and the buttons that switch to other scenes.
 */
using System.Linq;
using SolviTro.Tools.Effects;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace BusGame.Tests
{
    public class SandboxTests
    {
        /// <summary>
        /// Shared setup; the caller owns the returned Play and must dispose it, which each test
        /// does with a using declaration.
        /// </summary>
        static Play Sandbox()
        {
            var play = new Play();
            play.Game.Load("Sandbox");
            play.Game.Wait(0.1f);
            return play;
        }

        static T Get<T>(string name) => Play.Find(name).GetComponent<T>();
        /// <summary>
        /// Counts every Transform in the scene, children included, whose name begins with one of
        /// the four prop prefixes.
        /// </summary>
        static int Props() => Object.FindObjectsOfType<Transform>().Count(t => new[] { "Cone", "Barrel", "Bench", "Lamp" }.Any(t.name.StartsWith));

        [Fact]
        public void TheRoadRingRefillsTheTileAheadClearsTheOneBehindAndWrapsAtItsEnd()
        {
            using var play = Sandbox();
            var ring = PlayerManager.Instance;
            // The ring ends at tile 6, and after wrapping its current tile must be 1.
            Assert.Equal(6, ring.endTile);
            int maxProps = 0;
            bool wrapped = false;
            float lastZ = 0;
            // On each frame the callback records the highest prop count seen and whether the
            // ring's z went backwards, which marks the wrap; up to 20 seconds are allowed.
            play.Until(() =>
            {
                maxProps = System.Math.Max(maxProps, Props());
                wrapped |= ring.transform.position.z < lastZ;
                lastZ = ring.transform.position.z;
                return wrapped;
            }, 20);
            Assert.True(wrapped);
            // Props must appear at some point but never exceed 14 at once, so tiles behind are
            // cleared as tiles ahead are filled.
            Assert.InRange(maxProps, 1, 14);
            play.Game.Wait(0.02f);
            Assert.Equal(1, ring.currentTile);
            // The run is expected to log that PlayerManager.setActive(false) could not be invoked.
            Assert.Contains("Trying to Invoke method: PlayerManager.setActive(false) couldn't be called.", play.Log);
        }

        [Fact]
        public void KeysFlashAndTiltTheBusFireTheCannonAndAnimateTheMeters()
        {
            using var play = Sandbox();
            var bus = Play.Find("SandboxBus");
            // Keys are read on every frame, also on one without a fixed step.
            Time.timeScale = 0;
            play.Game.Key("Q");
            Assert.False(bus.GetComponent<MeshRenderer>().enabled);
            Time.timeScale = 1;
            play.Game.Wait(1.2f);
            Assert.True(bus.GetComponent<MeshRenderer>().enabled);
            Time.timeScale = 0;
            // Space pressed while frozen starts the meters. A quarter second later the gas meter
            // is between 0.8 and 0.95 and the feedback sprite is partly faded. After another
            // second the meter settles at 0.5, the sprite is opaque at y 3 and the bus yaw reads
            // 356 degrees.
            play.Game.Key("Space");
            Time.timeScale = 1;
            play.Game.Wait(0.25f);
            Assert.InRange(Get<Image>("GasMeter").fillAmount, 0.8f, 0.95f);
            Assert.InRange(Get<SpriteRenderer>("FeedbackSprite").color.a, 0.1f, 0.9f);
            play.Game.Wait(1);
            Assert.Equal(356, bus.transform.eulerAngles.y, 1);
            Assert.Equal(0.5f, Get<Image>("GasMeter").fillAmount, 1);
            Assert.Equal(1, Get<SpriteRenderer>("FeedbackSprite").color.a, 1);
            Assert.Equal(3, Play.Find("FeedbackSprite").transform.position.y, 1);
            Assert.Equal(0, Get<Image>("ProgressBar").fillAmount);
            // Pressing Q again brings the bus yaw back to 0 within 0.6 seconds.
            play.Game.Key("Q");
            play.Game.Wait(0.6f);
            Assert.Equal(0, bus.transform.eulerAngles.y, 1);

            Vector3 barrel = Play.Find("CannonBarrel").transform.position;
            // J and L each fire one passenger from the cannon; one must land more than 10 units
            // ahead of the barrel in z and the other more than 10 units behind it.
            play.Game.Key("J");
            play.Game.Wait(0.5f);
            play.Game.Key("L");
            play.Game.Wait(0.5f);
            var fired = Object.FindObjectsOfType<Rigidbody>().Where(r => r.name.StartsWith("CannonPassenger")).ToArray();
            Assert.Equal(2, fired.Length);
            Assert.True(fired[0].transform.position.z > barrel.z + 10);
            Assert.True(fired[1].transform.position.z < barrel.z - 10);
        }

        [Fact]
        public void FadeStylesRunThroughSelectFunction()
        {
            using var play = Sandbox();
            // The fade-out is about a second long: half way through, the black screen's alpha is
            // between 0.3 and 0.7, and once it ends a Loading object exists.
            play.Game.Click("FadeOutButton");
            var screen = Play.Find("BlackScreen").GetComponent<Image>();
            play.Game.Wait(0.5f);
            Assert.InRange(screen.color.a, 0.3f, 0.7f);
            play.Game.Wait(0.7f);
            Assert.NotNull(Play.Find("Loading"));
            play.Game.Click("FadeInButton");
            play.Game.Wait(0.5f);
            // This fade-in grows the screen's width instead; mid-fade bounds are 30% and 70% of
            // 1920 times 1.15, about 662 to 1546 units.
            Assert.InRange(screen.rectTransform.sizeDelta.x, 0.3f * 1920 * 1.15f, 0.7f * 1920 * 1.15f);
            play.Game.Wait(0.7f);
            Assert.Null(Play.Find("Loading"));
            Vector3 home = Play.Find("FadeGroup").transform.localPosition;
            // The group slide starts more than 100 units left of its home x and returns there;
            // afterwards the black screen is gone and the canvas's FadeScript is disabled.
            play.Game.Click("FadeInGroupButton");
            play.Game.Wait(0.1f);
            Assert.True(Play.Find("FadeGroup").transform.localPosition.x < home.x - 100);
            play.Game.Wait(1.2f);
            Assert.Equal(home.x, Play.Find("FadeGroup").transform.localPosition.x, 1);
            Assert.Null(Play.Find("BlackScreen"));
            Assert.False(Get<FadeScript>("SandboxCanvas").enabled);
        }

        [Fact]
        public void DisplaysSpinAppliersShowSkinsAndSpawnersFillFromTheirPools()
        {
            using var play = Sandbox();
            var assets = play.Game.Assets;
            // Two seconds give the rotators time to turn away from 0 and the simple player time to
            // move past z 2.
            play.Game.Wait(2);
            // The showcases must hold the very mesh and material objects of skins 3 and 1, not
            // equal copies.
            Assert.Same(assets.skins[3].mesh, Get<MeshFilter>("SkinShowcase").mesh);
            Assert.Same(assets.skins[1].mat, Get<MeshRenderer>("ShelfShowcase").material);
            Assert.NotEqual(0, Play.Find("Turntable").transform.eulerAngles.y);
            Assert.NotEqual(0, Play.Find("SandboxRoller").transform.eulerAngles.x);
            // The bounds component centres its box on its own position.
            Assert.Equal(Play.Find("TestingBounds").transform.position, Get<TestingBounds>("TestingBounds").boundingbox.center);
            Assert.True(Play.Find("SimplePlayer").transform.position.z > 2);
            Assert.True(Get<ImageEffectBase>("EffectCamera").enabled);
            Assert.False(Get<ImageEffectBase>("PlainCamera").enabled);
            // The far props chain along z, each one a prop's depth ahead of the last.
            var far = Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("FarProp")).Select(t => t.position).OrderBy(p => p.z).ToList();
            // Three far props are expected: every one after the first sits at x 12, and each z gap
            // is between 1 and 1.2.
            Assert.Equal(3, far.Count);
            Assert.All(far.Skip(1), p => Assert.Equal(12, p.x));
            Assert.All(far.Zip(far.Skip(1)), pair => Assert.InRange(pair.Second.z - pair.First.z, 1, 1.2f));
            Assert.InRange(Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("Spark")), 1, 4);
            Assert.True(Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("StraightTile")) >= 3);
            Assert.True(Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("CurvedTile")) >= 4);
            // A new curved tile is laid on from the last one, not far below it.
            Assert.False(play.Until(() => Object.FindObjectsOfType<Transform>().Any(t => t.name.StartsWith("CurvedTile") && t.position.y < -10), 6));
            // The temporary buttons switch scenes at once, with no wait; Sandbox is loaded again
            // between them.
            play.Game.Click("TempStoreButton");
            Assert.Equal("Store", Engine.SceneName);
            play.Game.Load("Sandbox");
            play.Game.Click("TempGameButton");
            Assert.Equal("SolviTroGame", Engine.SceneName);
        }
    }
}
