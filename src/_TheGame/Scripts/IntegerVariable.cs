/*
 * An int version of AbstractVariable that can be created as an asset from the editor's Create
 * menu.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
    [CreateAssetMenu]
    public class IntegerVariable : AbstractVariable<int>
    {
    }
}
