/*
 * Runs a supplied action once, when the tracked transform's z position reaches or passes this
 * object's z, and then destroys this object. Set it up by chaining WithPointToReach and
 * ExecuteAction, which both return this.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace _TheGame.Scripts
{
    public class DoActionWhenPlayerReachedThis : MonoBehaviour
    {
        public TransformVariable pointToReach;
        private Action action;

        void Start()
        {
        }

        public DoActionWhenPlayerReachedThis WithPointToReach(TransformVariable point)
        {
            pointToReach = point;
            return this;
        }

        public DoActionWhenPlayerReachedThis ExecuteAction(Action action)
        {
            this.action = action;
            return this;
        }

        void Update()
        {
            // If the tracked transform is gone, the object removes itself without running the
            // action.
            if (pointToReach.Value == null)
            {
                Destroy(this.gameObject);
                return;
            }
            // Example: an object at z 50 keeps waiting while the player is at 49.9 and fires once
            // the player reaches 50 or beyond.
            bool reached = pointToReach.Value.position.z >= transform.position.z;
            if (reached)
            {
                Execute();
            }
        }

        private void Execute()
        {
            action.Invoke();
            Object.Destroy(this.gameObject);
        }
    }
}
