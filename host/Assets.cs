// The game's assets and prefabs, as the project's asset folders would hold them: built in code at
// start-up (art is blank) and registered with Resources under the paths the scripts load.
using SolviTro.Enviroment.Cars;
using SolviTro.Environment.BusStops;
using SolviTro.Environment.Pedestrians;
using SolviTro.Player;
using SolviTro.Store;
using SolviTro.Store.Structure;
using SolviTro.Tools.ObjectPoolSystem;
using SolviTro.Tools.Spawners;
using SolviTro.UI;
using System.Collections.Generic;
using UnityEngine;
using static BusGame.Host.Inspector;

namespace BusGame.Host
{
    /// <summary>
    /// Building an instance creates and registers every asset and prefab the game loads, as the
    /// constructor's side effect. The fields keep the objects that other host code reads directly,
    /// such as the inventory for the money line and the skins and shelves for the sandbox.
    /// </summary>
    public class GameAssets
    {
        /// <summary>
        /// Every Material this class makes shares this one shader, and the sandbox hands it to its
        /// effect camera too.
        /// </summary>
        public Shader shader = new Shader();
        public ScoreConstants scoreConstants;
        public Inventory inventory;
        public Passengers passengers;
        public SkinItem[] skins;
        public Shelf mainShelf;
        public GameObject busPrefab;
        /// <summary>
        /// The two sized arrays hold four entries each, filled by the constructor's loop over 1 to
        /// 4. The cars array is assigned there too.
        /// </summary>
        public GameObject[] passengerPrefabs = new GameObject[4], busStopPrefabs = new GameObject[4], cars;

        /// <summary>Skin names and prices, in coins.</summary>
        static readonly (string name, int cost)[] skinPrices = { ("Default", 0), ("Cherry", 2), ("Midnight", 8), ("Gold", 100) };

