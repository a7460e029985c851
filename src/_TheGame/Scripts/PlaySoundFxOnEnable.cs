using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class PlaySoundFxOnEnable : MonoBehaviour
    {
        public AudioClip SoundFX;

        // Start is called before the first frame update
        void Start()
        {
           
        }

        /// <summary>
        /// Plays each time the object is enabled, which also covers objects reactivated from a
        /// pool, not only on first spawn.
        /// </summary>
        void OnEnable()
        {
            MoreMountains.CorgiEngine.SoundManager.Instance.PlaySound(SoundFX,transform.position);
        }

        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
