// Stand-in for the Nirvana framework's EffectControl: an effect's playback clock and its events.
using System;
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// Plays an effect on a clock that Update advances by deltaTime x PlaybackSpeed while playing.
    /// FadeoutEvent fires once when the clock reaches Duration - Fadeout, FinishEvent when it reaches
    /// Duration, which stops the effect; a looping effect starts over at Duration instead of both.
    /// </summary>
    public class EffectControl : MonoBehaviour
    {
        public float Duration;
        public float Fadeout;
        public bool IsLooping;
        public float PlaybackSpeed = 1;
        public event Action FadeoutEvent;
        public event Action FinishEvent;
        private float m_Time;
        private bool m_FadedOut;

        public bool IsPaused { get; private set; }
        public bool IsStopped { get; private set; } = true;

        /// <summary>Plays from the start.</summary>
        public void Play()
        {
            Reset();
            IsStopped = false;
            IsPaused = false;
        }

        public void Pause() { IsPaused = true; }
        public void Resume() { IsPaused = false; }
        public void Stop() { IsStopped = true; }

        /// <summary>Puts the clock back to the start; playing or not stays as it is.</summary>
        public void Reset()
        {
            m_Time = 0;
            m_FadedOut = false;
        }

        /// <summary>Duration becomes the longest Duration of the effects below, if longer.</summary>
        public void EstimateDuration()
        {
            foreach (EffectControl child in GetComponentsInChildren<EffectControl>(true))
            {
                if (child != this && child.Duration > Duration)
                {
                    Duration = child.Duration;
                }
            }
        }

        /// <summary>Moves the clock from the start to time, firing the events it passes.</summary>
        public void Simulate(float time) { SimulateDelta(time, time); }

        /// <summary>Moves the clock from time - deltaTime to time: only that step fires events.</summary>
        public void SimulateDelta(float time, float deltaTime)
        {
            m_Time = time - deltaTime;
            m_FadedOut = m_Time >= Duration - Fadeout;
            advance(deltaTime);
        }

        /// <summary>Stops and puts the clock at the start, ready for the Simulate calls.</summary>
        public void SimulateInit()
        {
            Stop();
            Reset();
        }

        /// <summary>Plays from the start paused, so that only the Simulate calls move the clock.</summary>
        public void SimulateStart()
        {
            Play();
            Pause();
        }

        void Update()
        {
            if (!IsStopped && !IsPaused)
            {
                advance(Time.deltaTime * PlaybackSpeed);
            }
        }

        private void advance(float delta)
        {
            float time = m_Time + delta;
            if (IsLooping)
            {
                m_Time = Duration > 0 ? time % Duration : 0;
                return;
            }
            m_Time = Mathf.Min(time, Duration);
            if (!m_FadedOut && time >= Duration - Fadeout)
            {
                m_FadedOut = true;
                FadeoutEvent?.Invoke();
            }
            if (time >= Duration)
            {
                IsStopped = true;
                FinishEvent?.Invoke();
            }
        }
    }
}
