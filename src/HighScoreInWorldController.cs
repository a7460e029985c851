/*
 * Shows the saved high score as world-space text and slides the object to world Z 22 over 4
 * seconds with cubic ease-out. The object is hidden on the first run or when the high score is 0.
 * While enabled, it listens for game events; either start-playing event pauses the tween and sets
 * stopLoops, which blocks RestartAnimation.
 */
using _TheGame.Scripts;
using _TheGame.Scripts.Enums;
using _TheGame.Scripts.Utils;
using DG.Tweening;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;

public class HighScoreInWorldController : MonoBehaviour, MMEventListener<MMGameEvent>
{
    private bool stopLoops;
    private Tweener tweenAnimation;
    [SerializeField] private TextMeshPro highScoreInWorld;
    public FloatVariable ScrollVelocity;
    
    private void OnEnable()
    {
        this.MMEventStartListening();
    }
        
    private void OnDisable()
    {
        this.MMEventStopListening();
    }
        
    public virtual void OnMMEvent(MMGameEvent gameEvent)
    {
        switch (gameEvent.EventName.GameEventByName()) {
            case GameEventTypes.StartPlaying:
            case GameEventTypes.StartPlayingSecondChance:
                StopLoop();
                break;
        }
    }
    
    private void StopLoop()
    {
        stopLoops = true;
        tweenAnimation.Pause();
    }

    void Start()
    {
        // Deactivating here also runs OnDisable, which stops event listening, and leaves
        // tweenAnimation unassigned.
        if (Loader.IsFirstRun) {
            gameObject.SetActive(false);
        }
        else {
        
            SetHighScore();

            tweenAnimation = transform.DOMoveZ(22, 4)
                .SetEase(Ease.OutCubic);        
        }
    }

    void RestartAnimation()
    {
        if (!stopLoops) {
            // Once stopLoops is set by a start-playing event, restarts are ignored; Restart(true)
            // replays from the beginning, including any delay.
            tweenAnimation.Restart(true);
        }
    }
    
    private void SetHighScore()
    {
        var highScore = DataPersistence.Instance.Data.HighScore;

        // A stored high score of 0 is taken as no score yet, so nothing is shown.
        if (highScore == 0) {
            gameObject.SetActive(false);
        }
        else {
            gameObject.SetActive(true);
            highScoreInWorld.text = DataPersistence.Instance.Data.HighScore.FormatNumber();
        }
    }
    
}
