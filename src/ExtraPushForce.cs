/*
 * Gives the sibling tagged Body an impulse along its facing whenever this object's 2D collider
 * hits something.
 */
using UnityEngine;

public class ExtraPushForce : MonoBehaviour
{
    public float boostForce = 25000;

    private Rigidbody2D _bodyRigidBody2D;
    private Transform _bodyTransform;

    void Awake()
    {
        Transform parent = transform.parent;
        // All siblings are scanned, so if several carry the tag the last one wins.
        foreach(Transform t in parent)
        {
            if(t.CompareTag("Body"))
            {
                _bodyRigidBody2D = t.GetComponent<Rigidbody2D>();
                _bodyTransform = t.GetComponent<Transform>();
            }
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if(_bodyRigidBody2D != null && _bodyTransform != null)
        {
            // localScale.x sets the sign and size of the impulse: a scale of -1 with boostForce
            // 25000 pushes 25000 against the body's right.
            _bodyRigidBody2D.AddForce(_bodyTransform.localScale.x * _bodyTransform.right * boostForce, ForceMode2D.Impulse);
            Debug.Log("B O O O O O O O O O O O O O O O O O O O S T !!!", null);
        }
    }
}
