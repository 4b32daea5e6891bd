/*
 * Turns a tyre's particle trail on only while the tyre is grounded and the car's input pushes
 * against the tyre's direction flag, checked every frame.
 */
using UnityEngine;

public partial class FlameTrailTyre : MonoBehaviour
{
    public ParticleSystem particles;
    public TyreBehaviour tyre;
    public CarBehavior car;

    public bool backward = false;
    public bool forward = true;
    private Vector3 _offset;
    private void Start()
    {
        // For player 2 the forward and backward flags are swapped, so the same setup reacts to
        // mirrored input.
        if (car.GetPlayer() == 2)
        {
            bool backwardSave = backward;
            backward = forward;
            forward = backwardSave;
        }
        _offset = tyre.transform.position - particles.transform.position;
    }

    void Update()
    {
        if (tyre.isGrounded())
        {
            
            // Input within 0.1 of zero counts as idle, so the trail stays off.
            if ((forward && (car.Input < -0.1f)) || (backward && (car.Input > 0.1f)))
            {
                particles.enableEmission = true;
            }
            else
            {
                particles.enableEmission = false;
            }

        }
        else
        {
            particles.enableEmission = false;
        }
    }
}
