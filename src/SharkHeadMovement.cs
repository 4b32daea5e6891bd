/*
 * Moves a 2D rigidbody through an endless cycle: a coroutine started in Awake toggles isRising,
 * and FixedUpdate pushes the body upward with a force scaled by its mass while the flag is set.
 * Each phase lasts its configured time plus or minus up to half a second. Between rising and
 * relaxing, the body can shake in place, with sound cues at the shake and at the end of relaxing.
 */
using UnityEngine;
using System.Collections;

public class SharkHeadMovement : MonoBehaviour
{
    private Rigidbody2D rigidBody;
    private Transform transform;

    public float riseTime = 6;
    public float relaxTime = 3;
    public float riseForce = 100;
    public bool shakeBeforeFall = true;
    bool isRising = true;

    // Use this for initialization
    void Awake()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        transform = GetComponent<Transform>();

        StartCoroutine(sharkMovement());
    }

    IEnumerator sharkMovement()
    {

        while (true)
        {
            isRising = true;
            yield return new WaitForSeconds(riseTime + Random.Range(-0.5f, 0.5f));

            isRising = false;

            if (shakeBeforeFall)
            {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("Jaws anticipate Shake");
                Vector3 v = transform.position;
                // Making the body kinematic keeps physics from moving it while its position is set
                // by hand.
                rigidBody.isKinematic = true;
                // Each round steps left, right, right, left, one frame apiece, and ends where it
                // began; the saved position is still restored afterwards.
                for (int i = 0; i < 8; ++i)
                {
                    transform.position += Vector3.left;
                    yield return null;

                    transform.position += Vector3.right;
                    yield return null;

                    transform.position += Vector3.right;
                    yield return null;

                    transform.position += Vector3.left;
                    yield return null;
                }
                transform.position = v;

                rigidBody.isKinematic = false;
            }

            yield return new WaitForSeconds(relaxTime + Random.Range(-0.5f, 0.5f));
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Jaws Load");

        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (isRising)
        {
            rigidBody.AddForce(Vector2.up * rigidBody.mass * riseForce * Time.deltaTime);
        }
    }
}
