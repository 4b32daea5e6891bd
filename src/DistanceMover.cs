/*
 * Moves this object along a fixed line out from its anchor point so that its distance from that
 * point scales with how far the target has moved from the target's own anchor point. Start records
 * both anchor points in local space, so target must be assigned before Start runs, and Update
 * reapplies the ratio every frame.
 */
using UnityEngine;

public partial class DistanceMover : MonoBehaviour
{
    public GameObject target;
    public Vector2 anchor;
    public Vector2 targetAnchor;

    private float _direction;
    private float _defaultDistance;
                 
    private float _targetDefaultDistance;
    private Vector2 _anchorLocalPosition;
    private Vector2 _targetAnchorLocalPosition;
    private Vector2 _unit;


    void Start()
    {
        Vector2 position = transform.localPosition;

        _direction = Mathf.Atan2(-anchor.y, -anchor.x);
        _defaultDistance = anchor.magnitude;

        _anchorLocalPosition = position + anchor;

        _targetAnchorLocalPosition = (Vector2)target.transform.localPosition + targetAnchor;
        _targetDefaultDistance = targetAnchor.magnitude;

        // Points from the anchor point back toward the start position. At proportion 1 the object
        // therefore returns exactly to where it began.
        _unit = (-anchor).normalized;
    }

    void Update()
    {
        float targetDistance = (new Vector2(target.transform.localPosition.x, target.transform.localPosition.y) - _targetAnchorLocalPosition).magnitude;

        // Example: targetAnchor length 2 with the target now 3 away gives proportion 1.5. With
        // anchor length 4, this object then sits 6 along _unit from its anchor point.
        float proportion = targetDistance / _targetDefaultDistance;
        float distance = _defaultDistance * proportion;


        Vector2 p = _unit * distance;

        transform.localPosition = _anchorLocalPosition + p;
    }
}
