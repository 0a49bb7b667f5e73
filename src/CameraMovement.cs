/*
 * Eases the camera each LateUpdate toward the position that puts its target at the viewport
 * centre, measured at the target's own depth.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{

    private Vector3 targetPosition;
    public Transform target;
    public float dampTime = 0.15f;
    private float distance;
    private Vector3 velocity = Vector3.zero;
    private Camera cam;

    void Start()
    {
        cam = GetComponent<Camera>();
    }

    void LateUpdate()
    {
        if (target)
        {
            Vector3 viewpos = cam.WorldToViewportPoint(target.position);

            Vector3 delta = target.position - cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, viewpos.z));
            Vector3 destination = transform.position + delta;

            // velocity carries over between frames so SmoothDamp can ease in and out.
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);


        }
    }
}
