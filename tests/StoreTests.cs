/*
 * Covers the store scene and saving. One test buys and activates a skin with deposited money, then
 * checks that the game scene's bus wears that skin's mesh and material. One sends the game to the
 * background and foreground to write and read the save file. One checks that saves survive a quit
 * and a fresh Play on the same data folder. The Cost label shows a price, Purchased or Active, and
 * Money shows the balance.
 */
using System.IO;
using System.Linq;
using SolviTro.Player;
using UnityEngine;
using Xunit;

namespace BusGame.Tests
{
    public class StoreTests
    {
        [Fact]
        public void BrowseBuyRefuseActivateAndTheNextRunWearsTheSkin()
        {
            using var play = new Play();
            play.Game.Assets.inventory.depositMoney(5);
            play.Game.Click("StoreButton");
            play.Game.Wait(0.1f);
            Assert.Equal("Store", Engine.SceneName);
            Assert.Equal("5", Play.Text("Money"));
            // The first skin shown is the active one, so there is nothing to buy and no action
            // button.
            Assert.Equal("Active", Play.Text("Cost"));
            Assert.Null(Play.Find("ActionButton"));

            play.Game.Click("RightButton");
            Assert.Equal("2", Play.Text("Cost"));
            // Click returns true here, where the 2-coin skin takes 5 coins down to 3, and false
            // later when the 8-coin skin is out of reach with 3.
            Assert.True(play.Game.Click("ActionButton"));
            play.Game.Wait(0.02f);
            Assert.Equal("3", Play.Text("Money"));
            Assert.Equal("Purchased", Play.Text("Cost"));
            Assert.True(play.Game.Click("ActionButton"));
            Assert.Equal("Active", Play.Text("Cost"));
            var cherry = play.Game.Assets.skins[1];
            Assert.Same(cherry, play.Game.Assets.inventory.activeSkin);
            var backEnd = Play.Find("Store").GetComponent<SolviTro.Store.Display.Store>().backEnd;
            // Buying an owned skin through the back end, with the skin cast to its string key, is
            // refused and leaves the balance at 3.
            Assert.False(backEnd.purchase((string)cherry));
            Assert.Equal(3, play.Game.Assets.inventory.Money);
            Assert.Same(cherry.mesh, Play.Find("Display").GetComponent<MeshFilter>().mesh);

            play.Game.Click("RightButton");
            Assert.Equal("8", Play.Text("Cost"));
            Assert.False(play.Game.Click("ActionButton"));
            Assert.Equal("3", Play.Text("Money"));
            // Three left presses from the third skin pass the first and wrap to the last one,
            // priced 100.
            play.Game.Click("LeftButton");
            play.Game.Click("LeftButton");
            play.Game.Click("LeftButton");
            Assert.Equal("100", Play.Text("Cost"));

            play.Game.Click("ExitButton");
            play.Game.Wait(0.1f);
            Assert.Equal("SolviTroGame", Engine.SceneName);
            Assert.Same(cherry.mesh, Bus.Instance.GetComponent<MeshFilter>().mesh);
            Assert.Same(cherry.mat, Bus.Instance.GetComponent<MeshRenderer>().material);
        }

        [Fact]
        public void GoingToTheBackgroundSavesAndComingBackReadsTheSave()
        {
            using var play = new Play().Start();
            // No save exists yet during the first run; going to the background writes an XML
            // SaveManager document.
            string file = Path.Combine(play.DataPath, "BriveTra.gd");
            Assert.False(File.Exists(file));
            play.Game.Run("background");
            Assert.Contains("<SaveManager", File.ReadAllText(file));
            play.Game.Run("foreground");
            Assert.Empty(Engine.Errors);

            // Coming back reads the file before the regained focus writes it again.
            File.WriteAllText(file, "not a save");
            // Garbage in the file makes the foreground read fail, with exactly one
            // InvalidOperationException recorded by the engine.
            play.Game.Run("foreground");
            Assert.IsType<System.InvalidOperationException>(Assert.Single(Engine.Errors));

            // What is read is what the next save writes.
            File.WriteAllText(file, "<SaveManager><score>7</score></SaveManager>");
            // The score read from the file comes back on the next save, and is also written as
            // highscore 7.0 in highScore.dat.
            play.Game.Run("foreground");
            Assert.Contains("<score>7</score>", File.ReadAllText(file));
            Assert.Equal("{\"highscore\":7.0}", File.ReadAllText(Path.Combine(play.DataPath, "highScore.dat")));
        }

        [Fact]
        public void SavesAreWrittenAndTheInventoryIsKeptAcrossARestart()
        {
            string data;
            int money;
            using (var play = new Play().Start())
            {
                data = play.DataPath;
                // Nine coins are deposited; the store then buys the third skin for 8 coins and
                // activates it.
                play.Game.Assets.inventory.depositMoney(9);
                play.BackToMenu();
                play.Game.Click("StoreButton");
                play.Game.Wait(0.1f);
                play.Game.Click("RightButton");
                play.Game.Click("RightButton");
                play.Game.Click("ActionButton");
                play.Game.Click("ActionButton");
                play.Game.Click("ExitButton");
                play.Game.Wait(0.1f);
                // Neither buying nor leaving the store writes the save file.
                Assert.False(File.Exists(Path.Combine(data, "BriveTra.gd")));
                play.Game.Click("PlayButton");
                // About 31 seconds of running writes the save with highscore still 0.0; after the
                // file is deleted, Quit writes it again.
                play.Game.Wait(31);
                Assert.Contains("<SaveManager", File.ReadAllText(Path.Combine(data, "BriveTra.gd")));
                Assert.Equal("{\"highscore\":0.0}", File.ReadAllText(Path.Combine(data, "highScore.dat")));
                File.Delete(Path.Combine(data, "BriveTra.gd"));
                play.Game.Quit();
                Assert.True(File.Exists(Path.Combine(data, "BriveTra.gd")));
                money = play.Game.Assets.inventory.Money;
                // The balance must be at least the 1 coin left after the purchase and at most the
                // 9 deposited.
                Assert.InRange(money, 1, 9);
            }
            // A new Play on the same folder must reload the money, the active skin on the bus, and
            // the owned and active states shown in the store.
            using (var again = new Play(data))
            {
                Assert.Equal(money, again.Game.Assets.inventory.Money);
                Assert.False(again.Game.Assets.inventory.runTutorial);
                Assert.Same(again.Game.Assets.skins[2], again.Game.Assets.inventory.activeSkin);
                Assert.Same(again.Game.Assets.skins[2].mesh, Bus.Instance.GetComponent<MeshFilter>().mesh);
                again.Game.Click("StoreButton");
                again.Game.Wait(0.1f);
                again.Game.Click("RightButton");
                Assert.Equal("2", Play.Text("Cost"));
                again.Game.Click("RightButton");
                Assert.Equal("Active", Play.Text("Cost"));
            }
        }
    }
}
