/*
 * Asset, creatable from the asset menu, that holds a Transform through AbstractVariable.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    [CreateAssetMenu]
    public class TransformVariable : AbstractVariable<Transform>
    {
    }
}
