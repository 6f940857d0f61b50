// The Sandbox scene: the prototype and test scripts that no shipping scene holds, set up as their
// fields and lookups need, each driven by its own keys (Space, Q, J, L) or buttons.
using System.Linq;
using System.Text;
using SolviTro;
using SolviTro.Environment;
using SolviTro.Store.Prototype;
using SolviTro.Store.Structure;
using SolviTro.Tools.Effects;
using SolviTro.Tools.ObjectPoolSystem;
using SolviTro.Tools.Spawners;
using SolviTro.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static BusGame.Host.Inspector;

namespace BusGame.Host
{
    /// <summary>
    /// Works in two steps: Prefabs must run once per boot before Build, because Build fires and
    /// pools the prefabs it keeps.
    /// </summary>
    public static class Sandbox
    {
        /// <summary>
        /// Set by Prefabs and read by Build. Each boot replaces them, since Game.Boot calls Prefabs
        /// with each new GameAssets.
        /// </summary>
        static GameObject cannonBall, farProp, spark;

        /// <summary>The sandbox's own prefabs, made once with the game's assets.</summary>
        public static void Prefabs(GameAssets a)
        {
            // The fired object is tagged "Passenger 1" and given a physics body, so it falls and
            // collides like a passenger.
            cannonBall = Engine.MakePrefab(Engine.Build(() =>
            {
                GameObject go = a.Mesh(Obj("CannonPassenger", tag: "Passenger 1"));
                go.AddComponent<BoxCollider>();
                go.AddComponent<Rigidbody>();
                go.AddComponent<SolviTro.Environment.Pedestrians.AiPedestrian>();
                return go;
            }));
            farProp = Engine.MakePrefab(Engine.Build(() =>
            {
                GameObject go = a.Mesh(Obj("FarProp"));
                go.AddComponent<BoxCollider>();
                go.AddComponent<PoolableObj>();
                Add<Parallax>(go, ("localSpeed", 5f));
                return go;
            }));
            // The spark's lifeTime is 1, matching the pooled objects the time spawner below
            // reuses.
            spark = Engine.MakePrefab(Engine.Build(() => Add<PoolableObj>(Obj("Spark"), ("lifeTime", 1f)).gameObject));
            // Nine tiles are built and registered as Tile0 to Tile8 under the straight folder that
            // the straight road spawner pools from.
            GameObject[] straightTiles = Enumerable.Range(0, 9).Select(i => Engine.Build(() =>
            {
                GameObject go = a.Mesh(Obj("StraightTile" + i));
                go.AddComponent<BoxCollider>();
                go.AddComponent<PoolableObj>();
                Add<Parallax>(go, ("localSpeed", 20f));
                return go;
            })).ToArray();
            for (int i = 0; i < straightTiles.Length; i++) Engine.RegisterResource("prefabs/sandbox/straight/Tile" + i, straightTiles[i]);
            // Four area folders of two tiles each make eight curved tiles. All of them share the
            // name CurvedTile.
            for (int area = 0; area < 4; area++)
                for (int i = 0; i < 2; i++)
                    Engine.RegisterResource("prefabs/sandbox/curved/area" + area + "/Tile" + i, Engine.Build(() =>
                    {
                        GameObject go = a.Mesh(Obj("CurvedTile"));
                        go.AddComponent<BoxCollider>();
                        go.AddComponent<PoolableObj>();
                        Add<CurvedParallax>(go, ("objWidth", 20f));
                        return go;
                    }));
        }

