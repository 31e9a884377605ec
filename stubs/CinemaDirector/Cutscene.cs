// Stand-in for Cinema Director's Cutscene, CutsceneHandler and CutsceneEventArgs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

    /// <summary>The actor an event is about, if any.</summary>
    public class CutsceneEventArgs : EventArgs
    {
        public GameObject EventActor;
    }

    public enum CutsceneState { Inactive, Playing, Paused }

    /// <summary>An actor key of the asset and the actor bound to it.</summary>
    public class CutsceneActor
    {
        public string Key;
        public Transform Actor;
    }

    /// <summary>A custom event of the asset, fired at Firetime for the actor of ActorKey.</summary>
    public class CutsceneActorEvent
    {
        public float Firetime;
        public string ActorKey;
    }

    /// <summary>Update advances RunningTime while playing, firing the events passed; stops at Duration.</summary>
    public class Cutscene : MonoBehaviour
    {
        public float Duration;
        public List<CutsceneActor> Actors = new List<CutsceneActor>();
        public List<CutsceneActorEvent> Events = new List<CutsceneActorEvent>();
        public float RunningTime;
        public CutsceneState State;

        /// <summary>When a playing or paused cutscene stops, skips or ends.</summary>
        public event CutsceneHandler CutsceneFinished;
        public event CutsceneHandler CutscenePaused;
        /// <summary>Each custom event, with the actor bound to its key.</summary>
        public event CutsceneHandler CustomEvent;

        public void Play()
        {
            State = CutsceneState.Playing;
        }

        public void Pause()
        {
            if (State == CutsceneState.Playing)
            {
                State = CutsceneState.Paused;
                CutscenePaused?.Invoke(this, new CutsceneEventArgs());
            }
        }

        /// <summary>Back to the start; raises CutsceneFinished unless it was inactive.</summary>
        public void Stop()
        {
            RunningTime = 0;
            if (State != CutsceneState.Inactive)
            {
                State = CutsceneState.Inactive;
                CutsceneFinished?.Invoke(this, new CutsceneEventArgs());
            }
        }

        /// <summary>Fires the events left, then stops.</summary>
        public void Skip()
        {
            Advance(Duration);
            Stop();
        }

        private void Update()
        {
            if (State == CutsceneState.Playing)
            {
                Advance(RunningTime + Time.deltaTime);
                if (RunningTime >= Duration)
                {
                    Stop();
                }
            }
        }

        /// <summary>Fires the events in [RunningTime, time), and those at the end once time reaches it.</summary>
        private void Advance(float time)
        {
            float from = RunningTime;
            RunningTime = Mathf.Min(time, Duration);
            foreach (CutsceneActorEvent e in Events)
            {
                if (e.Firetime >= from && (e.Firetime < time || time >= Duration))
                {
                    Transform actor = Actors.Find(a => a.Key == e.ActorKey)?.Actor;
                    CustomEvent?.Invoke(this, new CutsceneEventArgs { EventActor = actor != null ? actor.gameObject : null });
                }
            }
        }
    }
}
