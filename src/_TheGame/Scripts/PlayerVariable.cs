/*
 * Shared asset for the current PlayerCharacter. It also owns a lazily created
 * PlayerPowerUpFXController, so the controller and its registered effects outlive individual
 * player instances until Reset clears it.
 */
using _TheGame.Scripts.FX;
using UnityEngine;

namespace _TheGame.Scripts
{
    [CreateAssetMenu(menuName = "VariableSO/Player")]
    public class PlayerVariable : AbstractVariable<PlayerCharacter>
    {
        public PlayerCharacter PlayerPrefab;
        public TransformVariable Transform;
        private PlayerPowerUpFXController playerPowerUpFXController;


        public void Reset()
        {
            playerPowerUpFXController = null;
        }
        public PlayerPowerUpFXController PlayerPowerUpFXController
        {
            get
            {
                if (playerPowerUpFXController == null)
                {
                    playerPowerUpFXController = new PlayerPowerUpFXController(this);
                }

                return playerPowerUpFXController;
            }
        }

        public void SpawnPlayer()
        {
            if (this.Value != null)
            {
                // Any existing player is destroyed first, so only the new one stays referenced.
                Destroy(this.Value.gameObject);
            }

            var newPlayer = Instantiate(this.PlayerPrefab);
            newPlayer.transform.position = Vector3.zero;
            this.Value = newPlayer;
            // Keeps the transform variable pointing at the new player.
            this.Transform.Value = this.Value.transform;
        }
    }
}
