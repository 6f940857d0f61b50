// The start's session: boots the game at scene 0, runs frames at 50 a second and turns typed
// commands into input, as Unity's player and its input devices would.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using SolviTro;
using SolviTro.Environment;
using SolviTro.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BusGame.Host
{
    public class Game
    {
        public GameAssets Assets { get; private set; }

        /// <summary>The four passenger and stop colours, in the HUD's order.</summary>
        static readonly PassengerType[] Colours = { PassengerType.Purple, PassengerType.Yellow, PassengerType.Green, PassengerType.Orange };

        /// <summary>A fresh process: new assets and prefabs, scene 0 (or the scene given, as the editor plays the
        /// open scene) loaded, and the frames run until the menu is up.</summary>
        public void Boot(string scene = null)
        {
            Engine.Reset();
            AkSoundEngine.Reset();
            EventSystem.Pending.Clear();
            Assets = new GameAssets();
            Sandbox.Prefabs(Assets);
            Scenes.Register(Assets);
            Engine.LoadScene(scene is null ? 0 : SceneIndex(scene));
            Wait(0.1f);
        }

        public void Wait(float seconds)
        {
            for (int i = 0, frames = (int)Math.Round(seconds * 50); i < frames; i++) Frame();
        }

        void Frame()
        {
            try { Engine.Step(); }
            catch (Exception e) { Console.WriteLine("Frame failed: " + e); throw; }
        }

        public void Press(string button) => Engine.SetButton(button, true);
        public void Release(string button) => Engine.SetButton(button, false);
        public void Tap(string button)
        {
            Press(button);
            Frame();
            Release(button);
            Frame();
        }

        public void Key(string key)
        {
            var code = (KeyCode)Enum.Parse(typeof(KeyCode), key, true);
            Engine.SetKey(code, true);
            Frame();
            Engine.SetKey(code, false);
            Frame();
        }

        public void Mouse(bool down)
        {
            Engine.SetMouseButton(0, down);
            Frame();
        }

        /// <summary>A finger put down mid-screen and lifted a third of the screen's width to one side.</summary>
        public void Swipe(bool right)
        {
            var start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Engine.SetTouches(new Touch { position = start, phase = TouchPhase.Began, pressure = 0.5f });
            Frame();
            Engine.SetTouches(new Touch { position = new Vector2(start.x + (right ? 1 : -1) * UnityEngine.Screen.width / 3f, start.y), phase = TouchPhase.Ended, pressure = 0.5f });
            Frame();
        }

        /// <summary>Pointer down or up on the active UI object of that name, as the event system sends it.</summary>
        public void Touch(string name, bool down)
        {
            GameObject target = GameObject.Find(name) ?? throw new ArgumentException("No active object named " + name);
            foreach (Component c in target.transform.GetComponents<Component>())
            {
                if (down && c is IPointerDownHandler d) EventSystem.Pending.Enqueue(() => d.OnPointerDown(new PointerEventData()));
                if (!down && c is IPointerUpHandler u) EventSystem.Pending.Enqueue(() => u.OnPointerUp(new PointerEventData()));
            }
            Frame();
        }

        /// <summary>Clicks the active button of that name; a button that is not interactable ignores it.</summary>
        public bool Click(string name)
        {
            Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled)
                ?? throw new ArgumentException("No active button named " + name);
            bool clicked = button.interactable;
            if (clicked) EventSystem.Pending.Enqueue(button.onClick.Invoke);
            else Console.WriteLine(name + " is not interactable");
            Frame();
            return clicked;
        }

        public void Load(string scene)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneIndex(scene));
            Frame();
        }

        /// <summary>A scene's build index, from its name or the index itself.</summary>
        static int SceneIndex(string scene)
        {
            int index = int.TryParse(scene, out int i) ? i : Array.IndexOf(Scenes.Names, scene);
            if (index < 0) throw new ArgumentException("No scene " + scene);
            return index;
        }

        public void Quit() => Engine.Quit();

        /// <summary>The app going to the background (a phone's home button) or coming back to it.</summary>
        public void Background(bool away) => Engine.Background(away);

        /// <summary>Every active Text, then the game's state.</summary>
        public string Show()
        {
            var s = new StringBuilder();
            foreach (Text t in Object.FindObjectsOfType<Text>().Where(t => t.enabled)) s.AppendLine(t.name + ": " + t.text);
            s.Append("scene: ").Append(Engine.SceneName);
            if (GameManager.Instance) s.Append(", status: ").Append(GameManager.Instance.Status);
            s.Append(", time scale: ").AppendLine(Time.timeScale.ToString(CultureInfo.InvariantCulture));
            if (Bus.Instance)
            {
                Vector3 p = Bus.Instance.transform.position;
                s.AppendLine(FormattableString.Invariant($"bus: lane {Lane}, position ({p.x:F2}, {p.y:F2}, {p.z:F2})"));
                s.Append("passengers:");
                foreach (PassengerType type in Colours)
                    s.Append(' ').Append(type).Append(' ').Append(Bus.Instance.passengerCount(type));
                s.AppendLine();
                if (GameObject.Find("HUDCanvas")) s.AppendLine(Hud());
                s.Append(World());
                s.Append("skin: ").AppendLine(Bus.Instance.GetComponent<MeshFilter>().mesh.name);
            }
            GameObject display = Engine.SceneName == Scenes.Names[2] ? GameObject.Find("Display") : null;
            if (display) s.Append("display: ").AppendLine(display.GetComponent<MeshFilter>().mesh.name);
            if (Engine.SceneName == Scenes.Names[4]) s.Append(Sandbox.Show());
            s.Append("money: ").Append(Assets.inventory.Money);
            return s.ToString();
        }

        /// <summary>What the HUD's pictures show: the stop radar's active colours and side, the multiplier
        /// timer bar's fill and the fuel pointer's angle.</summary>
        static string Hud()
        {
            var colours = Colours.Select(c => c.ToString()).Where(c => GameObject.Find(c + "Image"));
            var sides = new[] { "Left", "Right" }.Where(side => GameObject.Find(side + "Image")).Select(side => side.ToLowerInvariant());
            string radar = string.Join(' ', colours.DefaultIfEmpty("none").Concat(sides));
            float fuel = GameObject.Find("FuelPointer").transform.localEulerAngles.z;
            return FormattableString.Invariant($"hud: radar {radar}, timer {GameObject.Find("mult_timer_bar").GetComponent<Image>().fillAmount:F2}, fuel {Mathf.RoundToInt(fuel > 180 ? fuel - 360 : fuel)}");
        }

        /// <summary>The level's speed and distance, then each stop, pedestrian and car from 5 units behind
        /// the bus to 60 ahead of it, nearest first, with its distance ahead of the bus.</summary>
        static string World()
        {
            LevelManager level = LevelManager.Instance;
            float bus = Bus.Instance.transform.position.z;
            var s = new StringBuilder(FormattableString.Invariant($"world: speed {level.speed:F2}, distance {level.DistanceTraveled:F1}")).AppendLine();
            var things = level.getStops().Select(stop => (stop.transform, text: "stop " + stop.Type + " " + Side(stop.transform)))
                .Concat(level.getPedestrians().Select(p => (p.transform, text: "pedestrian " + (PassengerType)int.Parse(p.tag.Substring("Passenger ".Length)) + " " + Side(p.transform))))
                .Concat(GameObject.FindGameObjectsWithTag("Car").Select(car => (car.transform, text: "car lane " + LaneOf(car.transform))))
                .Select(thing => (z: thing.transform.position.z - bus, thing.text))
                .Where(thing => thing.z >= -5 && thing.z <= 60).OrderBy(thing => Math.Abs(thing.z));
            foreach (var (z, text) in things) s.AppendLine(FormattableString.Invariant($"{text} z {z:F1}"));
            return s.ToString();
        }

        static string Side(Transform t) => t.position.x < 0 ? "left" : "right";

        /// <summary>The lane, 1 to 3 from the left, that an object stands in.</summary>
        static int LaneOf(Transform t) => Mathf.RoundToInt(t.position.x / PlayerCon.Instance.LaneWidth) + 2;

        /// <summary>The bus's lane, 1 to 3 from the left, from where it stands.</summary>
        public static int Lane => LaneOf(Bus.Instance.transform);

        /// <summary>Runs one typed command; false on quit.</summary>
        public bool Run(string line)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            string arg = w.Length > 1 ? string.Join(' ', w.Skip(1)) : "";
            switch (w[0].ToLowerInvariant())
            {
                case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "press": Press(arg); break;
                case "release": Release(arg); break;
                case "tap": Tap(arg); break;
                case "key": Key(arg); break;
                case "mouse": Mouse(arg == "down"); break;
                case "swipe": Swipe(arg == "right"); break;
                case "touch": Touch(w[1], w.Length > 2 && w[2] == "down"); break;
                case "click": Click(arg); break;
                case "load": Load(arg); break;
                case "background": Background(true); break;
                case "foreground": Background(false); break;
                case "show": Console.WriteLine(Show()); break;
                case "quit": return false;
                default: Console.WriteLine("Unknown command: " + line); break;
            }
            return true;
        }
    }
}
