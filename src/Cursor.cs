/*
 * Turns one touch gesture into at most one slice of the current type. Begin slows time to 0.1 and
 * shows previews on every dot. Drag smooths the pointer and either previews the cut or, for Line,
 * fires it once the smoothed offset passes 2 units; End fires Push or Pull on release. A fired
 * slice freezes time with strength at 1, then Update decays strength, sets timeScale to 1 -
 * strength, and rolls a new random type when strength reaches zero, which is also when ready lets
 * the next Begin through.
 */
using UnityEngine;

public class Cursor : MonoBehaviour
{

    public static Cursor Instance;

    /// <summary>
    /// place is the gesture's anchor and lastPoint the smoothed pointer; their difference is the
    /// slice vector.
    /// </summary>
    Vector2 place;
    Vector2 lastPoint;

    Transform orientation;
    Transform border;
    SpriteRenderer borderRenderer;
    SpriteRenderer orientationRenderer;
    /// <summary>
    /// started is true while a gesture is in progress. ready is false from a fired slice until its
    /// fade ends. strength runs from 0 to 1 and drives both the fade and the time scale.
    /// </summary>
    bool started = false;
    bool ready = true;
    float strength = 0;

    SliceType sliceType;

    bool specialMoves;

    void Awake()
    {
        Instance = this;
        border = transform.FindChild("Border");
        orientation = transform.FindChild("Orientation");
        borderRenderer = border.GetComponent<SpriteRenderer>();
        orientationRenderer = orientation.GetComponent<SpriteRenderer>();
    }
    public void SetSpecialMoves(bool special)
    {
        specialMoves = special;
    }
    public void Reset()
    {
        ready = true;
        started = false;
        borderRenderer.color = new Color(1, 1, 1, 0);
        orientationRenderer.color = new Color(1, 1, 1, 0);
        strength = 0;
        Dot.Dots.ForEach((dot) =>
        {
            dot.CutEnd();
        });
    }
    void Start()
    {
        ready = true;
        // SetSliceType acts only on a change, so the icon and renderers update only when the
        // random pick differs from this preset.
        sliceType = SliceType.Line;
        borderRenderer.color = new Color(1, 1, 1, 0);
        orientationRenderer.color = new Color(1, 1, 1, 0);
        RandomSliceType();
    }
    public void RandomSliceType()
    {
        // The integer overload of Random.Range excludes its upper bound, so without special moves
        // only type 0 can come up, and with them types 0 to 2.
        SetSliceType((SliceType)(Random.Range(0, specialMoves ? 3 : 1)));
    }
    void SetSliceType(SliceType type)
    {
        if (sliceType != type)
        {
            sliceType = type;
            CanvasManager.Instance.SetSliceType(type);
            if (sliceType == SliceType.Line)
            {
                borderRenderer.enabled = true;
                orientationRenderer.enabled = true;
            }
            else
            {
                borderRenderer.enabled = false;
                orientationRenderer.enabled = false;
            }
        }
    }
    void Update()
    {
        if (started)
        {
            if (strength < 1)
            {
                // Unscaled time makes the fade-in take 0.25 real seconds even though the game runs
                // at 0.1 speed.
                strength = Mathf.Clamp(strength + Time.unscaledDeltaTime * 4, 0, 1);
                if (sliceType == SliceType.Line)
                {
                    borderRenderer.color = new Color(1, 1, 1, strength);
                    orientationRenderer.color = new Color(1, 1, 1, strength);
                    border.localScale = Vector3.one * (strength * 0.2f + 0.8f);

                }
            }
        }
        else if (strength > 0)
        {

            // The unscaled term keeps the decay going while timeScale is 0 and deltaTime is
            // therefore zero, and the scaled term speeds it up as time resumes. With time frozen
            // at 60 fps, strength falls by about 0.0083 per frame.
            strength = Mathf.Clamp(strength - (Time.unscaledDeltaTime * 0.5f + Time.deltaTime * 2), 0, 1);
            // Only a fired slice clears ready, so only a fired slice rolls a new type when the
            // fade ends. A gesture released without firing just fades out.
            if (strength == 0 && !ready)
            {
                ready = true;
                RandomSliceType();
            }

            if (sliceType == SliceType.Line)
            {
                borderRenderer.color = new Color(1, 1, 1, strength);
                orientationRenderer.color = new Color(1, 1, 1, strength);
            }
            // As strength falls from 1 to 0, the time scale rises from 0 to 1, so play resumes
            // gradually.
            Time.timeScale = 1 - strength;

        }
    }
    public void Begin(Vector2 point)
    {

        // Rejects a new gesture while one is active, while the fade is still running, or before a
        // fired slice has recovered.
        if (started || strength > 0 || !ready) return;
        started = true;


        Time.timeScale = 0.1f;
        transform.position = place = lastPoint = point;
        transform.position += new Vector3(0, 0, -5);

        Dot.Dots.ForEach((dot) =>
        {
            dot.CutBegin();
        });
        Drag(point);

    }

    public void Drag(Vector2 point)
    {
        if (!started) return;

        // Each call moves lastPoint 20% of the way to the pointer. Begin's own Drag gives a zero
        // offset. With the pointer held 10 units away, the next calls give offsets of 2 (not over
        // 2) and then 3.6, which fires.
        lastPoint = Vector2.Lerp(lastPoint, point, 0.2f);

        Vector2 diff = lastPoint - place;
        if (sliceType == SliceType.Line && diff.magnitude > 2)
        {
            Slicer.Instance.SliceLine(diff);
            GameManager.Instance.Slice();
            // Time freezes and strength jumps to 1 so Update's decay handles the recovery. ready
            // is cleared after End because End changes ready only on the Push and Pull paths.
            Time.timeScale = 0;
            strength = 1;
            End(lastPoint);
            ready = false;
            return;
        }
        switch (sliceType)
        {
            case SliceType.Line:
                // Atan2 returns radians, which are converted to degrees. Adding 90 turns the
                // sprite's local y axis, the one stretched by the drag length, onto the drag
                // direction.
                orientation.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(diff.y, diff.x) / Mathf.PI * 180 + 90);
                orientation.localScale = new Vector3(0.4f, 0.2f + diff.magnitude * 0.5f, 1);
                Dot.Dots.ForEach((dot) =>
                {
                    dot.CutLine(diff);
                });
                break;
            case SliceType.Push:
                Dot.Dots.ForEach((dot) =>
                {
                    dot.CutPush(lastPoint);
                });
                break;
            case SliceType.Pull:
                Dot.Dots.ForEach((dot) =>
                {
                    dot.CutPull(lastPoint);
                });
                break;
        }
    }
    public void End(Vector2 point)
    {
        if (!started) return;
        started = false;
        // The release point gets one more smoothing step, so Push and Pull act on the smoothed
        // position rather than the exact release point.
        lastPoint = Vector2.Lerp(lastPoint, point, 0.2f);
        if (sliceType == SliceType.Push)
        {
            Slicer.Instance.SlicePush(lastPoint);
            Time.timeScale = 0;
            strength = 1;
            GameManager.Instance.Slice();
            ready = false;
        }
        else if (sliceType == SliceType.Pull)
        {
            Slicer.Instance.SlicePull(lastPoint);
            Time.timeScale = 0;
            strength = 1;
            GameManager.Instance.Slice();
            ready = false;
        }
        // Previews are hidden on every release, whether or not a slice fired.
        Dot.Dots.ForEach((dot) =>
        {
            dot.CutEnd();
        });
    }
}
