/*
 * Moves the object back and forth on x and y by fixed amounts per frame, reversing each axis after
 * it has travelled its distance. The result is a shake around the position it had when enabled.
 */
using UnityEngine;

public class ShakeEffect : MonoBehaviour
{
    /// <summary>
    /// The distance that the GameObject will translate to make it appear shake
    /// </summary>
    public float horizontalDistance;
    public float verticalDistance;

    public float horizontalSpeed;
    public float verticalSpeed;

    private Transform myTransform;

    private int horizontalDirection;
    private int verticalDirection;

    private float movedVertical;
    private float movedHorizontal;

    void Awake()
    {
        myTransform = transform;
    }

    void OnEnable()
    {
        // Starting halfway makes the first leg cover half the distance. With a distance of 4, the
        // object moves +2, then -4, then +4, so it stays centered on the enable position.
        movedVertical = verticalDistance / 2;
        movedHorizontal = horizontalDistance / 2;
        horizontalDirection = 1;
        verticalDirection = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // Steps are applied per frame and are not scaled by Time.deltaTime.
        float _hSpeed = horizontalSpeed;
        float _vSpeed = verticalSpeed;

        //what we should move all together
        movedVertical += verticalSpeed;
        movedHorizontal += horizontalSpeed;

        // An overshooting step is shortened so each leg ends exactly at the distance. With
        // distance 4, speed 1.5 and 3.5 already moved, the total would reach 5, so this frame
        // moves only 0.5.
        if (movedVertical > verticalDistance)
        {
            float diff = movedVertical - verticalDistance;
            _vSpeed = verticalSpeed - diff;
        }

        if (movedHorizontal > horizontalDistance)
        {
            float diff = movedHorizontal - horizontalDistance;
            _hSpeed = horizontalSpeed - diff;
        }


        Vector3 translate = new Vector3(horizontalDirection * _hSpeed, verticalDirection * _vSpeed);
        myTransform.position += translate;
       

        if (movedVertical >= verticalDistance)
        {
            movedVertical = 0;
            verticalDirection *= -1;
        }

        if (movedHorizontal >= horizontalDistance)
        {
            movedHorizontal = 0;
            horizontalDirection *= -1;
        }


    }
}
