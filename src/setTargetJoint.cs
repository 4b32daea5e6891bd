/*
 * On Awake, sets the TargetJoint2D target 50 world units above the object.
 */
using UnityEngine;

public class setTargetJoint : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        TargetJoint2D tj = GetComponent<TargetJoint2D>();
        tj.target = new Vector2(transform.position.x, transform.position.y + 50);

    }
}
