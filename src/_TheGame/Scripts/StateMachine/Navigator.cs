/*
 * Stack-based state machine: states are looked up by their GameState name, and only the top of the
 * stack is updated each frame. Each transition calls Exit on the outgoing state before Enter on
 * the incoming one, and each call is given the other state. OnEnable makes this the shared
 * instance and loads the inspector list, pushing the first state as the start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace _TheGame.Scripts.StateMachine
{
    public class Navigator : MonoBehaviour
    {
        protected static Navigator s_Instance;
        public List<State> States;

        private List<State> statesStack = new List<State>();
        private Dictionary<string, State> statesDictionary = new Dictionary<string, State>();

        public static Navigator instance
        {
            get { return s_Instance; }
        }

        public State topState
        {
            get
            {
                if (statesStack.Count == 0)
                    return null;
                return statesStack[statesStack.Count - 1];
            }
        }

        protected void OnEnable()
        {
            s_Instance = this;

            SetStates(States);
        }

        public void SetStates(List<State> newStates)
        {
            // All state objects are deactivated up front. With an empty list the lookup is cleared
            // but the stack is left as it was.
            newStates.ForEach(state => state.gameObject.SetActive(false));
            States = newStates;
            statesDictionary.Clear();

            if (States.Count == 0)
                return;

            foreach (State state in States)
            {
                state.manager = this;
                // Keys are name strings, so two states with the same GetName make Dictionary.Add
                // throw.
                statesDictionary.Add(state.GetName().ToString(), state);
            }

            statesStack.Clear();
            PushState(States[0].GetName());
        }

        protected void Update()
        {
            if (statesStack.Count > 0)
                statesStack[statesStack.Count - 1].Update();
        }

        public void SwitchState(GameState newState)
        {
            var finalState = FindState(newState);

            if (finalState == null)
            {
                Debug.LogError("Can't find the state named " + newState);
                return;
            }

            // Replaces the top rather than stacking, so PopState cannot return to the replaced
            // state. Needs a non-empty stack.
            statesStack[statesStack.Count - 1].Exit(finalState);
            finalState.Enter(statesStack[statesStack.Count - 1]);

            statesStack.RemoveAt(statesStack.Count - 1);
            statesStack.Add(finalState);
        }

        public State FindState(GameState stateName)
        {
            return statesDictionary.TryGetValue(stateName.ToString(), out var state)
                ? state
                : null;
        }

        public void PopState()
        {
            // Popping needs a state beneath to return to, so the bottom state stays.
            if (statesStack.Count < 2)
            {
                Debug.LogError("Can't pop states, only one in stack.");
                return;
            }

            statesStack[statesStack.Count - 1].Exit(statesStack[statesStack.Count - 2]);
            statesStack[statesStack.Count - 2].Enter(statesStack[statesStack.Count - 1]);

            statesStack.RemoveAt(statesStack.Count - 1);
        }

        public void PushState(GameState name)
        {
            if (!statesDictionary.TryGetValue(name.ToString(), out var state))
            {
                Debug.LogError("Can't find the state named " + name);
                return;
            }

            // The very first push has no previous state, so Enter receives null.
            if (statesStack.Count > 0)
            {
                statesStack[statesStack.Count - 1].Exit(state);
                state.Enter(statesStack[statesStack.Count - 1]);
            }
            else
                state.Enter(null);

            statesStack.Add(state);
        }
    }
}
