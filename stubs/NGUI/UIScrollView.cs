// Stand-in for NGUI's UIScrollView: the drag notifications that NGUI input raises through Press.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public delegate void OnDragNotification();

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;

    /// <summary>A press starts a drag and its release ends it.</summary>
    public void Press(bool pressed)
    {
        OnDragNotification n = pressed ? onDragStarted : onDragFinished;
        if (n != null)
        {
            n();
        }
    }

    /// <summary>Moves the scroll bars to the panel's position; there are none here.</summary>
    public void UpdatePosition()
    {
    }
}
