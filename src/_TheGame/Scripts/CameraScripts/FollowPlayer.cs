/*
 * Moves the camera rig along the player's z in LateUpdate, after movement, and stops following
 * once the player variable is empty.
 */
using UnityEngine;

namespace _TheGame.Scripts.CameraScripts
{
    public class FollowPlayer : MonoBehaviour
    {
        public PlayerVariable player;

        private Vector3 startScreenPoint;
        private Vector3 startWorldPoint;

        void Start()
        {
            // The world origin's screen position is captured once; this fixes where the player's z
            // line sits on screen for an orthographic camera.
            startWorldPoint = new Vector3(0, 0, 0);
            startScreenPoint = CameraUtils.WorldToScreen(startWorldPoint);
        }

        void LateUpdate()
        {
            if (player.Value == null)
            {
                //player died, game over, don't follow
                return;
            }
            
            if (Camera.main.orthographic)
            {
                Vector3 currentPosition = new Vector3(0, 0, player.Value.transform.position.z);
                Vector3 newPosition = CameraUtils.ScreenToGroundWorldPosition(startScreenPoint);
                Vector3 difference = newPosition - currentPosition;

                // Moving by minus the difference slides the ground point under that screen
                // position onto (0, 0, player z).
                transform.position = transform.position - difference;
            }
            else
            {
                transform.position = new Vector3(0,0,player.Value.transform.position.z);
            }

        }
    }
}
