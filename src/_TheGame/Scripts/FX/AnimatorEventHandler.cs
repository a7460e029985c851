/*
 * Relays string animation events, received through OnEvent, to every subscriber of the events
 * stream.
 */
using System;
using UnityEngine;
using UniRx;

namespace _TheGame.Scripts.FX {

    public class AnimatorEventHandler : MonoBehaviour {
        private readonly ISubject<string> eventEmitter = new Subject<string>();

        public IObservable<string> events => eventEmitter;

        public void OnEvent(string anEvent) {
            eventEmitter.OnNext(anEvent);
        }
    }
}
