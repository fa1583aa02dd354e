/*
 * A bouncing dot that keeps itself in a static registry and shows a stretched "cut" child as a
 * preview of the pending slice. Cursor drives the preview through CutBegin, the CutLine, CutPush
 * and CutPull variants, and CutEnd. Impulse kicks the dot and marks it used (grey and not fresh)
 * until it hits a WALL-tagged collider, which restores it and jitters its direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dot : MonoBehaviour
{

    /// <summary>
    /// Created by the first Awake and never reset. Entries are removed in OnDestroy.
    /// </summary>
    public static List<Dot> Dots;
    Transform cut;
    SpriteRenderer cutRenderer;
    bool fresh = true;

    void Awake()
    {
        if (Dots == null) Dots = new List<Dot>();
        Dots.Add(this);
        // The first child must be the cut sprite.
        cut = transform.GetChild(0);
    }
    void Start()
    {
        cutRenderer = cut.GetComponent<SpriteRenderer>();
        cut.gameObject.SetActive(false);
    }

    public void CutBegin()
    {
        cut.gameObject.SetActive(true);
    }
    public void CutLine(Vector2 diff)
    {
        // The bar is turned to diff, placed halfway along it and stretched to 1.5 times its
        // length. Its alpha follows the length, so an offset of 0.3 gives alpha 0.3 and anything
        // of 1 or more is opaque.
        cut.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(diff.y, diff.x) / Mathf.PI * 180);
        cut.localScale = new Vector3(diff.magnitude * 1.5f, 0.1f, 1);
        cut.localPosition = diff * 0.5f;
        cutRenderer.color = new Color(1, 1, 1, Mathf.Clamp(diff.magnitude, 0.1f, 1));
    }
    public void CutPull(Vector2 point)
    {
        Vector2 diff = point - (Vector2)transform.position;
        // Normalizing gives a preview of fixed length 2 pointing at the pointer. If the dot sits
        // exactly on the point, the vector is zero and the preview collapses.
        CutLine(diff.normalized * 2f);
    }
    public void CutPush(Vector2 point)
    {
        Vector2 diff = (Vector2)transform.position - point;
        CutLine(diff.normalized * 2f);
    }
    public void CutEnd()
    {
        cut.gameObject.SetActive(false);
    }

    public void Impulse(Vector2 direction)
    {
        // The current velocity is halved before 8 times direction is added, so the length of
        // direction scales the kick.
        GetComponent<Rigidbody2D>().velocity *= 0.5f;
        GetComponent<Rigidbody2D>().velocity += direction * 8;
        GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
        fresh = false;
    }
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "WALL")
        {
            Vector2 currentVel = GetComponent<Rigidbody2D>().velocity;
            Vector2 smallRotatedPerp = new Vector2(-currentVel.y, currentVel.x) * 0.5f;
            // The integer Random.Range(-1, 1) returns -1 or 0, so the velocity either stays as it
            // is or has half its perpendicular subtracted, turning it about 26.6°. Renormalizing
            // keeps the original speed.
            Vector2 rotatedVelocity = currentVel + Random.Range(-1, 1) * smallRotatedPerp;
            GetComponent<Rigidbody2D>().velocity = rotatedVelocity.normalized * currentVel.magnitude;

            fresh = true;
            GetComponent<SpriteRenderer>().color = Color.white;
        }
    }
    void OnDestroy()
    {
        Dots.Remove(this);
    }
    public bool IsFresh()
    {
        return fresh;
    }
}
