/*
 * Registers GoBackToGameScreen as the play-again button's click handler when the screen wakes.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace _TheGame.Scripts
{
    public class GameOverScreen : MonoBehaviour
    {
        public Button playAgainButton;
        
        private void Awake()
        {
            playAgainButton.onClick.AddListener(GoBackToGameScreen);
        }
        
        void GoBackToGameScreen () {
        }
    }

}
