/*
 * Slides the object from 'from' to 'to' and restarts each pass, with progress growing by speed×10
 * per second, so speed 0.05 gives two-second passes.
 */
using UnityEngine;

public class GridWave : MonoBehaviour {
    public Vector3 from;
    public Vector3 to;
    public float speed;

    private Vector3 originScale;
    private float timer = 0f;

    public void Init() {
        originScale = transform.localScale;
        transform.localScale = originScale * 0.7f;
    }

    void FixedUpdate() {
        timer += Time.deltaTime * speed * 10;
        if (timer > 1f) {
            timer -= 1f;
        }
        transform.position = Vector3.Lerp(from, to, timer);
    }
}
