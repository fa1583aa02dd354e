/*
 * Polls mouse button 0 and single touches each frame while detection is enabled. It reports one
 * position with Start, Stay or End to every subscribed ScreenTouch delegate.
 */
using UnityEngine;

public class InputManager : Singleton<InputManager>
{

    bool touchEnabled;
    Vector2 touchPosition;
    ScreenTouch delegateScreenTouch;

    void Update()
    {
        if (touchEnabled)
        {
            CheckTouch();
        }
    }

    void CheckTouch()
    {
        if (delegateScreenTouch == null) return;
        bool touched = false;
        // Stay is the default, and Start or End replaces it only on the frame where the press or
        // touch changes.
        TouchState state = TouchState.Stay;

        if (Input.GetMouseButton(0))
        {
            touchPosition = Input.mousePosition;
            touched = true;
            if (Input.GetMouseButtonDown(0))
                state = TouchState.Start;
        }
        // On the release frame GetMouseButton is false, so the End carries the position stored on
        // an earlier frame.
        if (Input.GetMouseButtonUp(0))
        {
            state = TouchState.End;
            touched = true;
        }
        // Touch is read after the mouse, so a single touch overrides the mouse values. With two or
        // more touches only the mouse is read. Canceled is reported as End.
        if (Input.touchCount == 1)
        {
            touchPosition = Input.GetTouch(0).position;
            touched = true;
            if (Input.GetTouch(0).phase == TouchPhase.Began)
                state = TouchState.Start;
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                state = TouchState.End;
        }

        if (touched)
        {
            // Calling the multicast delegate runs every listener in the order they subscribed.
            delegateScreenTouch(touchPosition, state);
        }

    }

    public bool IsScreenTouched()
    {
        return (Input.GetMouseButton(0) || Input.touchCount > 0);
    }

    public void SetDetectTouch(bool enabled)
    {
        touchEnabled = enabled;
    }

    public void AddTouchListener(ScreenTouch del)
    {
        delegateScreenTouch += del;
    }

    public void RemoveTouchListener(ScreenTouch del)
    {
        delegateScreenTouch -= del;
    }

}
