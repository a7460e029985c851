/*
 * Provides a debug overlay whose buttons set score and stage, toggle camera projection, trigger
 * power-ups and reset the save or the scene. Start wires each button to its handler. Initialize
 * must receive the GameParameters before the stage and triple-damage buttons are pressed, because
 * those handlers read it. Score and save changes go through DataPersistence.Instance, so they are
 * written to disk immediately.
 */
using System;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _TheGame.Scripts.Enums;
using static _TheGame.Scripts.PowerUps.DamagePowerUp;
using _TheGame.Scripts.Tracks;

namespace _TheGame.Scripts
{
    public class DebugMenu : MonoBehaviour
    {
        [SerializeField] private Button openButton;
        [SerializeField] private GameObject debugOverlay;
        [SerializeField] private TextMeshProUGUI pointsToSet;
        [SerializeField] private Button setPointsButton;
        [SerializeField] private TextMeshProUGUI stageToSet;
        [SerializeField] private Button setStageButton;
        [SerializeField] private Button resetSceneButton;
        [SerializeField] private Button resetSaveButton;
        [SerializeField] private Button tripleShotButton;
        [SerializeField] private Button tripleDamageButton;
        [SerializeField] private Button orthographicButton;

        private GameParameters gameParameters;
        private SegmentsProvider segmentsProvider;
        private TrackManager trackManager;

        private void Start()
        {
            resetSaveButton.onClick.AddListener(ResetSave);
            resetSceneButton.onClick.AddListener(ResetScene);
            setPointsButton.onClick.AddListener(GivePoints);
            setStageButton.onClick.AddListener(SetStage);
            tripleShotButton.onClick.AddListener(ActivateTripleShot);
            tripleDamageButton.onClick.AddListener(ActivateTripleDamage);
            orthographicButton.onClick.AddListener(ToggleOrthographicCamera);
            openButton.onClick.AddListener(ToggleDebugOverlay);
        }

        public void Initialize(GameParameters theGameParameters)
        {
            this.gameParameters = theGameParameters;
        }

        private void SetStage()
        {
            // HACK: Behold the debug zero width space!
            int.TryParse(stageToSet.text.Trim('\u200b'), out var stageNumber);
            // Trim removes zero-width spaces only from the ends of the text. If parsing fails,
            // stageNumber is 0, so the stage becomes 0; text "3" sets stage 3.
            gameParameters.CurrentStage.Value = stageNumber;
        }

        private void ToggleDebugOverlay()
        {
            debugOverlay.SetActive(!debugOverlay.activeSelf);
        }

        private void ToggleOrthographicCamera()
        {
            // Camera.main is looked up on each access and is null if no camera is tagged
            // MainCamera.
            Camera.main.orthographic = !Camera.main.orthographic;
        }

        private void ActivateTripleShot()
        {
            // The event is identified by the enum name as a string, so listeners must match on
            // that same name.
            MMEventManager.TriggerEvent(
                new MMGameEvent(Enums.GameEventTypes.StartTripleShot.ToString()));
        }

        private void ActivateTripleDamage()
        {
            // Adds a damage increase built with 3f to the current player's stats, so Player.Value
            // must already be set.
            var damageIncrease = new DamageIncrease(3f);
            gameParameters.PlayerParameters.Player.Value.StatsManager.AddAbility(damageIncrease);
        }


        private void LoadFullScene()
        {
            Initiate.Fade("Main", Color.black, 1f);
        }

        private void ResetSave()
        {
            // Resets and saves both files but does not reload the scene.
            DataPersistence.Instance.ResetData();
        }
        
        private void ResetScene()
        {
            LoadFullScene();
        }

        private void GivePoints()
        {
            // As in SetStage, text that cannot be parsed yields 0, so the saved accumulated score
            // becomes 0; text "250" saves 250.
            int.TryParse(pointsToSet.text.Trim('\u200b'), out var pointsNumber);
            DataPersistence.Instance.SetAccumulatedScore(pointsNumber);
        }
    }
}
