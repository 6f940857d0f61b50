// Test helper: a fresh run of the start (host/) with its own save folder, reading the console.
using System;
using System.IO;
using System.Linq;
using BusGame.Host;
using SolviTro;
using SolviTro.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BusGame.Tests
{
    public sealed class Play : IDisposable
    {
        static readonly TextWriter console = Console.Out;
        readonly StringWriter output = new StringWriter();
        public readonly Game Game = new Game();
        public readonly string DataPath;

        public Play(string dataPath = null, bool tutorial = false, string scene = null)
        {
            DataPath = dataPath ?? Directory.CreateTempSubdirectory("busgame").FullName;
            Environment.SetEnvironmentVariable("BUSGAME_DATA_PATH", DataPath);
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "BusGame.sln"))) root = Path.GetDirectoryName(root);
            Directory.SetCurrentDirectory(root);
            Console.SetOut(output);
            Game.Boot(scene);
            if (!tutorial) Game.Assets.inventory.runTutorial = false;
        }

        public string Log => output.ToString();
        public string Show() => Game.Show();
        public Bus Bus => Bus.Instance;
        public GameManager.GameStatus Status => GameManager.Instance.Status;
        public static GameObject Find(string name) => GameObject.Find(name);
        public static string Text(string name) => Find(name).GetComponent<UnityEngine.UI.Text>().text;

        /// <summary>Plays the menu's Play button, and waits for the menu to fade out.</summary>
        public Play Start()
        {
            Game.Click("PlayButton");
            Game.Wait(1.1f);
            return this;
        }

        /// <summary>Pauses the run and leaves it for the main menu.</summary>
        public void BackToMenu()
        {
            Game.Click("Pause");
            Game.Wait(0.6f);
            Game.Click("PauseMainMenuButton");
            Game.Wait(1.2f);
        }

        /// <summary>Runs frames until the condition holds, at most the given seconds of frames.</summary>
        public bool Until(Func<bool> condition, float seconds)
        {
            for (int i = 0; i < seconds * 50; i++)
            {
                if (condition()) return true;
                Game.Wait(0.02f);
            }
            return condition();
        }

        public void Dispose()
        {
            Console.SetOut(console);
            Environment.SetEnvironmentVariable("BUSGAME_DATA_PATH", null);
        }
    }
}