        public static void Build(GameAssets a)
        {
            // A test scene is played on its own, with time running.
            Time.timeScale = 1;

            // The road-tile ring of the prototype road manager, around a player of its own.
            GameObject player = Obj("RingPlayer", null, Vector3.zero, "Player");
            // PlayerManager is what Show reads back as the ring's current and end tile.
            player.AddComponent<PlayerManager>();
            // Eight tiles make up the ring and two are visible, with the given densities for road
            // and sidewalk props.
            Add<RoadManager>(Obj("RoadManager"), ("numRoads_Total", 8), ("numRoads_Visible", 2), ("roadDensity", 0.7f), ("sidewalkDensity", 0.5f));

            // The simple player stands at x 10 and the sandbox bus at x −10, apart from the ring
            // player at the origin.
            Add<SimplePlayerController>(Obj("SimplePlayer", null, new Vector3(10, 0, 0)), ("canMove", true), ("forwardSpeed", 0.05f));

            GameObject bus = a.Mesh(Obj("SandboxBus", null, new Vector3(-10, 0, 0)));
            // CarFlash and CarMistakeAnim both act on the sandbox bus. Show reports that bus's
            // renderer state and rotation. The field name "lenght" is set as it stands.
            Add<CarFlash>(Obj("CarFlash"), ("bus", bus), ("intervals", 0.1f), ("lenght", 1f));
            Add<CarMistakeAnim>(Obj("CarMistakeAnim"), ("bus", bus), ("rotDuration", 0.5f));
            GameObject barrel = Obj("CannonBarrel", null, new Vector3(0, 1, -5));
            // The barrel sits 5 units behind the origin, and the cannon fires copies of the
            // cannonBall prefab.
            Add<CannonController>(Obj("Cannon"), ("cannonBarrel", barrel), ("firePrefab", cannonBall));

            GameObject sprite = Obj("FeedbackSprite", null, new Vector3(0, 2, 5));
            sprite.AddComponent<SpriteRenderer>();
            // The sprite is its own target, with opacity set to run from 0 to 1 over a total time
            // of 1.
            Add<feedback>(sprite, ("target", sprite), ("inMaterial", a.Material("FeedbackMaterial")), ("startingOpacity", 0f), ("finalOpacity", 1f), ("totalTime", 1f));

            GameObject canvas = Canvas("SandboxCanvas");
            // The gas meter and progress bar are Images, and Show reads their fillAmount.
            Picture("GasMeter", canvas.transform).gameObject.AddComponent<GasMeter>();
            Picture("ProgressBar", canvas.transform).gameObject.AddComponent<ProgressBar>();
            // The two scene buttons call this Temp's methods directly as their listeners.
            SolviTro.Temp temp = Add<SolviTro.Temp>(canvas);
            Button("TempGameButton", canvas.transform, "Game", temp.LoadGameScene);
            Button("TempStoreButton", canvas.transform, "Store", temp.LoadGreyScale);
            GameObject group = Panel("FadeGroup", canvas.transform);
            Label("FadeGroupTitle", group.transform, "Sandbox");
            // The black screen and loading objects start inactive, while the fade group starts
            // active.
            GameObject black = Panel("BlackScreen", canvas.transform, false);
            black.AddComponent<Image>();
            GameObject loading = Panel("Loading", canvas.transform, false);
            FadeScript fade = Add<FadeScript>(canvas, ("targetBlackScreen", black), ("targetFadeInGroup", group), ("targetLoadObject", loading));
            // SelectFunction takes the fade action as a byte, so each enum value is cast. The last
            // argument is a direction, used by the slide-in button as (1, 0).
            Button("FadeOutButton", canvas.transform, "Fade out", () => fade.SelectFunction((byte)FadeScript.fadeActions.FadeOutSimple, 1, Vector2.zero));
            Button("FadeInButton", canvas.transform, "Fade in", () => fade.SelectFunction((byte)FadeScript.fadeActions.FadeInCenter, 1, Vector2.zero));
            Button("FadeInGroupButton", canvas.transform, "Slide in", () => fade.SelectFunction((byte)FadeScript.fadeActions.FadeInGUIMove, 1, new Vector2(1, 0)));

            GameObject effects = Obj("EffectCamera");
            effects.AddComponent<Camera>();
            // One camera gets the shared shader and the other keeps the component's default, so
            // both cases of ImageEffectBase run.
            Add<ImageEffectBase>(effects, ("shader", a.shader));
            GameObject plain = Obj("PlainCamera");
            plain.AddComponent<Camera>();
            plain.AddComponent<ImageEffectBase>();

            // The bounds are a 2-unit cube centred at zero, given to an object placed at (3, 0,
            // 3).
            Add<TestingBounds>(Obj("TestingBounds", null, new Vector3(3, 0, 3)), ("boundingbox", new Bounds(Vector3.zero, Vector3.one * 2)));
            Add<SolviTro.Store.Display.Rotation>(a.Mesh(Obj("Turntable")), ("rotationSpeed", 90f));
            Add<RollerSpin>(a.Mesh(Obj("SandboxRoller")));
            GameObject skinShow = a.Mesh(Obj("SkinShowcase"));
            // The showcase gets skins[3], which is Gold in the price table's order.
            Add<storeMeshApplication>(skinShow, ("mesh", skinShow.GetComponent<MeshFilter>()), ("mRenderer", skinShow.GetComponent<MeshRenderer>()), ("skin", a.skins[3]));
            GameObject shelfShow = a.Mesh(Obj("ShelfShowcase"));
            // Two getItemAt(0) calls step from Main to BusShelf, then to BaseMesh, which holds the
            // four skins. selectedSkin 2 is therefore Midnight.
            Add<shelfMeshApplication>(shelfShow, ("mesh", shelfShow.GetComponent<MeshFilter>()), ("mRenderer", shelfShow.GetComponent<MeshRenderer>()),
                ("skinShelf", (Shelf)((Shelf)a.mainShelf.getItemAt(0)).getItemAt(0)), ("selectedSkin", 2));
            Obj("GlobalTemp").AddComponent<Temp>();

            GameObject far = Obj("FarSpawner", null, new Vector3(12, 0, 60));
            // A pool of 3 that cannot expand limits the far spawner to three props at once.
            Add<MutiplePooling>(far, ("poolSize", 3), ("poolCanExpand", false), ("ObjsToPool", new[] { farProp }));
            Add<FarSpawner>(far, ("onlywhenGameInProgress", false));
            GameObject sparks = Obj("TimeSpawner", null, new Vector3(0, 3, 10));
            Add<MutiplePooling>(sparks, ("poolSize", 4), ("poolCanExpand", false), ("ObjsToPool", new[] { spark }));
            // Sparks come from a pool of 4 that cannot expand. Their positions are drawn from the
            // box (−2, 0, −2) to (2, 1, 2), relative to the spawner's placement, with spawn times
            // between 0.2 and 0.5.
            Add<TimeSpawner>(sparks, ("onlywhenGameInProgress", false), ("minPosition", new Vector3(-2, 0, -2)), ("maxPosition", new Vector3(2, 1, 2)),
                ("minSpawnTime", 0.2f), ("maxSpawnTime", 0.5f));

            GameObject straight = Obj("StraightRoadSpawner");
            // Each ResourcePooling takes its prefabs from the folder registered in Prefabs: 3 for
            // the straight spawner and 4 for the curved one.
            Add<ResourcePooling>(straight, ("poolSize", 3), ("resourceDir", "prefabs/sandbox/straight"));
            Add<SolviTro.Environment.Roads.RoadSpawner>(straight);
            GameObject curved = Obj("CurvedRoadSpawner");
            Add<ResourcePooling>(curved, ("poolSize", 4), ("resourceDir", "prefabs/sandbox/curved"));
            Add<SolviTro.Spawners.RoadSpawner_Curved>(curved);
        }

