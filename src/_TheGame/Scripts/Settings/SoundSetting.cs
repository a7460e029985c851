/*
 * Mutes or unmutes all game audio from a button, saves the choice, and shows it through a
 * two-sprite toggle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _TheGame.Scripts.Settings
{    
    [RequireComponent(typeof(SpriteToggle))]
    public class SoundSetting : MonoBehaviour
    {
        private SpriteToggle soundSprite;
        [SerializeField] private Button button;
        
        private void Start()
        {
            button.onClick.AddListener(ToggleSoundSetting);
            Initialize();
        }

        private void ToggleSoundSetting()
        {
            var soundEnabled = !DataPersistence.Instance.Settings.SoundEnabled;
            DataPersistence.Instance.ToggleSound(soundEnabled);
            ToggleSoundSetting(soundEnabled);
        }

        private void ToggleSoundSetting(bool soundStatus)
        {
            soundSprite.SetStatus(soundStatus);
            // AudioListener.volume is global, so 0 silences every source, music included.
            AudioListener.volume = soundStatus ? 1 : 0;
        }

        public void Initialize()
        {
            // Fetches the toggle here rather than in Start, so Initialize works even when the
            // settings widget calls it first.
            soundSprite = GetComponent<SpriteToggle>();
            ToggleSoundSetting(DataPersistence.Instance.Settings.SoundEnabled);
        }
    }
}
