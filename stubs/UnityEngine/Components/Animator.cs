// Stand-in for the engine's Animator, RuntimeAnimatorController and StateMachineBehaviour (UnityEngine): no clips; triggers and state-machine exits only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // The controller's data, set by the host: the behaviour types it holds and the triggers that exit its state machine.
    public class RuntimeAnimatorController : Object
    {
        public List<Type> Behaviours = new List<Type>();
        public List<string> ExitTriggers = new List<string>();
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [NonSerialized] List<StateMachineBehaviour> behaviours;
        [NonSerialized] List<string> triggers = new List<string>();
        [NonSerialized] int exitFrame = -1;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; behaviours = null; }
        }

        // One instance of each of the controller's behaviour types per Animator.
        List<StateMachineBehaviour> Behaviours()
        {
            if (behaviours == null)
            {
                behaviours = new List<StateMachineBehaviour>();
                if (m_Controller != null)
                    foreach (var t in m_Controller.Behaviours)
                        behaviours.Add((StateMachineBehaviour)ScriptableObject.CreateInstance(t));
            }
            return behaviours;
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (var b in Behaviours()) if (b is T t) return t;
            return null;
        }

        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name)) triggers.Add(name);
            if (m_Controller != null && m_Controller.ExitTriggers.Contains(name) && exitFrame < 0) exitFrame = Time.frameCount;
        }

        public void ResetTrigger(string name) => triggers.Remove(name);

        // An exit trigger set on an earlier frame is consumed and the state machine exits.
        void Update()
        {
            if (exitFrame < 0 || Time.frameCount <= exitFrame) return;
            exitFrame = -1;
            if (m_Controller == null) return;
            bool exit = false;
            foreach (var t in m_Controller.ExitTriggers) exit |= triggers.Remove(t);
            if (!exit) return;
            foreach (var b in Behaviours().ToArray()) b.OnStateMachineExit(this, 0);
        }
    }
}
