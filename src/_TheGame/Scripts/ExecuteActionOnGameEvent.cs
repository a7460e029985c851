/*
 * Runs a stored delegate after a random delay whenever an MMGameEvent with a matching name is
 * broadcast, and provides a generic helper that saves, loads and deletes one object as a
 * DataContract XML file. The listener is set up fluently through ToExecute, OnEvent and
 * InRangeOfTime, registers with the event manager only while enabled, and starts one coroutine per
 * matching event. FileLoader stands apart: each call builds its own serializer and holds the file
 * open only for that call.
 */
using System;
using System.Collections;
using _TheGame.Scripts.Enums;
using MoreMountains.Tools;
using UnityEngine;

namespace _TheGame.Scripts {
    public class ExecuteActionOnGameEvent : MonoBehaviour, MMEventListener<MMGameEvent> {
        public float MaxTime;
        public float MinTime;
        [SerializeField]
        private Action Action;
        [SerializeField]
        string gameEvent;

        public ExecuteActionOnGameEvent ToExecute(Action action) {
            Action = action;
            return this;
        }

        /// <summary>
        /// Stores the enum's name, the same text GameEventByName parses back, because OnMMEvent
        /// matches by string.
        /// </summary>
        public ExecuteActionOnGameEvent OnEvent(GameEventTypes gameEvent) {
            this.gameEvent = gameEvent.ToString();
            return this;
        }

        void OnEnable() {
            this.MMEventStartListening<MMGameEvent>();
        }

        
        void OnDisable() {
            this.MMEventStopListening<MMGameEvent>();
        }
    
        public virtual void OnMMEvent(MMGameEvent gameEvent) {
            // Ordinal comparison is exact and case-sensitive; every match starts its own
            // coroutine, so two events in quick succession run the action twice.
            if (string.CompareOrdinal(gameEvent.EventName, this.gameEvent) == 0) {
                StartCoroutine(ExecuteInRandomRangedTime());
            }
        }

        IEnumerator ExecuteInRandomRangedTime() {
            // The float overload of Random.Range can return either bound, so with MinTime 1 and
            // MaxTime 3 the wait is anywhere from 1 to 3 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(MinTime, MaxTime));
            // Action must have been set through ToExecute by this point, or Invoke throws.
            Action.Invoke();
            yield return null;
        }

        internal void InRangeOfTime(float minTime, float maxTime) {
            MinTime = minTime;
            MaxTime = maxTime;
        }
    }

    public class FileLoader<SerializableData> where SerializableData : new() {
        private readonly string filePath;

        public FileLoader(string path) {
            this.filePath = path;
        }
        
        public void SaveFile (SerializableData data) {
            System.Runtime.Serialization.DataContractSerializer serializer =
                new System.Runtime.Serialization.DataContractSerializer(typeof(SerializableData)); 
            using (System.IO.FileStream file = System.IO.File.Create (filePath))
            {
                serializer.WriteObject(file, data);
            }
        }

        /// <summary>
        /// A missing file, or any error while opening or deserializing, yields a fresh
        /// default-constructed instance; errors are only logged.
        /// </summary>
        public SerializableData LoadFile() {
            SerializableData data = new SerializableData();
            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    System.Runtime.Serialization.DataContractSerializer serializer =
                        new System.Runtime.Serialization.DataContractSerializer(typeof(SerializableData));
                    using (System.IO.FileStream file = System.IO.File.Open(filePath, System.IO.FileMode.Open))
                    {
                        data = (SerializableData) serializer.ReadObject(file);
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("Error: " + e.Message);
                }
            }
            else {
                data = new SerializableData();
            }
            return data;
        }

        public void DeleteFile() {
            if (System.IO.File.Exists (filePath))
            {
                System.IO.File.Delete (filePath);
            }
        }
    }
}
