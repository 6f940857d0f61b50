/*
 * Drives whole-game flows through the Play helper: each test boots a fresh game with its own save
 * folder and captured console, clicks named UI objects, and advances simulated time with Wait or
 * Until. It then checks GameManager status, Time.timeScale, on-screen text and the logged audio
 * lines. Runs go from the main menu to game over, pause, settings and credits and back, so each
 * step relies on the waits before it letting menu fades finish. Singletons and Time.timeScale are
 * static and shared, and the assembly attribute in Play runs the tests one at a time.
 */
using System.IO;
using System.Linq;
using SolviTro;
using SolviTro.Environment;
using SolviTro.Player;
using UnityEngine;
using Xunit;

namespace BusGame.Tests
{
    public class FlowTests
    {
        [Fact]
        public void HealthRunningOutEndsTheRunSavesTheCoinsAndShowsTheFigures()
        {
            // Nothing steers the bus, so the run ends on its own; Until allows up to 70 seconds of
            // 0.02-second frames, which is 3500 checks.
            using var play = new Play().Start();
            Assert.True(play.Until(() => play.Status == GameManager.GameStatus.GameOver, 70));
            // The figures are read at the moment of game over, before the 1.2-second wait lets the
            // game-over screen appear, so the screen must show these same values.
            ScoreInfo info = LevelManager.Instance.scoreInfo();
            play.Game.Wait(1.2f);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(info.Score.ToString(), Play.Text("FinalScore"));
            Assert.Equal("x" + info.Multiplier, Play.Text("FinalMultiplier"));
            Assert.Equal(((int)LevelManager.Instance.DistanceTraveled).ToString(), Play.Text("FinalDistance"));
            Assert.Equal(info.Currency.ToString(), Play.Text("FinalCurrency"));
            // Currency must be above zero so the checks that follow cannot pass on an empty
            // amount; the coins must match both the in-memory inventory and the inventory JSON
            // saved in PlayerPrefs.
            Assert.True(info.Currency > 0);
            Assert.Equal(info.Currency, play.Game.Assets.inventory.Money);
            Assert.Contains("\"money\": " + info.Currency, PlayerPrefs.GetString("inventory"));
            Assert.Null(Play.Find("HUDCanvas"));

            // Restart begins a new run in place: status goes back to in progress, time runs again
            // and distance drops below one unit.
            play.Game.Click("RestartButton");
            play.Game.Wait(0.5f);
            Assert.Equal(GameManager.GameStatus.GameInProgress, play.Status);
            Assert.Equal(1, Time.timeScale);
            Assert.True(LevelManager.Instance.DistanceTraveled < 1);
            // A second run ends the same way and then leaves through the main-menu button, which
            // after its fade shows the menu's Play button again.
            Assert.True(play.Until(() => play.Status == GameManager.GameStatus.GameOver, 70));
            play.Game.Wait(1.2f);
            play.Game.Click("MainMenuButton");
            play.Game.Wait(1.2f);
            Assert.Equal(GameManager.GameStatus.BeforeGameStart, play.Status);
            Assert.NotNull(Play.Find("PlayButton"));
        }

