/*
 * Generic ScriptableObject value holder whose runtime Value is reset to the serialized
 * InitialValue after every deserialization, so play-time edits to Value leave the initial value
 * intact.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace _TheGame.Scripts
{
    public class AbstractVariable<T> : ScriptableObject, ISerializationCallbackReceiver
    {
        [SerializeField]
        T InitialValue;
        [ReadOnly]
        public T Value;
        
        public void OnAfterDeserialize()
        {
            Value = InitialValue;
        }
        public void OnBeforeSerialize()
        {
            
        }
    }
}