        /// <summary>What the prototypes show, for the start's show command.</summary>
        public static string Show()
        {
            var s = new StringBuilder();
            PlayerManager ring = PlayerManager.Instance;
            // Props are counted by name prefix, so any transform whose name starts with one of the
            // four words counts, copies included.
            int props = Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("Cone") || t.name.StartsWith("Barrel") || t.name.StartsWith("Bench") || t.name.StartsWith("Lamp"));
            s.AppendLine($"ring: tile {ring.currentTile} of {ring.endTile}, player z {ring.transform.position.z:F1}, props {props}");
            GameObject bus = GameObject.Find("SandboxBus");
            s.AppendLine($"sandbox bus: mesh {(bus.GetComponent<MeshRenderer>().enabled ? "shown" : "hidden")}, rotation {bus.transform.eulerAngles}");
            // Fired cannonballs are found by the name prefix of their prefab, and each one's
            // position is listed.
            foreach (Rigidbody fired in Object.FindObjectsOfType<Rigidbody>().Where(r => r.name.StartsWith("CannonPassenger")))
                s.AppendLine($"fired: {fired.name} at {fired.transform.position}");
            // The lookups here assume the sandbox scene's named objects exist; with one missing,
            // GetComponent is called on null and throws.
            s.AppendLine($"gas meter {GameObject.Find("GasMeter").GetComponent<Image>().fillAmount:F2}, progress bar {GameObject.Find("ProgressBar").GetComponent<Image>().fillAmount:F2}, " +
                $"feedback alpha {GameObject.Find("FeedbackSprite").GetComponent<SpriteRenderer>().color.a:F2}");
            return s.ToString();
        }
    }
}
