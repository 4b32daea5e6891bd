/*
 * Each frame sets the sprite's sorting order from its world y. With negativeOrder, lower objects
 * draw on top.
 */
using UnityEngine;

public class OrderByHeight : MonoBehaviour
{
    private SpriteRenderer _renderer;
    private Transform _transform;
    public bool negativeOrder = true;

    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _transform = GetComponent<Transform>();
    }

    void Update()
    {
        if (negativeOrder)
        {
            // The cast truncates toward zero, so y 2.7 gives -2 and y -0.5 gives 0.
            _renderer.sortingOrder = (int)(-transform.position.y);
        }
        else
        {
            _renderer.sortingOrder = (int)(transform.position.y);
        }
    }
}
