/*
 * Collects disposables so they can be released together; Dispose releases each non-null entry in
 * insertion order, then empties the list so the Disposer can be filled again.
 */
using System;
using System.Collections.Generic;

namespace  _TheGame.Scripts.FX {

    public class Disposer : IDisposable {
        private List<IDisposable> disposables = new List<IDisposable>();

        public static Disposer Create() {
            return new Disposer();
        }

        public Disposer Add(IDisposable disposable) {
            disposables.Add(disposable);
            return this;
        }

        public void Dispose() {
            foreach (var disposable in disposables) {
                disposable?.Dispose();
            }
            disposables.Clear();
        }

    }
}
