/*
 * A shape that accumulates damage from slices and shows each hit as a brush sprite parented to it.
 * Its static registry lets scoring sort and tally every live shape.
 */
using UnityEngine;
using System.Collections.Generic;

public class Figure : MonoBehaviour
{

    public static List<Figure> Figures;
    public int damage;
    void Awake()
    {
        if (Figures == null) Figures = new List<Figure>();
        Figures.Add(this);
        damage = 0;
    }
    void OnDestroy()
    {
        Figures.Remove(this);
    }

    public void AddBrush(Slicer.Cut cut, bool super, int cutDamage)
    {
        damage += cutDamage;

        // Caps the brushes at 32 by dropping the oldest child first. It is detached before
        // Destroy, which is deferred, so the count drops at once.
        if (transform.childCount == 32)
        {
            Transform ch = transform.GetChild(0);
            ch.SetParent(null);
            Destroy(ch.gameObject);
        }

        // The brush is rotated to the angle from pointR to pointL in degrees, centred on the cut's
        // midpoint, and scaled in x to half the cut's length.
        float rot = Mathf.Atan2(cut.pointL.y - cut.pointR.y, cut.pointL.x - cut.pointR.x) / Mathf.PI * 180;
        Transform brush = Instantiate(super ? GameManager.Instance.spawner.superBrush : GameManager.Instance.spawner.brush, (cut.pointL + cut.pointR) * 0.5f, Quaternion.Euler(0, 0, rot));

        brush.localScale = new Vector3((cut.pointL - cut.pointR).magnitude * 0.5f, 0.2f, 1);
        brush.parent = transform;
        // A local z of -0.01 puts the brush just in front of the shape.
        brush.localPosition = new Vector3(brush.localPosition.x, brush.localPosition.y, -0.01f);
    }
}
