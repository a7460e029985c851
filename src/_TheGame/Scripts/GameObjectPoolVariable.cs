/*
 * Scriptable asset that holds a shared GameObjectPool of Components.
 */
using UnityEngine;

namespace _TheGame.Scripts
{
	[CreateAssetMenu(menuName = "VariableSO/GameObjectPool")]
	public class GameObjectPoolVariable : AbstractVariable<GameObjectPool<Component>>
	{
	}
}