        [Fact]
        public void PauseResumeRestartAndMainMenu()
        {
            using var play = new Play().Start();
            play.Game.Click("Pause");
            play.Game.Wait(0.6f);
            Assert.Equal(GameManager.GameStatus.Paused, play.Status);
            Assert.Equal(0, Time.timeScale);
            Assert.Null(Play.Find("HUDCanvas"));
            // The pause sound is posted on the Bus object while the resume sound is posted on
            // PauseCanvas, and each assertion matches that exact log line.
            Assert.Contains("Wwise: PostEvent Pause on Bus", play.Log);
            // Distance read before a one-second wait must not change, because the paused game runs
            // with timeScale 0.
            float distance = LevelManager.Instance.DistanceTraveled;
            play.Game.Wait(1);
            Assert.Equal(distance, LevelManager.Instance.DistanceTraveled);

            play.Game.Click("ResumeButton");
            play.Game.Wait(1.2f);
            Assert.Equal(GameManager.GameStatus.GameInProgress, play.Status);
            Assert.Equal(1, Time.timeScale);
            Assert.NotNull(Play.Find("HUDCanvas"));
            Assert.Null(Play.Find("PauseCanvas"));
            Assert.Contains("Wwise: PostEvent UnPause on PauseCanvas", play.Log);

            // Two passengers are boarded before restarting from the pause menu so the restart can
            // be seen clearing the counts, both in total and per colour.
            play.Game.Assets.passengers.addPassenger(PassengerType.Orange);
            play.Game.Assets.passengers.addPassenger(PassengerType.Purple);
            play.Game.Click("Pause");
            play.Game.Wait(0.6f);
            play.Game.Click("PauseRestartButton");
            play.Game.Wait(0.6f);
            Assert.Equal(GameManager.GameStatus.GameInProgress, play.Status);
            Assert.True(LevelManager.Instance.DistanceTraveled < 1);
            Assert.Equal(0, play.Bus.passengerCount());
            Assert.Equal(0, play.Bus.passengerCount(PassengerType.Orange));
            Assert.Equal(0, play.Bus.passengerCount(PassengerType.Purple));
            // A NONE passenger is refused even on an empty bus.
            Assert.False(play.Game.Assets.passengers.addPassenger(PassengerType.NONE));

            play.Game.Click("Pause");
            play.Game.Wait(0.6f);
            play.Game.Click("PauseMainMenuButton");
            play.Game.Wait(1.2f);
            Assert.Equal(GameManager.GameStatus.BeforeGameStart, play.Status);
            // Leaving for the main menu from pause leaves timeScale at 0, not 1.
            Assert.Equal(0, Time.timeScale);
        }

        [Fact]
        public void SettingsTurnTheMusicOffAndOnAndTheHudDebug()
        {
            // The run starts only after the settings change, so music-off is already in force when
            // the bus rev trigger fires.
            using var play = new Play();
            play.Game.Click("OptionsButton");
            play.Game.Click("MusicOff");
            Assert.Contains("Wwise: Suspend", play.Log);
            play.Game.Click("HudDebugOn");
            Assert.True(GameManager.Instance.showHUDDebug);
            play.Game.Click("HUDDebugOff");
            Assert.False(GameManager.Instance.showHUDDebug);
            play.Game.Click("ExitOptionsButton");
            play.Start();
            // While suspended, the rev trigger is still logged but marked as not played.
            Assert.Contains("Wwise: PostTrigger Bus_Rev on Bus (suspended, not played)", play.Log);
            play.BackToMenu();
            play.Game.Click("OptionsButton");
            play.Game.Click("MusicOn");
            Assert.Contains("Wwise: WakeupFromSuspend", play.Log);
            play.Start();
            // Only the last Bus_Rev line is checked, because the log still holds the earlier
            // suspended one; this line must end without the suspended suffix.
            Assert.EndsWith("Wwise: PostTrigger Bus_Rev on Bus", play.Log.Split('\n').Last(l => l.Contains("Bus_Rev")).TrimEnd());
        }

        [Fact]
        public void CreditsShowTheCsvRowsOneUnderAnotherAndTheAboutTextTheVersion()
        {
            using var play = new Play();
            Assert.Equal("Version " + Application.version, Play.Text("VersionInfo"));
            play.Game.Click("CreditsButton");
            play.Game.Wait(0.1f);
            Assert.Equal("Credits", Engine.SceneName);
            // The credits scene runs with timeScale 1, while going back to the game scene leaves
            // it at 0.
            Assert.Equal(1, Time.timeScale);
            play.Game.Click("ShowCreditsButton");
            // The first two fields of each row name a credit object and give its text; for
            // example, a row "x,y" expects an object credit_x_y showing "x y".
            string[] rows = File.ReadAllLines(Path.Combine("Assets", "Script", "UI", "Credits", "credits_list.csv"));
            float? lastY = null;
            foreach (string[] row in rows.Select(r => r.Split(',')))
            {
                GameObject credit = Play.Find("credit_" + row[0] + "_" + row[1]);
                Assert.Equal(row[0] + " " + row[1], credit.GetComponent<UnityEngine.UI.Text>().text);
                // Each row must sit exactly 30 units below the one before it in world y, to three
                // decimal places.
                if (lastY.HasValue) Assert.Equal(lastY.Value - 30, credit.transform.position.y, 3);
                lastY = credit.transform.position.y;
            }
            play.Game.Click("WebsiteButton");
            Assert.Contains("OpenURL: https://", play.Log);
            play.Game.Click("BackButton");
            Assert.Equal("SolviTroGame", Engine.SceneName);
            Assert.Equal(0, Time.timeScale);
        }
    }
}
