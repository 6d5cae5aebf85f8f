using UnityEngine;

/// <summary>
/// Keeps a plane pinned just past the near clip plane and scaled to cover the main camera's view.
/// </summary>
public class PlaneFillCamera : MonoBehaviour
{
    void Update()
    {
        Camera cam = Camera.main;

        // Position the plane just in front of the near clipping plane.
        float dist = cam.nearClipPlane + 0.01f;
        transform.position = cam.transform.position + cam.transform.forward * dist;

        // Make the plane face toward the camera.
        transform.LookAt(cam.transform);
        // Unity's plane mesh faces +Y, so after LookAt it is tipped 90 degrees to turn its face to
        // the camera.
        transform.Rotate(90.0f, 0.0f, 0.0f);

        // Stretch the plane to exactly fit within the frustum.
        float height = Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad * 0.5f) * dist * 2.0f / 10.0f;
        transform.localScale = new Vector3(height * cam.aspect, 1.0f, height);
    }
}
