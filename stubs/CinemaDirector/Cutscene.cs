// Stand-in for Cinema Director's Cutscene (TODO: helper fills in).
using System;
using UnityEngine;

namespace CinemaDirector
{
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

    public class CutsceneEventArgs : EventArgs
    {
        public GameObject EventActor;
    }

    public class Cutscene : MonoBehaviour
    {
    }
}
