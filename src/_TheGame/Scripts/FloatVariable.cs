/*
 * Float-valued AbstractVariable that can be created as an asset from the editor's Create menu.
 */
namespace _TheGame.Scripts {
    using UnityEngine;

    [CreateAssetMenu]
    public class FloatVariable : AbstractVariable<float>
    {
    }
}
