using System;
using System.Collections.Generic;
using UnityEngine;
using CinemaDirector;

namespace CALNORIX
{
    /// <summary>
    /// Drives the Cutscene on its object (added before this one) for scripts: playback, binding its
    /// actors from callbacks, and its finished, paused and custom events raised again as its own.
    /// </summary>
    public class CutsceneHandle : MonoBehaviour
    {
        /// <summary>A script's answer for one actor key: the actor, or an error.</summary>
        public class WaitForFuncActor
        {
            public Transform Actor;
            public string Error;
        }

        public event CutsceneHandler OnFinished;
        public event CutsceneHandler OnPaused;
        /// <summary>A custom event of the cutscene; EventActor is the actor bound to its key.</summary>
        public event CutsceneHandler OnCustomEvent;

        private Cutscene m_Cutscene;
        private List<WaitForFuncActor> m_Waits;
        private Action<CutsceneHandle> m_OnDone;

        private void Awake()
        {
            m_Cutscene = GetComponent<Cutscene>();
            m_Cutscene.CutsceneFinished += (sender, e) => OnFinished?.Invoke(sender, e);
            m_Cutscene.CutscenePaused += (sender, e) => OnPaused?.Invoke(sender, e);
            m_Cutscene.CustomEvent += (sender, e) => OnCustomEvent?.Invoke(sender, e);
        }

        public void Play() { m_Cutscene.Play(); }
        public void Stop() { m_Cutscene.Stop(); }
        public void Pause() { m_Cutscene.Pause(); }
        public void Skip() { m_Cutscene.Skip(); }

        /// <summary>
        /// Gives onActor each actor key of the cutscene with a new wait; once every wait holds an
        /// Actor or an Error (now or in a later frame) binds the actors and calls onDone once.
        /// </summary>
        public void RefreshAllActors(Action<CutsceneHandle> onDone, Action<string, WaitForFuncActor> onActor)
        {
            m_OnDone = onDone;
            m_Waits = new List<WaitForFuncActor>();
            foreach (CutsceneActor slot in m_Cutscene.Actors)
            {
                WaitForFuncActor wait = new WaitForFuncActor();
                m_Waits.Add(wait);
                onActor(slot.Key, wait);
            }
            CheckActors();
        }

        private void Update()
        {
            if (m_OnDone != null)
            {
                CheckActors();
            }
        }

        /// <summary>Binds each key to its wait's actor (none on an error, which is logged) once all have answered.</summary>
        private void CheckActors()
        {
            if (m_Waits.Exists(w => w.Actor == null && w.Error == null))
            {
                return;
            }
            for (int i = 0; i < m_Waits.Count; i++)
            {
                m_Cutscene.Actors[i].Actor = m_Waits[i].Actor;
                if (m_Waits[i].Error != null)
                {
                    Debug.LogError("CutsceneHandle: actor " + m_Cutscene.Actors[i].Key + ": " + m_Waits[i].Error);
                }
            }
            Action<CutsceneHandle> onDone = m_OnDone;
            m_OnDone = null;
            onDone(this);
        }
    }
}
