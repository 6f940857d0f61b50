/*
 * Checks behaviour inside a run: starting without a tutorial, lane steering by tap, swipe and a
 * held touch zone, hand-over when a second camera or game-over screen appears, and boarding
 * pedestrians by holding the mouse. Each test starts a run through Play.Start and then drives
 * input and time through the Game host.
 */
using System.Linq;
using BusGame.Host;
using SolviTro;
using SolviTro.Environment;
using SolviTro.Player;
using SolviTro.UI;
using SolviTro.UI.CameraControl;
using UnityEngine;
using Xunit;

namespace BusGame.Tests
{
    public class RunTests
    {
        [Fact]
        public void PlayStartsARunWithTheHudAndNoTutorialAfterTheFirst()
        {
            // Play's constructor clears runTutorial unless asked otherwise, so no tutorial canvas
            // is expected.
            using var play = new Play().Start();
            Assert.Equal(GameManager.GameStatus.GameInProgress, play.Status);
            Assert.Equal(1, Time.timeScale);
            Assert.NotNull(Play.Find("score_num"));
            Assert.Null(Play.Find("MainMenuCanvas"));
            Assert.Null(Play.Find("TutorialCanvas"));
        }

        [Fact]
        public void SteeringChangesLaneWithinThreeLanesAndTheCameraFollows()
        {
            using var play = new Play().Start();
            var game = play.Game;
            // Lanes run from 1 to 3; a right tap beyond 3 and left taps beyond 1 are ignored.
            game.Tap("Right"); game.Wait(0.2f);
            Assert.Equal(3, Game.Lane);
            game.Tap("Right"); game.Wait(0.2f);
            Assert.Equal(3, Game.Lane);
            game.Wait(1);
            // After a second the camera has followed the bus to the right, past x 0.5.
            Assert.True(Play.Find("Main Camera").transform.position.x > 0.5f);
            for (int i = 0; i < 3; i++) { game.Tap("Left"); game.Wait(0.2f); }
            Assert.Equal(1, Game.Lane);
            // A swipe with true moves one lane right, and so does holding the right touch zone for
            // 0.3 seconds.
            game.Swipe(true); game.Wait(0.2f);
            Assert.Equal(2, Game.Lane);
            game.Touch("RightZone", true); game.Wait(0.3f); game.Touch("RightZone", false);
            Assert.Equal(3, Game.Lane);
        }

        [Fact]
        public void ASecondCameraOrGameOverScreenTakesOverAndACameraWithoutTheIntroKeepsItsOwnStart()
        {
            using var play = new Play().Start();
            GameObject old = Play.Find("Main Camera");
            var settings = old.GetComponent<CameraMovement>();
            // With interpolation and the default camera position turned off, the copy must keep
            // the position it was created at.
            settings.runInterpolation = settings.useDefaultCameraPos = false;
            var camera = (GameObject)Object.Instantiate(old, new Vector3(0, 9, -12), Quaternion.identity);
            play.Game.Wait(0.1f);
            // The newer camera destroys the older one and becomes CameraMovement.Instance; a
            // copied game-over screen takes over in the same way.
            Assert.True(old == null);
            Assert.Same(camera.GetComponent<CameraMovement>(), CameraMovement.Instance);
            Assert.Equal(new Vector3(0, 9, -12), camera.transform.position);

            // The game-over handler is looked up including inactive children, then activated so
            // that its copy runs.
            GameObject over = GUIManager.Instance.gameObject.GetComponentsInChildren<GameOverMenuHandler>(true)[0].gameObject;
            over.SetActive(true);
            var screen = (GameObject)Object.Instantiate(over);
            play.Game.Wait(0.02f);
            Assert.True(over == null);
            Assert.Same(screen.GetComponent<GameOverMenuHandler>(), GameOverMenuHandler.Instance);
        }

        [Fact]
        public void HoldingTheMouseNearAPedestrianTakesThemAboard()
        {
            using var play = new Play().Start();
            play.Game.Tap("Left");
            play.Game.Mouse(true);
            // The bus moves one lane left before the mouse is held; up to 30 seconds are allowed
            // for someone to board, and on failure the message is the game's Show output.
            Assert.True(play.Until(() => play.Bus.passengerCount() > 0, 30), play.Show());
            Assert.Contains("Wwise: PostEvent Vacuum_Start on Bus", play.Log);
            play.Game.Mouse(false);
            Assert.Contains("Wwise: PostEvent Vacuum_Stop on Bus", play.Log);

            // A full bus takes no one.
            while (play.Bus.passengerCount() < play.Bus.MaxPassengers) play.Game.Assets.passengers.addPassenger(PassengerType.Green);
            // Fifteen seconds of holding is long enough that any boarding would show, yet the
            // count must stay exactly at MaxPassengers.
            play.Game.Mouse(true);
            play.Game.Wait(15);
            Assert.Equal(play.Bus.MaxPassengers, play.Bus.passengerCount());
        }
    }
}
