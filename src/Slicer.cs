/*
 * Slicing turns a swipe, push or pull into scored cuts through figures and briefly draws those
 * cuts as fading strips. Each public Slice method resets the cut list and strength, works out a
 * direction per dot, sums SliceScore over every dot and reports the total to GameManager.
 * SliceScore turns paired entry and exit hits on the same figure into Cut records, which it
 * scores, sends to that Figure and stores. Update then rebuilds a quad mesh from the stored cuts
 * each frame until strength decays to zero. Start must have run before any Slice call, since it
 * creates the lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Slicer : MonoBehaviour {

    public static Slicer Instance;
    int figureMask;
    public struct Cut {
        public Transform trans;
        public Vector2
            pointR,
            pointL;
        public bool super;

        /// <summary>
        /// Rotates the segment from pointR to pointL by a quarter turn, e.g. R=(0,0), L=(1,0) gives
        /// (0,-1), giving the strip's width direction.
        /// </summary>
        public Vector2 Tangent() {
            return new Vector2(pointL.y - pointR.y, pointR.x - pointL.x).normalized;
        }
    }
    private List<Cut> cuts;
    private List<Vector3> vertices;
    private List<Color> colors;
    private List<int> triangles;
    private MeshFilter meshFilter;
    /// <summary>
    /// Set to 1 by each slice and decayed by Update; 0 means nothing is drawn.
    /// </summary>
    float strength = 0;

    void Awake() {
        Instance = this;
    }

    void Start () {
        figureMask = 1 << LayerMask.NameToLayer("FIGURE");
        vertices = new List<Vector3>();
        colors = new List<Color>();
        triangles = new List<int>();
        meshFilter = GetComponent<MeshFilter>();
        cuts = new List<Cut>();
    }

    public void SliceLine(Vector2 diff) {
        strength = 1;
        int dots = Dot.Dots.Count;
        // Only the latest slice's cuts are kept for drawing.
        cuts.Clear();
        int score = 0;
        for (int i = 0; i < dots; i++) {
            score += SliceScore(i, diff);
        }
        GameManager.Instance.AddScore(score);
    }

    public void SlicePush(Vector2 point) {
        strength = 1;
        int dots = Dot.Dots.Count;
        cuts.Clear();
        int score = 0;
        for (int i = 0; i < dots; i++) {
            // Push aims from the point to each dot; the normalised vector is scaled so each dot's
            // cast spans a fixed length.
            Vector2 diff = ((Vector2)Dot.Dots[i].transform.position - point).normalized * 2f;
            score += SliceScore(i, diff);
        }
        GameManager.Instance.AddScore(score);
    }

    public void SlicePull(Vector2 point) {
        strength = 1;
        int dots = Dot.Dots.Count;
        cuts.Clear();
        int score = 0;
        for (int i = 0; i < dots; i++) {
            Vector2 diff = (point - (Vector2)Dot.Dots[i].transform.position).normalized * 2f;
            score += SliceScore(i, diff);
        }
        GameManager.Instance.AddScore(score);
    }

    private int SliceScore(int dotIndex, Vector2 diff) {
        int score = 0;
        int cutPoints = 100;
        if (Dot.Dots[dotIndex].IsFresh()) {
            cutPoints = 200;
        }
        Vector2 dotPosition = Dot.Dots[dotIndex].transform.position;
        // The segment runs from one diff behind the dot to two diffs ahead; casting it both ways
        // gives each figure's entry point (forward) and exit point (backward).
        RaycastHit2D[] hits = Physics2D.LinecastAll(dotPosition - diff * 1f, dotPosition + diff * 2f, figureMask);
        RaycastHit2D[] backHits = Physics2D.LinecastAll(dotPosition + diff * 2f, dotPosition - diff * 1f, figureMask);
        for (int i = 0; i < hits.Length; i++) {
            var cut = new Cut();
            cut.trans = hits[i].transform;
            cut.pointR = hits[i].point;
            for (int j = 0; j < backHits.Length; j++) {
                // Pairs hits by transform, so a figure only counts when the segment both enters
                // and leaves it.
                if (hits[i].transform == backHits[j].transform) {
                    cut.pointL = backHits[j].point;
                    cut.super = false;
                    // Score is chord length times points, e.g. a 1.5-unit chord on a fresh dot
                    // gives 1.5 × 200 = 300.
                    int calcScore = Mathf.FloorToInt((cut.pointR - cut.pointL).magnitude * cutPoints);
                    //Check if super cut
                    if ((cut.pointL - cut.pointR).magnitude > 1.9f) {
                        calcScore *= 2;
                        cut.super = true;
                    }
                    score += calcScore;
                    cut.trans.GetComponent<Figure>().AddBrush(cut, cut.super, calcScore);
                    cuts.Add(cut);
                }
            }
        }
        // The dot is pushed even when nothing was hit.
        Dot.Dots[dotIndex].Impulse(diff);
        return score;
    }

    void Update() {
        if (strength == 0) {
            return;
        }
        // At 60 fps with time scale 1 this drops about 1/60 + 4/60 ≈ 0.083 per frame, so the
        // strips last about 12 frames.
        strength = Mathf.Clamp01(strength - (Time.unscaledDeltaTime + Time.deltaTime * 4f));
        if (strength == 0) {
            meshFilter.mesh = new Mesh();
            return;
        }
        vertices.Clear();
        colors.Clear();
        triangles.Clear();
        var mesh = new Mesh();
        Vector2 tangent;
        for (int d = 0; d < cuts.Count; d++) {
            // Half-width is 0.1 × strength, so strips narrow as they fade.
            tangent = cuts[d].Tangent() * 0.1f * strength;
            if (cuts[d].super) {
                colors.Add(Color.red);
                colors.Add(Color.red);
                colors.Add(Color.red);
                colors.Add(Color.red);
                vertices.Add((Vector3)(cuts[d].pointL + tangent) - new Vector3(0, 0, 1));
                vertices.Add((Vector3)(cuts[d].pointR + tangent) - new Vector3(0, 0, 1));
                vertices.Add((Vector3)(cuts[d].pointR - tangent) - new Vector3(0, 0, 1));
                vertices.Add((Vector3)(cuts[d].pointL - tangent) - new Vector3(0, 0, 1));
            } else {
                colors.Add(Color.blue);
                colors.Add(Color.blue);
                colors.Add(Color.blue);
                colors.Add(Color.blue);
                vertices.Add(cuts[d].pointL + tangent);
                vertices.Add(cuts[d].pointR + tangent);
                vertices.Add(cuts[d].pointR - tangent);
                vertices.Add(cuts[d].pointL - tangent);
            }
            // Two triangles (0,1,3) and (1,2,3) cover each cut's four vertices, which start at d ×
            // 4.
            triangles.Add(d * 4);
            triangles.Add(d * 4 + 1);
            triangles.Add(d * 4 + 3);
            triangles.Add(d * 4 + 1);
            triangles.Add(d * 4 + 2);
            triangles.Add(d * 4 + 3);

        }
        mesh.vertices = vertices.ToArray();
        mesh.colors = colors.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateNormals();
        meshFilter.mesh = mesh;
    }
}
