// Stand-in for the Nirvana framework's EffectControl (TODO: helper fills in).
using System;
using UnityEngine;

namespace Nirvana
{
    public class EffectControl : MonoBehaviour
    {
        public float Duration;
        public float Fadeout;
        public bool IsLooping;
        public bool IsPaused;
        public bool IsStopped;
        public float PlaybackSpeed = 1;
        public event Action FadeoutEvent;
        public event Action FinishEvent;
        public void Play() { }
        public void Pause() { }
        public void Resume() { }
        public void Reset() { }
        public void Stop() { }
        public void EstimateDuration() { }
        public void Simulate(float time) { }
        public void SimulateDelta(float time, float deltaTime) { }
        public void SimulateInit() { }
        public void SimulateStart() { }
    }
}