        /// <summary>
        /// Order matters here: skins must exist before the shelves that contain them, and before
        /// the inventory, whose active skin is skins[0].
        /// </summary>
        public GameAssets()
        {
            // Each pair is set by field name through Inspector.Set, which throws
            // MissingFieldException when a name matches nothing. healthLossPerTime is 1/60, about
            // 0.0167.
            scoreConstants = Asset<ScoreConstants>("ScoreConstants",
                ("passengerScore", 250), ("distanceScore", 20f), ("minMult", 1), ("maxMult", 5),
                ("baseHealth", 1f), ("healthLossPerError", 0.2f), ("healthLossPerTime", 1f / 60f));
            passengers = Asset<Passengers>("Passengers");

            // Skins follow the price table's order, so skins[0] is Default at 0 coins and skins[3]
            // is Gold at 100.
            skins = new SkinItem[skinPrices.Length];
            for (int i = 0; i < skins.Length; i++)
                skins[i] = Asset<SkinItem>(skinPrices[i].name, ("_name", skinPrices[i].name), ("_cost", skinPrices[i].cost),
                    ("mesh", new Mesh { name = skinPrices[i].name + "Mesh" }), ("mat", Material(skinPrices[i].name + "Material")));
            // The shelves nest as Main, then BusShelf, then BaseMesh, then the four skins.
            // ConvertAll upcasts each SkinItem so the array fits the Item[] field.
            Shelf baseMesh = Asset<Shelf>("BaseMesh", ("_name", "BaseMesh"), ("contents", System.Array.ConvertAll(skins, s => (Item)s)));
            Shelf busShelf = Asset<Shelf>("BusShelf", ("_name", "BusShelf"), ("contents", new Item[] { baseMesh }));
            mainShelf = Asset<Shelf>("Main", ("_name", "main"), ("contents", new Item[] { busShelf }));
            inventory = Asset<Inventory>("Inventory", ("path", "inventory"), ("inventory", new InventoryNode("main")),
                ("activeSkin", skins[0]), ("runTutorial", true));

            foreach (string colour in new[] { "black", "brown", "gray", "red", "blue", "white" })
                Engine.RegisterResource("CarColorTextures/TEX_car05_BC_" + colour, new Texture2D { name = "TEX_car05_BC_" + colour });

            // Tag "Player" is set on the bus.
            busPrefab = Prefab("prefabs/Bus", Engine.Build(() => Mesh(Obj("Bus", tag: "Player"))));
            Prefab("prefabs/Particles/P_impact", new GameObject("P_impact"));
            Prefab("prefabs/Gameplay/Passenger/PassengerParticleSystem", new GameObject("PassengerParticleSystem"));
            // The loop runs i from 1 to 4 and fills index i - 1. The pedestrian's tag "Passenger "
            // + i is what Game.World cuts back to a number and casts to PassengerType.
            for (int i = 1; i <= 4; i++)
            {
                passengerPrefabs[i - 1] = Prefab("prefabs/Gameplay/Passenger/Passenger" + i, Pedestrian("Passenger" + i, "Passenger " + i));
                busStopPrefabs[i - 1] = Prefab("prefabs/Gameplay/BusStops/BusStop" + i, BusStopPrefab("BusStop" + i));
            }
            // Only two car kinds are registered, and both come from the same Car builder.
            cars = new[] { Prefab("prefabs/spawnables/cars/Sedan", Car("Sedan")), Prefab("prefabs/spawnables/cars/Van", Car("Van")) };
            Prefab("prefabs/Gameplay/TutorialCanvas", TutorialCanvas());

            // The road tiles, one folder an area: area0 is the tunnel the level's transitions switch to.
            for (int area = 0; area < 4; area++)
                for (int i = 0; i < 2; i++)
                    Prefab("prefabs/roads/area" + area + "/Road" + area + "_" + i, RoadPiece("Road" + area + "_" + i, area == 0));

            // The road-tile ring of the prototype RoadManager, and its props.
            Prefab("prefabs/spawnables/road/Cone", Mesh(new GameObject("Cone")));
            Prefab("prefabs/spawnables/road/Barrel", Mesh(new GameObject("Barrel")));
            Prefab("prefabs/spawnables/sidewalk/Bench", Mesh(new GameObject("Bench")));
            Prefab("prefabs/spawnables/sidewalk/Lamp", Mesh(new GameObject("Lamp")));
            // Only this tile gets a RoadObject; the cone, barrel, bench and lamp props are bare
            // meshes.
            Prefab("prefabs/Road", Engine.Build(() => { GameObject tile = Mesh(new GameObject("Road")); tile.AddComponent<RoadObject>(); return tile; }));
        }

        /// <summary>
        /// Returns the registered object itself, so callers can keep a reference to what Resources
        /// will hand out.
        /// </summary>
        static GameObject Prefab(string path, GameObject go)
        {
            Engine.RegisterResource(path, go);
            return go;
        }

        /// <summary>
        /// A fresh Material on each call, so objects never share one material instance.
        /// </summary>
        public Material Material(string name) => new Material(shader) { name = name };

        /// <summary>
        /// The empty mesh is named after the object plus "Mesh". Game.Show prints that name as the
        /// bus's skin and the store's display.
        /// </summary>
        public GameObject Mesh(GameObject go)
        {
            go.AddComponent<MeshFilter>().mesh = new Mesh { name = go.name + "Mesh" };
            go.AddComponent<MeshRenderer>().material = Material(go.name + "Material");
            return go;
        }

        static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false, Vector3 center = default)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.center = center;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// The trigger box is 1.8 high with its centre at 0.9, so its bottom sits at the object's
        /// origin. The rigidbody is kinematic, so physics does not move the pedestrian.
        /// </summary>
        GameObject Pedestrian(string name, string tag) => Engine.Build(() =>
        {
            GameObject go = Mesh(Obj(name, tag: tag));
            Box(go, new Vector3(0.6f, 1.8f, 0.6f), true, new Vector3(0, 0.9f, 0));
            Add<Rigidbody>(go, ("isKinematic", true));
            Add<AiPedestrian>(go);
            Add<CurvedParallax>(go, ("localSpeed", 6f), ("objWidth", 1f));
            Add<PoolableObj>(go);
            Add<OutOfBounds>(go);
            return go;
        });

