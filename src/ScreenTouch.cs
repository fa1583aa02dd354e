/*
 * Callback shape carrying a touch's screen position and its phase.
 */
using UnityEngine;

public enum TouchState {Start, Stay, End};

public delegate void ScreenTouch (Vector2 position, TouchState state);
