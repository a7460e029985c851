/*
 * Converts event name strings to GameEventTypes values, caching each parsed name in a static
 * dictionary so Enum.Parse runs once per distinct string.
 */
using System;
using System.Collections.Generic;

namespace _TheGame.Scripts.Enums{
    
    public static class GameEventUtil {
        private static Dictionary<string, GameEventTypes> eventNames = new Dictionary<string, GameEventTypes>();

        public static GameEventTypes GameEventByName(this string name) {
            if (!eventNames.TryGetValue(name, out var gameEvent)) {
                // A name that is not a member makes Enum.Parse throw, and nothing is cached for
                // it.
                gameEvent = (GameEventTypes) Enum.Parse(typeof(GameEventTypes), name);
                eventNames.Add(name, gameEvent);
            }
            return gameEvent;
        }
    }
}
