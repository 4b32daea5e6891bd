using UnityEngine;
 
/// <summary>
/// Fades exhaust particles between minAlpha and maxAlpha depending on how hard the parent car's
/// input is pushed.
/// </summary>
public class ParticleAnimationToggleFade : MonoBehaviour
{
    public bool toggleOnlyForward;

	[Range(0f, 1f)]
	public float minAlpha = 0.2f;

	[Range(0f, 1f)]
	public float maxAlpha = 1f;

    private ParticleSystem _particleSystem;
    private float _alpha;
    private CarBehavior _car;
 
    // Use this for initialization
    void Start()
    {
        _car = GetComponentInParent<CarBehavior>();
        //Get the particle system on the game object
        _particleSystem = GetComponent<ParticleSystem>();
        // Particles start at the faded alpha; _alpha itself starts at 0, so the first Update
        // always writes a colour once.
        _particleSystem.startColor = new Color(1f, 1f, 1f, minAlpha);
    }
 
    // Update is called once per frame
    void Update()
    {
        var input = _car.Input;

        // In forward-only mode the sign that means "forward" depends on the player, so player 1
        // reacts to negative input and the other player to positive input.
        if (toggleOnlyForward)
        {
            if (_car.GetPlayer() == 1)
            {
                if (input < -0.1)
                {
                    // The alpha only changes on a state switch, so the start colour is not
                    // rewritten every frame.
                    if (_alpha < maxAlpha)
                    {
                        _alpha = maxAlpha;
                        // Change the start color alpha
                        _particleSystem.startColor = new Color(1f, 1f, 1f, _alpha);
                    }
                }
                else if (_alpha > minAlpha)
                {
                    _alpha = minAlpha;
                    // Change the start color alpha
                    _particleSystem.startColor = new Color(1f, 1f, 1f, _alpha);
                }
            }
            else
            {
                if (input > 0.1)
                {
                    if (_alpha < maxAlpha)
                    {
                        _alpha = maxAlpha;
                        // Change the start color alpha
                        _particleSystem.startColor = new Color(1f, 1f, 1f, _alpha);
                    }
                }
                else if (_alpha > minAlpha)
                {
                    _alpha = minAlpha;
                    // Change the start color alpha
                    _particleSystem.startColor = new Color(1f, 1f, 1f, _alpha);
                }
            }
        }
        else
        {
            // Without forward-only mode, any input beyond a 0.1 dead zone in either direction
            // counts as driving.
            if (input < -0.1 || input > 0.1)
            {
                if (_alpha < maxAlpha)
                {
                    _alpha = maxAlpha;
                    // Change the start color alpha
                    _particleSystem.startColor = new Color(1f, 1f, 1f, _alpha);
                }
            }
            else if (_alpha > minAlpha)
            {
                _alpha = minAlpha;
                // Change the start color alpha
                _particleSystem.startColor = new Color(1f, 1f, 1f, _alpha);
            }
        }
    }
}
