/*
 * Creates one child instance of a particle prefab and plays or stops it on demand. Init creates it
 * at most once; Show and Hide also call Init, so they work even before Awake. Show ignores
 * repeated calls while showing, and disabling the object hides the effect.
 */
using UnityEngine;

namespace _TheGame.Scripts.FX
{
    public class SimpleVfx : MonoBehaviour
    {
        [SerializeField] private ParticleSystem vfxPrefab;
        private bool initialized;
        private bool showing;

        private ParticleSystem instance;

        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            if (initialized) {
                return;
            }

            instance = Instantiate(vfxPrefab);
            // Passing false keeps the prefab's local transform, so the effect sits relative to
            // this object.
            instance.transform.SetParent(transform, false);
            initialized = true;
        }

        private void OnDisable()
        {
            Hide();
        }

        public void Show()
        {
            if (showing) {
                return;
            }

            Init();
            instance.Play();
            showing = true;
        }

        public void Hide()
        {
            Init();
            instance.Stop();
            showing = false;
        }
    }
}
