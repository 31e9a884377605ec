using System;
using UnityEngine;
using CinemaDirector;

namespace CALNORIX
{
    /// <summary>
    /// TODO: helper fills in.
    /// </summary>
    public class CutsceneHandle : MonoBehaviour
    {
        public class WaitForFuncActor
        {
            public Transform Actor;
            public string Error;
        }

        public event CutsceneHandler OnFinished;
        public event CutsceneHandler OnPaused;
        public event CutsceneHandler OnCustomEvent;

        public void Play() { }
        public void Stop() { }
        public void Pause() { }
        public void Skip() { }
        public void RefreshAllActors(Action<CutsceneHandle> onDone, Action<string, WaitForFuncActor> onActor) { }
    }
}
