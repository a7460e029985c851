/*
 * Deactivates its GameObject at start unless Loader reports the first run.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public class HideAfterFirstRun : MonoBehaviour
    {

        void Start() {
            if (!Loader.IsFirstRun) {
                gameObject.SetActive(false);
            }
        }    
    }

}
