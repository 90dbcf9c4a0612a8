/*
 * When a sword is chosen, walks this object along the shared static pathPoints one segment at a
 * time and feeds each new position to the shared slashKit. StartMovement waits for MoveObject to
 * finish each consecutive pair of points, then clears path and calls slashKit.ClearEveryThing, so
 * slashKit must be set by then. While slashKit is set, MoveObject hands path over and clears it
 * every frame, so path never holds more than one point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mover : MonoBehaviour {

    public static List<Vector3> pathPoints = new List<Vector3>();
    public static SlashKit slashKit;

    Vector3 pointB = new Vector3(3, 3, 0);
    Vector3 pointC = new Vector3(-3, 3, 0);
    Vector3 pointD = new Vector3(-3, -3, 0);
    Vector3 pointE = new Vector3(3, 3, 0);

    public List<Vector3> path = new List<Vector3>();//id store path
    bool recording = true;

    void Awake() {
        GlobalEventManager.AddListener(GlobalEvent.SWORD_CHOOSEN, ResetMovement);
    }

    void OnDestroy() {
        GlobalEventManager.RemoveListener(GlobalEvent.SWORD_CHOOSEN, ResetMovement);
    }

    void ResetMovement() {
        recording = true;
        StartCoroutine(StartMovement());
    }

    IEnumerator StartMovement() {

        Vector3 pointA = transform.position;

        while (recording) { 

            int c = 0;

            // With fewer than two points the body never runs and the coroutine goes straight to
            // clearing; the outer loop always runs just once because recording is cleared after
            // the first pass.
            while(c < pathPoints.Count -1) {
                yield return StartCoroutine(MoveObject(transform, pathPoints[c], pathPoints[c+1], 1f));
                c++;
            }

            recording = false;
        }

        path.Clear();
        slashKit.ClearEveryThing();
    }

    IEnumerator MoveObject(Transform thisTransform, Vector3 startPos, Vector3 endPos, float time) {

        var i = 0.0f;
        // A rate of 100 / time means that with time 1 a segment finishes once about 0.01 s of
        // frame time has passed, usually in one frame. Vector3.Lerp clamps an overshooting i to
        // endPos.
        var rate = 100f / time;
        while (i < 1.0f) {
            i += Time.deltaTime * rate;

            thisTransform.position = Vector3.Lerp(startPos, endPos, i);

            path.Add(transform.position);

            if(slashKit != null) {
                slashKit.GoForRecording(path);
                path.Clear();
            }

            yield return null;
        }

        path.Clear();
    }
}
