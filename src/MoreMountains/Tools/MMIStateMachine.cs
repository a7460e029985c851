/*
 * Declares a state machine contract exposing only a read-write TriggerEvents flag.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
    public interface MMIStateMachine
    {
        bool TriggerEvents { get; set; }
    }
}
