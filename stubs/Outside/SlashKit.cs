// Stand-in for the swipe-trail kit the game's swords use (SlashKit, SlashFadeMode). While its
// touch is held (the mouse is touch 0) it records the pointer's world points, drops those older
// than maxAge, and keeps an EdgeCollider2D on its object along the current path, so the physics
// reports contacts with candies; lifting the touch ends the path. Nothing is drawn: width,
// minimumGap, fadeMode and slashEffect are only held.
using System.Collections.Generic;
using UnityEngine;

public enum SlashFadeMode { Linear, Square }

public class SlashKit : MonoBehaviour
{
    public float width = 0.6f;
    public float maxAge = 0.6f;
    public float minimumGap = 0.6f;
    public SlashFadeMode fadeMode;
    public int touchID;
    public Material slashEffect;

    readonly List<Vector2> points = new List<Vector2>();
    readonly List<float> times = new List<float>();
    int pathStart;          // points before this index are trail only, not the collider path
    bool wasHeld;
    EdgeCollider2D edge;

    void Awake()
    {
        edge = GetComponent<EdgeCollider2D>();
        if (edge == null) edge = gameObject.AddComponent<EdgeCollider2D>();
        UpdateCollider();
    }

    void Update()
    {
        bool held = touchID == 0 && Input.GetMouseButton(0);
        if (held != wasHeld) pathStart = points.Count;   // a new touch starts a new path; a lifted one cuts no more
        if (held)
        {
            Camera cam = Camera.main;
            if (cam != null) Record(cam.ScreenToWorldPoint(Input.mousePosition));
        }
        wasHeld = held;
        while (times.Count > 0 && Time.time - times[0] > maxAge)
        {
            points.RemoveAt(0);
            times.RemoveAt(0);
            if (pathStart > 0) pathStart--;
        }
        UpdateCollider();
    }

    void Record(Vector3 worldPoint)
    {
        points.Add(worldPoint);
        times.Add(Time.time);
    }

    /// <summary>The collider follows the points of the current path; with fewer than two it is
    /// switched off.</summary>
    void UpdateCollider()
    {
        if (edge == null) return;
        int count = points.Count - pathStart;
        edge.enabled = count >= 2;
        if (count < 2) return;
        var local = new Vector2[count];
        for (int i = 0; i < count; i++) local[i] = transform.InverseTransformPoint(points[pathStart + i]);
        edge.points = local;
    }

    public void DisableColliderPath()
    {
        pathStart = points.Count;
        UpdateCollider();
    }

    public void ClearEveryThing()
    {
        points.Clear();
        times.Clear();
        pathStart = 0;
        UpdateCollider();
    }

    /// <summary>Records the given world points as if the touch drew them now.</summary>
    public void GoForRecording(List<Vector3> path)
    {
        foreach (Vector3 p in path) Record(p);
        UpdateCollider();
    }
}
