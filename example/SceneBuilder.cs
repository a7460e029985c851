// The host's part of the game: engine settings, the assets, the prefabs and scene "Main" (as the editor would hold them).
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using _TheGame.Scripts;
using _TheGame.Scripts.Obstacles;
using _TheGame.Scripts.Tracks;
using Object = UnityEngine.Object;

namespace Example
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Layer numbers used both to name the layers and to fill the collision matrix below, so
        /// they must stay inside the 0 to 31 range that the loop walks.
        /// </summary>
        public const int GroundLayer = 8, ObstaclesLayer = 9, ShotsLayer = 10, ShotsDestroyerLayer = 11;

        // Launches the app: a fresh engine, settings, assets, prefabs, then scene "Main" (built at the end of the first frame).
        public static void Boot(bool development = false)
        {
            // Resets the engine host and the advertisement state before anything is defined, so a
            // second Boot in the same process registers its layers, assets and scene into a fresh
            // host.
            EngineHost.Reset();
            Advertisement.Reset();
            // Marks the run as a first start, which matches the empty save folder Program creates
            // for every run.
            Loader.IsFirstRun = true;
            EngineHost.DebugBuild = development;
            // A portrait screen of 1080 by 1920.
            EngineHost.ScreenWidth = 1080;
            EngineHost.ScreenHeight = 1920;
            EngineHost.DefineLayer(GroundLayer, "Ground");
            EngineHost.DefineLayer(ObstaclesLayer, "Obstacles");
            EngineHost.DefineLayer(ShotsLayer, "Shots");
            EngineHost.DefineLayer(ShotsDestroyerLayer, "ShotsDestroyer");
            // Collision matrix: the destroyer sees only shots, obstacle targets only shots, the ground no trigger at all.
            for (int layer = 0; layer < 32; layer++)
            {
                // IgnoreLayerCollision works on unordered pairs, so each call also sets the
                // mirrored cell. For layer 10 (Shots) the flag is false and the destroyer meets
                // shots; for every other layer it is true.
                Physics.IgnoreLayerCollision(ShotsDestroyerLayer, layer, layer != ShotsLayer);
                Physics.IgnoreLayerCollision(ObstaclesLayer, layer, layer != ShotsLayer);
                Physics.IgnoreLayerCollision(GroundLayer, layer, true);
            }
            // Shots pass through each other and through the default layer 0, while the loop above
            // leaves them meeting obstacles and the destroyer.
            Physics.IgnoreLayerCollision(ShotsLayer, ShotsLayer, true);
            Physics.IgnoreLayerCollision(ShotsLayer, 0, true);

            // Assets come before prefabs because the prefabs reference the shared asset fields.
            // The scene is registered as a builder callback and only built once LoadScene is
            // processed.
            BuildAssets();
            BuildPrefabs();
            EngineHost.RegisterScene("Main", BuildMain);
            SceneManager.LoadScene("Main");
            // Runs one engine step, so the scene load requested above completes before Boot
            // returns and Program reads its first command.
            EngineHost.Step();
        }

        // ---- assets (ScriptableObjects), shared by the prefabs and every load of the scene ----
        static FloatVariable scrollVelocity, shotVelocity, baseFireRate, maxSafeTime, baseDamagePerSecond;
        static IntegerVariable currentStage;
        static TransformVariable playerTransform, shotsDestroyerVariable;
        static PlayerVariable player;
        static PlayerParameters playerParameters;
        static GameParameters gameParameters;
        static SegmentsProvider segmentsProvider;
        /// <summary>
        /// Taken from the art cache, so any later Mat("Glow") call gets this same material with its
        /// emission colour already set.
        /// </summary>
        static Material glowMaterial;

        static void BuildAssets()
        {
            // The variables are created first because PlayerParameters and GameParameters below
            // link to them. The fields are static, so each Boot replaces them.
            scrollVelocity = Variable<FloatVariable, float>("ScrollVelocity", 10f);
            shotVelocity = Variable<FloatVariable, float>("ShotVelocity", 30f);
            baseFireRate = Variable<FloatVariable, float>("BaseFireRate", 5f);
            maxSafeTime = Variable<FloatVariable, float>("MaxSafeTime", 2f);
            baseDamagePerSecond = Variable<FloatVariable, float>("BaseDamagePerSecond", 0f);
            currentStage = Variable<IntegerVariable, int>("CurrentStage", 0);
            playerTransform = Variable<TransformVariable, Transform>("PlayerTransform", null);
            shotsDestroyerVariable = Variable<TransformVariable, Transform>("ShotsDestroyer", null);
            player = Variable<PlayerVariable, PlayerCharacter>("Player", null);
            // Links the player variable to the transform variable, so both refer to one shared
            // asset.
            player.Transform = playerTransform;

            playerParameters = Asset<PlayerParameters>("PlayerParameters");
            playerParameters.Player = player;
            playerParameters.ScrollVelocity = scrollVelocity;

            gameParameters = Asset<GameParameters>("GameParameters");
            gameParameters.PlayerParameters = playerParameters;
            gameParameters.CurrentStage = currentStage;
            gameParameters.BaseFireRate = baseFireRate;
            gameParameters.BaseDamagePerSecond = baseDamagePerSecond;
            // Set through FieldSetter by field name, which also reaches non-public fields declared
            // on base classes.
            gameParameters.Set("MaxSafeTime", maxSafeTime);

            glowMaterial = Mat("Glow");
            glowMaterial.SetColor("_EmissionColor", new Color(0.2f, 0.8f, 1f));
        }

        static T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        static T Variable<T, V>(string name, V initialValue) where T : AbstractVariable<V>
        {
            // InitialValue is set before Loaded on purpose. The deserialization callback must see
            // the configured value, not the type's default.
            var asset = Asset<T>(name);
            asset.Set("InitialValue", initialValue);
            Loaded(asset);
            return asset;
        }

        // What the engine does after filling an asset's fields from its file.
        static T Loaded<T>(T asset)
        {
            (asset as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return asset;
        }

        // ---- obstacle spawners, stages and the segments provider ----
        static ScriptableObject FullRows(string name, int lanes, int rows, bool underground = false)
        {
            // Only the spawner type depends on underground; both types get the same two counts,
            // and Set returns the asset so the calls chain.
            ScriptableObject spawner = underground
                ? Asset<FullRowsSpawnerWithUndergroundCubes>(name)
                : Asset<FullRowsSpawner>(name);
            return spawner.Set("lanesCount", lanes).Set("rowsCount", rows);
        }

        static ScriptableObject SpacedRows(string name, int lanes, int rows) =>
            Asset<SpacedRowsSpawner>(name).Set("lanesCount", lanes).Set("rowsCount", rows);

        static ScriptableObject MovingCube(string name, int lanes) => Asset<MovingCubeSpawner>(name).Set("lanesCount", lanes);

        // A stack-height grid (rows of lanes); the HP easing grows towards the far row.
        static ScriptableObject StaticCubes(string name, params int[][] rows)
        {
            // The lane count comes from the first row, so rows must be non-empty and every row as
            // long as the first. For example, F(1,0,0,1), F(0,1,1,0) gives 4 lanes and 2 rows.
            int lanes = rows[0].Length;
            var positions = new CubesPositions { LanesCount = lanes, RowsCount = rows.Length, Rows = new CubesPositions.RowData[rows.Length] };
            for (int r = 0; r < rows.Length; r++) positions.Rows[r].Lanes = rows[r];
            return Asset<StaticCubesSpawner>(name).Set("cubesPositions", positions).Set("cubesHpEasings", Easings(lanes, rows.Length));
        }

        // Cubes present in `rows`, each sliding by `moves` lanes (+ right) over animationSeconds.
        static ScriptableObject MovingCubes(string name, int[][] rows, float[][] moves)
        {
            // moves is indexed by the same row numbers as rows, so it needs at least as many rows.
            // In MovingCubes5 the first row moves its cubes in lanes 0, 2 and 4 by +1, +1 and -1.
            int lanes = rows[0].Length;
            var positions = new CubesPositions { LanesCount = lanes, RowsCount = rows.Length, Rows = new CubesPositions.RowData[rows.Length] };
            var movements = new CubesMovements { LanesCount = lanes, RowsCount = rows.Length, Rows = new CubesMovements.RowData[rows.Length] };
            for (int r = 0; r < rows.Length; r++)
            {
                positions.Rows[r].Lanes = rows[r];
                movements.Rows[r].Lanes = moves[r];
            }
            return Asset<MovingCubesSpawner>(name).Set("cubesPositions", positions).Set("cubesMovements", movements)
                .Set("cubesHpEasings", Easings(lanes, rows.Length)).Set("animationSeconds", 1.5f);
        }

        static CubesHpEasings Easings(int lanes, int rows)
        {
            var easings = new CubesHpEasings { LanesCount = lanes, RowsCount = rows, Rows = new CubesHpEasings.RowData[rows] };
            for (int r = 0; r < rows; r++)
            {
                easings.Rows[r].Lanes = new float[lanes];
                // The multiplication by 0.5f makes the division floating point. With 3 rows the
                // values are about 0.67, 0.83 and 1.0; with 2 rows they are 0.75 and 1.0. Every
                // lane of a row gets the same value.
                for (int l = 0; l < lanes; l++) easings.Rows[r].Lanes[l] = 0.5f + 0.5f * (r + 1) / rows;
            }
            return easings;
        }

        /// <summary>
        /// Each (segment, probability) pair becomes one TrackSegmentConfiguration. Stage is a
        /// public field, while possibleSegments is set by reflection.
        /// </summary>
        static StageConfiguration Stage(int stage, params (TrackSegment segment, float probability)[] segments)
        {
            var possible = new List<TrackSegmentConfiguration>();
            foreach (var (segment, probability) in segments)
                possible.Add(new TrackSegmentConfiguration { TrackSegmentPrefab = segment, SegmentProbability = probability });
            var config = Asset<StageConfiguration>("Stage" + stage);
            config.Stage = stage;
            return config.Set("possibleSegments", possible);
        }

        static void BuildTrackAssets()
        {
            // Local helpers that only turn params lists into arrays, so the grids below read row
            // by row.
            int[] F(params int[] lanes) => lanes;
            float[] M(params float[] lanes) => lanes;

            var full4 = FullRows("FullRows4", 4, 1);
            var full4x2 = FullRows("FullRows4x2", 4, 2);
            var spaced4 = SpacedRows("SpacedRows4", 4, 2);
            var static4 = StaticCubes("StaticCubes4", F(1, 0, 0, 1), F(0, 1, 1, 0));
            var moving4 = MovingCube("MovingCube4", 4);
            var full5 = FullRows("FullRows5", 5, 1);
            var spaced5 = SpacedRows("SpacedRows5", 5, 2);
            var static5 = StaticCubes("StaticCubes5", F(1, 0, 2, 0, 1), F(0, 1, 0, 1, 0), F(1, 1, 0, 1, 1));
            var movingRows5 = MovingCubes("MovingCubes5", new[] { F(1, 0, 1, 0, 1), F(0, 1, 0, 1, 0) },
                new[] { M(1, 0, 1, 0, -1), M(0, 1, 0, -1, 0) });
            var moving5 = MovingCube("MovingCube5", 5);
            var full6 = FullRows("FullRows6", 6, 1);
            var full6x2 = FullRows("FullRows6x2", 6, 2);
            var spaced6 = SpacedRows("SpacedRows6", 6, 3);
            var static6 = StaticCubes("StaticCubes6", F(1, 0, 2, 2, 0, 1), F(0, 1, 1, 1, 1, 0), F(2, 0, 1, 1, 0, 2));
            var movingRows6 = MovingCubes("MovingCubes6", new[] { F(1, 0, 1, 0, 1, 0), F(0, 1, 0, 1, 0, 1) },
                new[] { M(1, 0, 1, 0, 1, 0), M(0, -1, 0, -1, 0, -1) });
            var underground6 = FullRows("UndergroundRows6", 6, 1, underground: true);
            var moving6 = MovingCube("MovingCube6", 6);

            // At ten rows, 22.5 gives 2.25 per row.
            const float length = 22.5f; // ten rows
            var easy4 = Segment("Segment4Easy", "4L", 4, length, full4, L(full4), L());
            var seg4 = Segment("Segment4", "4L", 4, length, full4, L(full4, full4x2, spaced4, static4), L(moving4));
            var seg5 = Segment("Segment5", "5L", 5, length, full5, L(full5, spaced5, static5, movingRows5), L(moving5));
            var seg6 = Segment("Segment6", "6L", 6, length, full6, L(full6, full6x2, spaced6, static6, movingRows6), L(moving6));
            var hard6 = Segment("Segment6Hard", "6L", 6, length, full6x2, L(full6x2, underground6, movingRows6, static6), L(moving6));
            var union = Segment("UnionSegment", "U", 5, 9f, null, L(), L());

            // The probabilities of each stage listed here add up to 1, for example 0.4 and 0.6 in
            // stage 4.
            var stages = new List<StageConfiguration>
            {
                Stage(0, (easy4, 1f)),
                Stage(1, (seg4, 1f)),
                Stage(2, (seg4, 0.5f), (seg5, 0.5f)),
                Stage(3, (seg5, 1f)),
                Stage(4, (seg5, 0.4f), (seg6, 0.6f)),
                Stage(5, (seg6, 1f)),
                Stage(6, (seg6, 0.5f), (hard6, 0.5f)),
            };

            // UnionConfiguration is internal to the game: made the way the serializer would.
            var unionType = typeof(SegmentsProvider).Assembly.GetType("_TheGame.Scripts.Tracks.UnionConfiguration");
            // The element type can only be reached by reflection, so the list is built as
            // List<UnionConfiguration> through MakeGenericType and filled through the non-generic
            // IList.
            var unions = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(unionType));
            // Each union code is two of the segment codes above written one after the other.
            foreach (var code in new[] { "4L5L", "5L6L", "4L6L" })
                unions.Add(Activator.CreateInstance(unionType, true).Set("UnionCode", code).Set("UnionSegmentPrefab", union));

            // gameParameters is read here, so this must run after BuildAssets, or a null is
            // stored.
            segmentsProvider = Asset<SegmentsProvider>("SegmentsProvider")
                .Set("stagesConfigurations", stages)
                .Set("unionsConfigurations", unions)
                .Set("gameParameters", gameParameters);
        }

        /// <summary>
        /// Copies the spawners into a new list on each call; L() gives an empty list.
        /// </summary>
        static List<ScriptableObject> L(params ScriptableObject[] spawners) => new List<ScriptableObject>(spawners);

        // ---- placeholder art ----
        static readonly Dictionary<string, Object> art = new Dictionary<string, Object>();

        static T Art<T>(string name, Func<T> create) where T : Object
        {
            // found is a UnityEngine.Object, so the null test uses Unity's overloaded equality. An
            // entry whose object was destroyed is recreated under the same name.
            if (!art.TryGetValue(name, out var found) || found == null)
            {
                found = create();
                found.name = name;
                art[name] = found;
            }
            // Names are shared across all art kinds, so asking for a name already cached as
            // another type throws InvalidCastException. The cache is static and is never cleared,
            // so entries outlive Boot.
            return (T)found;
        }

        static Mesh MeshArt(string name) => Art(name, () => new Mesh());
        static Material Mat(string name) => Art(name, () => new Material(Shader.Find("Standard")));
        /// <summary>
        /// 22050 samples at 44100 Hz on one channel makes a half-second clip.
        /// </summary>
        static AudioClip Clip(string name) => Art(name, () => AudioClip.Create(name, 22050, 1, 44100, false));
        /// <summary>
        /// A 4 by 4 texture, the whole of it used as the sprite, with the pivot at its centre.
        /// </summary>
        static Sprite SpriteArt(string name) =>
            Art(name, () => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)));

        static Gradient Colors(params Color[] colors)
        {
            var keys = new GradientColorKey[colors.Length];
            // Keys are spread evenly: three colours sit at 0, 0.5 and 1, and a single colour sits
            // at 0. The alpha is opaque from start to end.
            for (int i = 0; i < colors.Length; i++) keys[i] = new GradientColorKey(colors[i], colors.Length == 1 ? 0f : (float)i / (colors.Length - 1));
            var gradient = new Gradient();
            gradient.SetKeys(keys, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
            return gradient;
        }

        // ---- object helpers ----
        // A world object under `parent` (set before any component, so nothing wakes under an inactive parent).
        static GameObject Go(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            // Passing false keeps the local values, so positions set afterwards are relative to
            // the parent.
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        static GameObject Go(string name, Transform parent, Vector3 localPosition, params Type[] components)
        {
            var go = Go(name, parent, components);
            // Set after the components are added, so any component that wakes on AddComponent
            // still sees the local origin.
            go.transform.localPosition = localPosition;
            return go;
        }

        // A UI object (RectTransform), stretched over its parent.
        static GameObject Ui(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            // With anchors 0 and 1 the rect follows its parent's size; components are added only
            // after the anchors are set.
            var rect = go.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        static TextMeshProUGUI Label(string name, Transform parent, string text)
        {
            var label = Ui(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        static Button Btn(string name, Transform parent, string label)
        {
            // The Image sits on the button object and the text sits on a child named "Label"; the
            // Button itself is returned, not its object.
            var go = Ui(name, parent, typeof(Image));
            go.GetComponent<Image>().sprite = SpriteArt("ButtonSprite");
            var button = go.AddComponent<Button>();
            Label("Label", go.transform, label);
            return button;
        }

        static Image Img(string name, Transform parent, string sprite)
        {
            var image = Ui(name, parent).AddComponent<Image>();
            image.sprite = SpriteArt(sprite);
            return image;
        }

        static Animator Anim(GameObject go, string controller, bool observable, params string[] exitTriggers)
        {
            var animator = go.AddComponent<Animator>();
            var data = new RuntimeAnimatorController { name = controller };
            // The trigger behaviour is added only for observable controllers.
            if (observable) data.Behaviours.Add(typeof(UniRx.Triggers.ObservableStateMachineTrigger));
            data.ExitTriggers.AddRange(exitTriggers);
            animator.runtimeAnimatorController = data;
            return animator;
        }

        static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
        {
            var box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            // Whether a box is a trigger decides how the collision matrix set in Boot applies to
            // it.
            box.isTrigger = trigger;
            return box;
        }

        static void Model(GameObject go, string mesh, string material)
        {
            go.AddComponent<MeshFilter>().sharedMesh = MeshArt(mesh);
            go.AddComponent<MeshRenderer>().sharedMaterial = Mat(material);
        }

        static ParticleSystem Particles(GameObject go, float duration, bool loop, Color color)
        {
            var ps = go.AddComponent<ParticleSystem>();
            // ps.main is a struct view whose setters write straight into the particle system, so
            // it does not need to be assigned back.
            var main = ps.main;
            main.duration = duration;
            main.loop = loop;
            main.startColor = new ParticleSystem.MinMaxGradient(color);
            return ps;
        }
    }

    // Sets a field the way the serializer would (private [SerializeField] ones too, declared on any base class).
    public static class FieldSetter
    {
        public static T Set<T>(this T target, string field, object value)
        {
            // The walk starts at the runtime type and uses DeclaredOnly at each level, because a
            // plain lookup does not return private fields declared on base classes. The most
            // derived match wins.
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (info == null) continue;
                // A value of the wrong type makes SetValue throw.
                info.SetValue(target, value);
                return target;
            }
            // Reached only when no class in the chain declares the field, so a misspelt name fails
            // here.
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
