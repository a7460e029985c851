/*
 * An empty MonoBehaviour type with only a parameterless constructor and no behavior.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    public class Character : MonoBehaviour
    {
        public Character()
        {
        }
    }
}
