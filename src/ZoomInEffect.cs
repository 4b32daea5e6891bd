/*
 * Grows the object from startScale to full size when enabled. It adds zoomSpeed to the x and y
 * scale every frame and snaps to exactly one once both reach it.
 */
using UnityEngine;

public partial class ZoomInEffect : MonoBehaviour {

    public float startScale;
    public float zoomSpeed;

    private Vector3 step;
    private bool targetScaleReached;
    private Transform myTransform;

    void Awake()
    {
        myTransform = transform;
        // The step is fixed here, so later changes to zoomSpeed do not affect it.
        step = new Vector3(zoomSpeed, zoomSpeed, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (targetScaleReached)
        {
            return;
        }
        
        myTransform.localScale += step;

        if (myTransform.localScale.x >= 1 && myTransform.localScale.y >= 1)
        {
            myTransform.localScale = Vector3.one;
            targetScaleReached = true;
        }
    }

    void OnEnable()
    {
        myTransform.localScale = new Vector3(startScale, startScale, 0);
        targetScaleReached = false;
    }
}
