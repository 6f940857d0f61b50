/*
 * Boots the game through the Play harness and checks the start, either from the default start or
 * directly from the game scene. In both cases the game scene ends up loaded with the __app object,
 * and the game waits before its start. On the main menu, time stands still and the leaderboard
 * panel exists only between the clicks that open and close it.
 */
using System.Linq;
using SolviTro;
using UnityEngine;
using Xunit;

namespace BusGame.Tests
{
    public class BootAndMenuTests
    {
        [Fact]
        public void BootLoadsTheGameSceneAndKeepsTheAppObject()
        {
            using var play = new Play();
            Assert.Equal("SolviTroGame", Engine.SceneName);
            Assert.NotNull(Play.Find("__app"));
            Assert.NotNull(Play.Find("GUIManager"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PlayingTheGameSceneDirectlyLoadsThePreloadFirst()
        {
            using var play = new Play(scene: "SolviTroGame");
            Assert.Equal("SolviTroGame", Engine.SceneName);
            Assert.NotNull(Play.Find("__app"));
            Assert.Equal(GameManager.GameStatus.BeforeGameStart, play.Status);
            Assert.Single(Object.FindObjectsOfType<SolviTro.Environment.LevelManager>());
            Assert.Equal("Play", Play.Text("PlayButtonText"));
        }

        [Fact]
        public void MainMenuStopsTimeAndOpensAndClosesTheLeaderboard()
        {
            using var play = new Play();
            Assert.Equal(GameManager.GameStatus.BeforeGameStart, play.Status);
            // With timeScale at 0, frames still pass, but each one sets the time target to now
            // plus 0.02 times 0, so game time does not move on the menu.
            Assert.Equal(0, Time.timeScale);
            Assert.Null(Play.Find("LeaderboardPanel"));
            play.Game.Click("LeaderButton");
            Assert.NotNull(Play.Find("LeaderboardPanel"));
            play.Game.Click("ExitLeaderButton");
            Assert.Null(Play.Find("LeaderboardPanel"));
        }
    }
}
