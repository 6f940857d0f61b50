/*
 * Drives one run with the tutorial switched on through its three prompts: steering, a pedestrian
 * pick-up while time is stopped, and a drop-off at a stop. It then returns to the menu and starts
 * again to check that the tutorial does not come back. Each prompt is awaited with `Until` and
 * dismissed by a press or click before the next one is expected.
 */
using SolviTro;
using Xunit;

namespace BusGame.Tests
{
    public class TutorialTests
    {
        static bool Shown(string name) => Play.Find(name) != null;

        [Fact]
        public void OnlyTheFirstRunHasTheTutorialItsStepsCompleteBySteeringPickingUpAndDroppingOff()
        {
            using var play = new Play(tutorial: true).Start();
            Assert.NotNull(Play.Find("TutorialCanvas"));
            // The inventory flag is already false while the first run is going, which fits the
            // restart below finding no TutorialCanvas.
            Assert.False(play.Game.Assets.inventory.runTutorial);

            Assert.True(play.Until(() => Shown("MovementUI"), 10), play.Show());
            play.Game.Press("Right");
            Assert.True(play.Until(() => !Shown("MovementUI"), 2));
            play.Game.Release("Right");

            Assert.True(play.Until(() => Shown("PedestrianUI"), 30), play.Show());
            // The pedestrian prompt must have stopped time before Action is pressed to clear it.
            Assert.True(play.Until(() => UnityEngine.Time.timeScale == 0, 2));
            play.Game.Press("Action");
            Assert.True(play.Until(() => !Shown("PedestrianUI"), 2));
            play.Game.Release("Action");

            // The frame counter skips the frames of stopped time.
            string fps = "";
            // The concatenation is never null, so the first clause only gathers every FrameCounter
            // reading, including those taken while timeScale was 0.
            Assert.True(play.Until(() => (fps += Play.Text("FrameCounter")) != null && Shown("StopUI"), 30), play.Show());
            Assert.DoesNotContain("NaN", fps);
            play.Game.Click("Purple");
            Assert.True(play.Until(() => !Shown("StopUI"), 2));
            Assert.True(play.Until(() => Play.Find("TutorialCanvas") == null, 10));
            Assert.Equal(GameManager.GameStatus.GameInProgress, play.Status);
            // Dropping off at the stop must bring time back to normal speed.
            Assert.Equal(1, UnityEngine.Time.timeScale);
            Assert.Empty(UnityEngine.Engine.Errors);


            play.BackToMenu();
            play.Start();
            Assert.Null(Play.Find("TutorialCanvas"));
        }
    }
}
