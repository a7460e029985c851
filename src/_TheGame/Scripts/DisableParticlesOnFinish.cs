/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public class DisableParticlesOnFinish : MonoBehaviour
    {
    }
}
