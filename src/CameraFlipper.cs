/*
 * Mirrors this camera's image left to right by negating the projection's x axis before culling,
 * and inverts GL culling only while this camera renders.
 */
using UnityEngine;

public partial class CameraFlipper : MonoBehaviour
{
    private Camera camera;
    private Vector3 flipVector;
    void Awake()
    {
        flipVector = new Vector3(-1, 1, 1);
        camera = GetComponent<Camera>();
    }
    void OnPreCull()
    {
        // Resetting first keeps the flip from compounding frame after frame.
        camera.ResetWorldToCameraMatrix();
        camera.ResetProjectionMatrix();
        camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(flipVector);
    }
    void OnPreRender()
    {
        // Mirroring reverses triangle winding, so culling must be inverted or front faces would be
        // dropped.
        GL.invertCulling = true;
    }
    void OnPostRender()
    {
        GL.invertCulling = false;
    }
}
