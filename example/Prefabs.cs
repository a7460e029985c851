// The prefabs, built under an inactive "Prefabs" object that survives scene loads, so they never wake; the game instantiates them.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _TheGame.Scripts;
using _TheGame.Scripts.CameraScripts;
using _TheGame.Scripts.FX;
using _TheGame.Scripts.PowerUps;
using _TheGame.Scripts.Settings;
using _TheGame.Scripts.StateMachine.States;
using _TheGame.Scripts.Upgrades;
using _TheGame.Scripts.Utils.IPhoneX;
using Translator.Client;
using Translator.ClientTextMeshPro;
using Object = UnityEngine.Object;

namespace Example
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Every prefab is built under this transform. Being inactive in hierarchy, the prefabs are
        /// skipped by the Commands object walk and by FindObjectOfType, so prefab cubes are never
        /// counted.
        /// </summary>
        static Transform prefabs;
        /// <summary>
        /// These prefab references are filled by BuildPrefabs and read by the screen builders and
        /// by the Loader setup in BuildMain; each BuildPrefabs call replaces them.
        /// </summary>
        static GameObject instructionsPrefab;
        static TargetCube cubePrefab;
        static PowerUp[] powerUpPrefabs;
        static QualityConfigurer qualityConfigurerPrefab;
        static MainMenu mainMenuPrefab;
        static Game gamePrefab;
        static GameOver gameOverPrefab;
        static DebugMenu debugMenuPrefab;
        static SettingsWidget settingsWidgetPrefab;

        /// <summary>
        /// Order matters here. The ship must exist before GameScreen copies player.PlayerPrefab,
        /// and the power-ups before BuildTrackAssets, since Segment reads powerUpPrefabs. The
        /// instructions and the upgrades widget must exist before the screens that reference them.
        /// </summary>
        static void BuildPrefabs()
        {
            var root = new GameObject("Prefabs");
            root.SetActive(false);
            Object.DontDestroyOnLoad(root);
            prefabs = root.transform;

            var ship = Ship();
            player.PlayerPrefab = ship;
            // The ship explosion prefab is stored on playerParameters, not on the ship.
            playerParameters.PlayerDestroyedFxPrefab = Fx<ParticlesFx>("ShipExplosionFx", 1f, new Color(1f, 0.5f, 0.1f)).GetComponent<ParticlesFx>();
            cubePrefab = Cube();
            // SpeedShotPowerUp is cast back from index 2 right after, so the array order must stay
            // as listed. Only the damage power-up gets a multiplier through Set.
            powerUpPrefabs = new PowerUp[]
            {
                PowerUpPrefab<DamagePowerUp>("DamagePowerUp", "DAMAGE x3", Color.red).Set("damageMultiplier", 3),
                PowerUpPrefab<MultiShotPowerUp>("MultiShotPowerUp", "TRIPLE SHOT", Color.green),
                PowerUpPrefab<SpeedShotPowerUp>("SpeedShotPowerUp", "FAST SHOTS", new Color(0f, 0.4f, 1f)),
            };
            ((SpeedShotPowerUp)powerUpPrefabs[2]).speedMultiplier = 1.5f;
            BuildTrackAssets();

            // The quality configurer prefab gets the same glowMaterial that the Main scene's
            // Environment animates.
            qualityConfigurerPrefab = Go("QualityConfigurer", prefabs).AddComponent<QualityConfigurer>()
                .Set("glowMaterials", new[] { glowMaterial });
            instructionsPrefab = Instructions();
            settingsWidgetPrefab = Settings();
            var upgrades = UpgradesWidgetPrefab();
            mainMenuPrefab = MainMenuScreen(upgrades);
            gamePrefab = GameScreen();
            gameOverPrefab = GameOverScreen(upgrades);
            debugMenuPrefab = DebugMenuScreen();
        }

        // ---- effects ----
        static GameObject Fx<T>(string name, float duration, Color color, bool loop = false) where T : ParticlesFx
        {
            // The effect component and DisableParticlesOnFinish sit on the root, and the particle
            // system is a child named "Particles"; both effect types used here satisfy the
            // constraint.
            var fx = Go(name, prefabs, typeof(T), typeof(DisableParticlesOnFinish));
            Particles(Go("Particles", fx.transform), duration, loop, color);
            return fx;
        }

        /// <summary>
        /// A bare particle-system prefab without the effect components, used for the upgrade
        /// sparkles and the game-over confetti.
        /// </summary>
        static ParticleSystem ParticlePrefab(string name, float duration, bool loop, Color color) =>
            Particles(Go(name, prefabs), duration, loop, color);

        // ---- ship, shot, cube, power-ups ----
        static PlayerCharacter Ship()
        {
            // The ship root carries PlayerCharacter, Character and AutoShooter together; its
            // collider centre sits 0.4 up, the same height as the two collision points below.
            var go = Go("Ship", prefabs, typeof(PlayerCharacter), typeof(Character), typeof(AutoShooter));
            go.tag = "Player";
            Box(go, new Vector3(0, 0.4f, 0), new Vector3(1f, 0.8f, 1.2f), false);
            // The model is nested under a separate pivot, and both transforms are handed to
            // PlayerCharacter.
            var pivot = Go("Pivot", go.transform);
            var model = Go("Model", pivot.transform);
            Model(model, "ShipMesh", "ShipMaterial");
            var trail = Go("Trail", go.transform, new Vector3(0, 0.3f, -0.8f));
            Particles(trail, 1f, true, new Color(0.3f, 0.9f, 1f));

            var character = go.GetComponent<PlayerCharacter>();
            character.trail = trail;
            character.model = model.transform;
            character.PivotTransform = pivot.transform;
            character.Parameters = playerParameters;
            // The collision points sit 0.5 ahead of and 0.5 behind the centre, inside the 1.2-long
            // collider.
            character.collisionDetectionPoint = new[]
            {
                Go("CollisionPointFront", go.transform, new Vector3(0, 0.4f, 0.5f)).transform,
                Go("CollisionPointBack", go.transform, new Vector3(0, 0.4f, -0.5f)).transform,
            };
            character.Set("playerDestoyedSound", Clip("ShipExplosion"));

            // One Shot prefab serves the centre shooter and both side guns.
            var shot = Shot();
            var shooter = go.GetComponent<AutoShooter>();
            // The centre shooter has no main shooter (null) and fires from 0.8 ahead of the ship's
            // centre.
            Shooter(shooter, shot, Go("ShotSpawn", go.transform, new Vector3(0, 0.5f, 0.8f)).transform, null, character);
            // The side guns sit 0.45 left and right, yawed 12 degrees outward. Each
            // TripleShotController, itself an AutoShooter, is linked to the centre shooter as its
            // mainAutoshooter.
            foreach (var (name, x, yaw) in new[] { ("LeftGun", -0.45f, -12f), ("RightGun", 0.45f, 12f) })
            {
                var gun = Go(name, go.transform, new Vector3(x, 0.5f, 0.6f), typeof(TripleShotController));
                gun.transform.localRotation = Quaternion.Euler(0, yaw, 0);
                Shooter(gun.GetComponent<TripleShotController>(), shot, gun.transform, shooter, character);
            }
            return character;
        }

        /// <summary>
        /// Shared setup for all three shooters: the same shot, baseFireRate as fire rate, no shoot
        /// effect and the firing sound. main is null only for the centre shooter.
        /// </summary>
        static void Shooter(AutoShooter shooter, Shot shot, Transform spawn, AutoShooter main, PlayerCharacter character)
        {
            shooter.shot = shot;
            shooter.shotSpawn = spawn;
            shooter.FireRate = baseFireRate;
            shooter.shootEffect = null;
            shooter.mainAutoshooter = main;
            shooter.player = character;
            shooter.Set("shootSound", Clip("Shoot"));
        }

        static Shot Shot()
        {
            var go = Go("Shot", prefabs, typeof(Shot), typeof(ForwardMover));
            go.layer = ShotsLayer;
            Box(go, Vector3.zero, new Vector3(0.3f, 0.3f, 0.8f), true);
            go.GetComponent<ForwardMover>().moveVelocity = shotVelocity;
            // Reuses a Damage that Shot or ForwardMover already brought along, so a second one is
            // not added.
            var damage = go.GetComponent<Damage>() ?? go.AddComponent<Damage>();
            damage.damagePoints = 1f;
            damage.PossibleHitsLeft.Value = 1;
            damage.destroyOnMaxTargetsReached = true;
            damage.damageEffect = Fx<ParticlesFx>("ShotHitFx", 0.3f, Color.white);
            var shot = go.GetComponent<Shot>();
            // The shot's own particles loop, unlike the 0.3-second hit effect above.
            shot.shotParticleSystem = Particles(Go("Particles", go.transform), 0.5f, true, new Color(0.3f, 0.9f, 1f));
            return shot;
        }

        static TargetCube Cube()
        {
            // The rigidbody is kinematic with gravity off, so physics forces never move the cube;
            // only transform changes do.
            var go = Go("TargetCube", prefabs, typeof(TargetCube), typeof(Rigidbody), typeof(MoverBetweenLimits));
            go.tag = "Cube";
            Model(go, "CubeBlue", "CubeMaterial");
            var body = go.GetComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            // Two child colliders split the roles. Target, on ObstaclesLayer, is a 1-unit box
            // handed over as targetCollider, and Killer, a 0.8-unit box, becomes
            // destroyPlayerCollider.
            var target = Go("Target", go.transform);
            target.layer = ObstaclesLayer;
            var killer = Go("Killer", go.transform);
            // The hit points float 1.1 above the cube in a world-space TextMeshPro, which the show
            // command does not read.
            var label = Go("HitPoints", go.transform, new Vector3(0, 1.1f, 0)).AddComponent<TextMeshPro>();
            // The four gradient colours and the four colour meshes run in the same order: blue,
            // green, yellow, red. The root's MeshFilter is handed over as mesh.
            return go.GetComponent<TargetCube>()
                .Set("gradient", Colors(new Color(0.2f, 0.5f, 1f), Color.green, Color.yellow, Color.red))
                .Set("hitPointsLabel", label)
                .Set("destroyEffect", Fx<ParticlesFx>("CubeExplosionFx", 0.6f, Color.white))
                .Set("targetCollider", (Collider)Box(target, new Vector3(0, 0.5f, 0), Vector3.one, true))
                .Set("destroyPlayerCollider", (Collider)Box(killer, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 0.8f, 0.8f), true))
                .Set("cubeHitSound", Clip("CubeHit"))
                .Set("cubeDestroySound", Clip("CubeDestroy"))
                .Set("rigidBody", body)
                .Set("colorMeshes", new[] { MeshArt("CubeBlue"), MeshArt("CubeGreen"), MeshArt("CubeYellow"), MeshArt("CubeRed") })
                .Set("mesh", go.GetComponent<MeshFilter>())
                .Set("player", player);
        }

        /// <summary>
        /// The prefab is tagged "PowerUP" with that exact casing. Its model, named after the prefab
        /// plus "Mesh", spins with rotateY 360.
        /// </summary>
        static PowerUp PowerUpPrefab<T>(string name, string title, Color color) where T : PowerUp
        {
            var go = Go(name, prefabs, typeof(T));
            go.tag = "PowerUP";
            Box(go, new Vector3(0, 0.5f, 0), Vector3.one, true);
            var model = Go("Model", go.transform, new Vector3(0, 0.5f, 0), typeof(Rotator));
            Model(model, name + "Mesh", "PowerUpMaterial");
            model.GetComponent<Rotator>().rotateY = 360f;
            // The title floats 1.5 units up, carries DisableOnStart and is also handed to the
            // power-up as displayText.
            var text = Go("Title", go.transform, new Vector3(0, 1.5f, 0), typeof(DisableOnStart)).AddComponent<TextMeshPro>();
            text.text = title;

            var powerUp = go.GetComponent<T>();
            powerUp.displayText = text;
            // The power-up lasts 8 seconds with a 3-second timeBeforeBlink. The pickup effect uses
            // the colour-gradient variant, while the aura loops.
            powerUp.duration = 8f;
            powerUp.timeBeforeBlink = 3f;
            powerUp.objectToDeactivateAfterPickup = model;
            powerUp.pickupEffect = Fx<ParticlesFxWithColorGradient>(name + "PickupFx", 0.5f, color);
            powerUp.powerUpFX = Fx<ParticlesFx>(name + "AuraFx", 1f, color, loop: true);
            powerUp.SoundFX = Clip("PowerUpPickup");
            // The pickup colours run from the power-up's colour to white.
            powerUp.Set("powerUpPickUpColor", Colors(color, Color.white)).Set("player", player);
            return powerUp;
        }

        // A piece of track: path Start/End, a "Ground" box to stand on, the spawners it may use and the power-ups it may hold.
        static TrackSegment Segment(string name, string code, int lanes, float length, ScriptableObject first,
            List<ScriptableObject> main, List<ScriptableObject> middle)
        {
            // Path Start is at the segment origin and End at z = length, so a 20-unit segment runs
            // from z 0 to z 20.
            var go = Go(name, prefabs, typeof(TrackSegment));
            var path = Go("Path", go.transform);
            Go("Start", path.transform, Vector3.zero);
            Go("End", path.transform, new Vector3(0, 0, length));
            var ground = Go("Ground", go.transform);
            ground.layer = GroundLayer;
            // The ground box is lanes × LaneWidth wide and 1 high, centred at y -0.6 and at half
            // the length. Its top is therefore at y -0.1, and it spans z 0 to length. For 3 lanes
            // the mesh is "Track3Mesh".
            Box(ground, new Vector3(0, -0.6f, length / 2), new Vector3(lanes * TrackSegment.LaneWidth, 1f, length), false);
            Model(ground, "Track" + lanes + "Mesh", "TrackMaterial");
            // Every segment gets the same powerUpPrefabs array, so the power-ups must be built
            // before any segment.
            return go.GetComponent<TrackSegment>()
                .Set("segmentCode", code)
                .Set("lanesCount", lanes)
                .Set("pathParent", path.transform)
                .Set("possiblePowerUps", powerUpPrefabs)
                .Set("firstObstacleSpawner", first)
                .Set("possibleMainObstaclesSpawners", main)
                .Set("possibleMiddleObstaclesSpawners", middle);
        }

        // ---- screens ----
        static GameObject Instructions()
        {
            // The label starts empty; the hand pulses between full and 0.85 scale in a loop and
            // moves side to side by 550.
            var go = Ui("Instructions", prefabs, typeof(Instructions));
            var label = Label("InstructionsLabel", go.transform, "");
            var hand = Img("Hand", go.transform, "HandSprite").gameObject;
            hand.AddComponent<HideAfterFirstRun>();
            hand.AddComponent<ScaleFromTo>().loop = true;
            hand.GetComponent<ScaleFromTo>().Set("scaleFrom", Vector3.one).Set("scaleTo", new Vector3(0.85f, 0.85f, 1f));
            hand.AddComponent<MoveSideToSideLocal>().Set("moveXBy", 550f);
            go.GetComponent<Instructions>().Set("instructionsLabel", label);
            return go;
        }

        static SettingsWidget Settings()
        {
            // The opener button is a sibling of the container that holds the three option buttons.
            var go = Ui("SettingsWidget", prefabs, typeof(SettingsWidget));
            var settingsButton = Btn("SettingsButton", go.transform, "Settings");
            var container = Ui("SettingsContainer", go.transform);

            var sound = Btn("SoundButton", container.transform, "Sound");
            var soundImage = sound.GetComponent<Image>();
            // SpriteToggle swaps the sound button's own Image between the on and off sprites.
            sound.gameObject.AddComponent<SpriteToggle>().Set("enabledSprite", SpriteArt("SoundOn"))
                .Set("disabledSprite", SpriteArt("SoundOff")).Set("image", soundImage);
            sound.gameObject.AddComponent<SoundSetting>().Set("button", sound);

            var quality = Btn("QualityButton", container.transform, "Quality");
            // The quality sprites are ordered low, medium, high.
            quality.gameObject.AddComponent<QualitySetting>().Set("qualityImage", quality.GetComponent<Image>())
                .Set("orderedSprites", new List<Sprite> { SpriteArt("QualityLow"), SpriteArt("QualityMedium"), SpriteArt("QualityHigh") })
                .Set("button", quality);

            var restore = Btn("RestorePurchasesButton", container.transform, "Restore purchases");
            restore.gameObject.AddComponent<RestorePurchases>().Set("button", restore);

            // Each option button gets an ImageFader on its own Image, and the three faders go to
            // the widget as settingsSprites.
            var faders = new List<ImageFader>();
            foreach (var button in new[] { sound, quality, restore })
                faders.Add(button.gameObject.AddComponent<ImageFader>().Set("image", button.GetComponent<Image>()));

            return go.GetComponent<SettingsWidget>()
                .Set("settingsButton", settingsButton)
                .Set("settingsContainer", container)
                .Set("soundSetting", sound.GetComponent<SoundSetting>())
                .Set("qualitySetting", quality.GetComponent<QualitySetting>())
                .Set("settingsSprites", faders)
                .Set("animator", Anim(go, "SettingsWidget", true, "exit"));
        }

        /// <summary>
        /// Both the main-menu popup and the game-over screen receive this one widget prefab.
        /// </summary>
        static UpgradesWidget UpgradesWidgetPrefab()
        {
            var go = Ui("UpgradesWidget", prefabs, typeof(UpgradesWidget));
            var score = Label("AccumulatedScoreText", go.transform, "");
            // One sparkles prefab is shared by the ready effects of both upgrade buttons.
            var sparkles = ParticlePrefab("UpgradeSparkles", 1f, true, Color.yellow);
            // Names derive from the prefix: "ShotPower" gives ShotPowerUpgrade holding
            // ShotPowerButton, ShotPowerLevel and ShotPowerCost, which are the names that click
            // and show use.
            UpgradeButtonWidget Upgrade(string name, string title)
            {
                var widget = Ui(name + "Upgrade", go.transform, typeof(UpgradeButtonWidget));
                var effect = Ui("ReadyToUpgradeEffect", widget.transform, typeof(SimpleVfx));
                effect.GetComponent<SimpleVfx>().Set("vfxPrefab", sparkles);
                return widget.GetComponent<UpgradeButtonWidget>()
                    .Set("upgradeSuccessfulSound", Clip("UpgradeSuccessful"))
                    .Set("notEnoughToUpgradeSound", Clip("NotEnoughPoints"))
                    .Set("upgradeButton", Btn(name + "Button", widget.transform, title))
                    .Set("levelText", Label(name + "Level", widget.transform, ""))
                    .Set("upgradeValueText", Label(name + "Cost", widget.transform, ""))
                    .Set("readyToUpgradeEffect", effect.GetComponent<SimpleVfx>())
                    .Set("animator", Anim(widget, "UpgradeButton", false));
            }
            return go.GetComponent<UpgradesWidget>()
                .Set("accumulatedScoreText", score)
                .Set("playerParameters", playerParameters)
                .Set("gameParameters", gameParameters)
                .Set("shotPowerUpgradeButton", Upgrade("ShotPower", "Shot power"))
                .Set("shotSpeedUpgradeButton", Upgrade("ShotSpeed", "Shot speed"));
        }

        /// <summary>
        /// Each screen root carries its state component plus SafeAreaFixer and sits under the
        /// prefab parent.
        /// </summary>
        static GameObject ScreenRoot(string name, System.Type state) => Ui(name, prefabs, state, typeof(SafeAreaFixer));

        static MainMenu MainMenuScreen(UpgradesWidget upgrades)
        {
            var go = ScreenRoot("MainMenu", typeof(MainMenu));
            var content = Ui("Content", go.transform);
            // These object names are the ones a script clicks, as in "click UpgradesButton".
            var upgradesButton = Btn("UpgradesButton", content.transform, "Upgrades");
            var premium = Btn("PremiumButton", content.transform, "No ads");
            var leaderboard = Btn("LeaderboardButton", content.transform, "Leaderboard");
            var share = Btn("ShareButton", content.transform, "Share");
            var stats = Ui("Stats", content.transform, typeof(StatsWidget));
            stats.GetComponent<StatsWidget>()
                .Set("shootingSpeedText", Label("ShootingSpeed", stats.transform, ""))
                .Set("shootingPowerText", Label("ShootingPower", stats.transform, ""))
                .Set("playerParameters", playerParameters);

            // The popup's grey veil is an unlabeled button, and the upgrades widget prefab is its
            // content, placed at (0, 200).
            var popup = Ui("UpgradesPopup", go.transform, typeof(Popup));
            popup.GetComponent<Popup>()
                .Set("greyVeil", Btn("GreyVeil", popup.transform, ""))
                .Set("contentContainer", Ui("PopupContent", popup.transform).transform)
                .Set("contentPrefab", upgrades.gameObject)
                .Set("contentPositionX", 0f)
                .Set("contentPositionY", 200f);

            return go.GetComponent<MainMenu>()
                .Set("upgradesPopup", popup.GetComponent<Popup>())
                .Set("upgradesButton", upgradesButton)
                .Set("premiumButton", premium)
                .Set("leaderboardButton", leaderboard)
                .Set("shareButton", share)
                .Set("instructionsPrefab", instructionsPrefab)
                .Set("player", player)
                .Set("buttonSound", Clip("Button"))
                .Set("content", content)
                .Set("playerParameters", playerParameters)
                .Set("animator", Anim(go, "MainMenu", true, "exit"))
                .Set("statsWidget", stats.GetComponent<StatsWidget>())
                .Set("stats", stats.transform);
        }

        static Game GameScreen()
        {
            var go = ScreenRoot("Game", typeof(Game));
            // The score label starts at "0" and is handed to the game as ScoreText.
            var score = Label("ScoreText", go.transform, "0");

            var chance = Ui("SecondChance", go.transform, typeof(SecondChanceWidget));
            // The second-chance widget starts inactive, so show lists none of its buttons until it
            // is activated.
            chance.SetActive(false);
            var timer = Ui("RadialTimer", chance.transform, typeof(RadialTimer));
            timer.GetComponent<RadialTimer>()
                .Set("loadingBar", Img("Bar", timer.transform, "RadialBar"))
                .Set("loadingBarBackground", Img("BarBackground", timer.transform, "RadialBarBackground"));
            Label("SecondChanceTitle", chance.transform, "Continue?");
            // The second-chance wait is 5 seconds, and its skip button is the hand-built
            // SkipButton rather than a Btn.
            chance.GetComponent<SecondChanceWidget>()
                .Set("secondChanceButton", Btn("SecondChanceButton", chance.transform, "Watch a video"))
                .Set("skipButton", SkipButton(chance.transform))
                .Set("buttonSound", Clip("Button"))
                .Set("timer", timer.GetComponent<RadialTimer>())
                // No state-machine trigger: Hide completes at once (see the README's note on the widget).
                .Set("animator", Anim(chance, "SecondChance", false))
                .Set("waitTime", 5f);

            // The quality auto-configurer is a separate prefab whose Fps child carries a legacy
            // Text next to the FpsCounter.
            var autoConfigurer = Go("QualityAutoConfigurer", prefabs, typeof(QualityAutoConfigurer));
            var fps = Ui("Fps", autoConfigurer.transform, typeof(Text), typeof(FpsCounter));
            autoConfigurer.GetComponent<QualityAutoConfigurer>().Set("fpsCounter", fps.GetComponent<FpsCounter>());

            // Respawn effect prefab with its own particles, a DestroyByTime time of 2, MoverBy
            // speed 10 and desplazamiento 5, plus a Sparks child with DestroyParticles.
            var respawn = Go("RespawnFx", prefabs, typeof(DestroyByTime), typeof(MoverBy));
            Particles(respawn, 1f, false, Color.cyan);
            respawn.GetComponent<DestroyByTime>().time = 2f;
            respawn.GetComponent<MoverBy>().speed = 10f;
            respawn.GetComponent<MoverBy>().desplazamiento = 5f;
            Particles(Go("Sparks", respawn.transform, typeof(DestroyParticles)), 1f, false, Color.white);

            var game = go.GetComponent<Game>()
                .Set("shotsDestroyerCollider", shotsDestroyerVariable)
                .Set("instructionsPrefab", instructionsPrefab)
                .Set("qualityAutoConfigurerPrefab", autoConfigurer.GetComponent<QualityAutoConfigurer>())
                .Set("animator", Anim(go, "Game", true, "exit"))
                .Set("secondChanceMenu", chance.GetComponent<SecondChanceWidget>());
            // PayerPrefab copies player.PlayerPrefab now, so BuildPrefabs must have assigned the
            // ship before GameScreen runs.
            game.Player = player;
            game.PayerPrefab = player.PlayerPrefab;
            game.GameParameters = gameParameters;
            game.WaitBeforeGameOver = 0.5f;
            game.ScoreText = score;
            game.playerRespawnFX = respawn;
            return game;
        }

        // Its label is a legacy Text, translated on Start.
        static Button SkipButton(Transform parent)
        {
            // Built by hand rather than with Btn: Image and Button go on the root and a legacy
            // Text on a child. While that text is empty, show prints the button without a label.
            var go = Ui("SkipButton", parent, typeof(Image));
            var button = go.AddComponent<Button>();
            Ui("Label", go.transform, typeof(Text), typeof(LocalizedText)).GetComponent<LocalizedText>().Id = "rate_cancel";
            return button;
        }

        static Button RateButton(Transform parent)
        {
            var button = Btn("RateButton", parent, "");
            // The button is made with an empty label, and the localizer for id "rate_accept" goes
            // on its first child.
            button.transform.GetChild(0).gameObject.AddComponent<LocalizedTextMeshPro>().Id = "rate_accept";
            return button;
        }

        static GameOver GameOverScreen(UpgradesWidget upgrades)
        {
            var go = ScreenRoot("GameOver", typeof(GameOver));
            Label("GameOverTitle", go.transform, "Game over");
            var added = Label("AddedScore", go.transform, "");

            // The label starts inactive. ActivateOnGameEvent is given the event name
            // "NewHighScore" and the label as its target, and the label carries the
            // sound-on-enable, the glow animator and the confetti vfx.
            var newHighScore = Ui("NewHighScore", go.transform, typeof(ActivateOnGameEvent));
            var highScoreLabel = Label("NewHighScoreLabel", newHighScore.transform, "New high score!").gameObject;
            highScoreLabel.SetActive(false);
            highScoreLabel.AddComponent<PlaySoundFxOnEnable>().SoundFX = Clip("NewHighScore");
            var glow = Ui("Glow", highScoreLabel.transform, typeof(AnimatorEventHandler));
            Anim(glow, "NewHighScoreGlow", true, "exit");
            highScoreLabel.AddComponent<AnimatorVfx>().Set("vfxPrefab", ParticlePrefab("Confetti", 2f, false, Color.magenta));
            var activate = newHighScore.GetComponent<ActivateOnGameEvent>();
            activate.eventName = "NewHighScore";
            activate.gameObjectToActivate = highScoreLabel;

            var playAgain = Btn("PlayAgainButton", go.transform, "Play again");
            // The double-score button is named DoubleScoreButton although its field is
            // duplicateLastScoreButton, and the rate button comes from RateButton.
            var state = go.GetComponent<GameOver>()
                .Set("playAgainButton", playAgain)
                .Set("playAgainButtonAnimator", Anim(playAgain.gameObject, "PlayAgainButton", false))
                .Set("appRatingButton", RateButton(go.transform))
                .Set("shareButton", Btn("ShareButton", go.transform, "Share"))
                .Set("buttonSound", Clip("Button"))
                .Set("addedScore", added)
                .Set("upgradesContainer", Ui("UpgradesContainer", go.transform).transform)
                .Set("upgradesWidgetPrefab", upgrades)
                .Set("duplicateLastScoreButton", Btn("DoubleScoreButton", go.transform, "Double it (video)"));
            // A GameOverScreen component beside the state gets the same play-again button.
            go.AddComponent<GameOverScreen>().playAgainButton = playAgain;
            return state;
        }

        static DebugMenu DebugMenuScreen()
        {
            // Unlike the state screens, the debug menu root has no SafeAreaFixer.
            var go = Ui("DebugMenu", prefabs, typeof(DebugMenu));
            var open = Btn("DebugButton", go.transform, "Debug");
            var overlay = Ui("DebugOverlay", go.transform);
            // The overlay starts inactive, so its buttons stay out of show and click until it is
            // activated.
            overlay.SetActive(false);
            var t = overlay.transform;
            // The two value labels hold a zero-width space, which keeps them non-empty yet makes
            // show skip them.
            return go.GetComponent<DebugMenu>()
                .Set("openButton", open)
                .Set("debugOverlay", overlay)
                .Set("pointsToSet", Label("PointsToSet", t, "\u200b"))
                .Set("setPointsButton", Btn("SetPointsButton", t, "Set points"))
                .Set("stageToSet", Label("StageToSet", t, "\u200b"))
                .Set("setStageButton", Btn("SetStageButton", t, "Set stage"))
                .Set("resetSceneButton", Btn("ResetSceneButton", t, "Reset scene"))
                .Set("resetSaveButton", Btn("ResetSaveButton", t, "Reset save"))
                .Set("tripleShotButton", Btn("TripleShotButton", t, "Triple shot"))
                .Set("tripleDamageButton", Btn("TripleDamageButton", t, "Triple damage"))
                .Set("orthographicButton", Btn("OrthographicButton", t, "Orthographic"));
        }
    }
}