        /// <summary>
        /// The stop's trigger box is 2.5 high, centred at 1.25 so it rests on the origin, and 4
        /// long.
        /// </summary>
        GameObject BusStopPrefab(string name) => Engine.Build(() =>
        {
            GameObject go = Mesh(Obj(name));
            Box(go, new Vector3(1, 2.5f, 4), true, new Vector3(0, 1.25f, 0));
            Add<BusStop>(go);
            Add<CurvedParallax>(go, ("localSpeed", 6f), ("objWidth", 4f));
            Add<PoolableObj>(go);
            Add<OutOfBounds>(go);
            return go;
        });

        /// <summary>
        /// Unlike pedestrians and stops, the car's box is solid rather than a trigger. The blinker
        /// lights sit at x ±0.8 and z −1.7, near the back of the 3.5-long box, which ends at −1.75.
        /// All three speeds point down negative z, and CarAI starts disabled.
        /// </summary>
        GameObject Car(string name) => Engine.Build(() =>
        {
            GameObject go = Mesh(Obj(name, tag: "Car"));
            Box(go, new Vector3(1.6f, 1.2f, 3.5f), false, new Vector3(0, 0.6f, 0));
            Add<Rigidbody>(go);
            GameObject radar = Obj("Radar", go.transform);
            // A mask of ~0 sets every bit, so the radar covers all layers before its tag filter
            // applies.
            Add<QuadrantRadar>(radar, ("tagFilter", "Car"), ("layerMask", (LayerMask)~0), ("excludedObjects", new List<Collider>()));
            Light left = Add<Light>(Obj("LeftBlinker", go.transform, new Vector3(-0.8f, 0.5f, -1.7f)), ("enabled", false));
            Light right = Add<Light>(Obj("RightBlinker", go.transform, new Vector3(0.8f, 0.5f, -1.7f)), ("enabled", false));
            Add<CarAI>(go, ("leftBlinker", left), ("rightBlinker", right), ("normalCarSpeed", new Vector3(0, 0, -3)),
                ("slowCarSpeed", new Vector3(0, 0, -1)), ("fastCarSpeed", new Vector3(0, 0, -5)), ("enabled", false));
            Add<PoolableObj>(go);
            Add<OutOfBounds>(go);
            return go;
        });

        /// <summary>
        /// Only tunnel pieces, those of area 0, get the TransitionPiece tag. The box is 20 long,
        /// centred at z 10, so it spans z 0 to 20. It is 0.2 thick, centred at −0.1, so its top is
        /// at y 0.
        /// </summary>
        GameObject RoadPiece(string name, bool tunnel) => Engine.Build(() =>
        {
            GameObject go = Mesh(Obj(name, tag: tunnel ? "TransitionPiece" : "Untagged"));
            Box(go, new Vector3(8, 0.2f, 20), true, new Vector3(0, -0.1f, 10));
            Add<SolviTro.Environment.Parallax>(go, ("localSpeed", 20f));
            Add<PoolableObj>(go);
            return go;
        });

        /// <summary>
        /// All three hint panels start inactive. Tutorial receives them by field name.
        /// </summary>
        GameObject TutorialCanvas() => Engine.Build(() =>
        {
            GameObject canvas = Canvas("TutorialCanvas");
            GameObject movement = Panel("MovementUI", canvas.transform, false);
            Label("MovementHint", movement.transform, "Steer left or right to change lanes");
            GameObject pedestrian = Panel("PedestrianUI", canvas.transform, false);
            Label("PedestrianHint", pedestrian.transform, "Hold Action to vacuum the passenger aboard");
            GameObject stop = Panel("StopUI", canvas.transform, false);
            Label("StopHint", stop.transform, "Press the purple button to drop the passenger at the stop");
            Add<Tutorial>(canvas, ("movementUI", movement), ("pedestrianUI", pedestrian), ("stopUI", stop));
            return canvas;
        });
    }
}
