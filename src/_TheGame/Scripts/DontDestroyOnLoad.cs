/*
 * Keeps the first GameObject carrying this component alive across scene loads and destroys any
 * later copy, such as one from a scene that loads again.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private static GameObject firstInstance;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);

            if (firstInstance == null)
            {
                firstInstance = gameObject;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
