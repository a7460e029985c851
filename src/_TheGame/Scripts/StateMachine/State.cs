using UnityEngine;

namespace _TheGame.Scripts.StateMachine
{
    /// <summary>
    /// Base class for a navigator screen. The navigator calls Enter, Exit and Update, passing the
    /// other state, or null for the first Enter.
    /// </summary>
    public abstract class State : MonoBehaviour
    {
        [HideInInspector] public Navigator manager;

        // old -> new
        public abstract void Enter(State from);

        // new < - old
        public abstract void Exit(State to);

        // what does it do when it's active?
        public abstract void Update();

        // get state name
        public abstract GameState GetName();
    }
}
