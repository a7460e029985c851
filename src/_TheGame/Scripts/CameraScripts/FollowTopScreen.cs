/*
 * About once a second, moves this object to the z of the ground point under the top-middle of the
 * screen, keeping x and y at zero. The loop never ends on its own.
 */
using System.Collections;
using UnityEngine;

namespace _TheGame.Scripts.CameraScripts
{
    public class FollowTopScreen : MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(FollowTopScreenZ());
        }

        IEnumerator FollowTopScreenZ()
        {
            while (true)
            {
                var topGroundPosition = CameraUtils.ScreenMiddleTopToWorldGroundPosition();
                transform.position = new Vector3(0, 0, topGroundPosition.z);
                yield return new WaitForSeconds(1f);
                yield return new WaitForEndOfFrame();
            }
        }

        void Update()
        {
            
        }
    }
}
