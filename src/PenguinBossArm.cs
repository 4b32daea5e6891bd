/*
 * Swings the boss arm back and forth every frame along a curve. chargeSwing runs a charged attack.
 * It waits until the arm crosses 180 degrees, then holds the arm while the saw spins up and charge
 * particles play on player 1's side. It then swings the arm chargedSwingAmount degrees toward that
 * side and hands back to normal swinging while the speeds ramp up to their defaults.
 * isSwingingNormally decides whether Update or the coroutine controls the rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PenguinBossArm : MonoBehaviour
{
    public AnimationCurve normalSwingCurve;

    /// <summary>
    /// Accumulated swing phase in degrees, advanced by speed and fed to PingPong.
    /// </summary>
    private float currentRot;
    private Transform _t;

    private float startRot;
    private float defaultSpeed;

    public PenguinBossSawBlade saw;
    public float limit = 20f;
    public float speed = 25f;

    public AnimationCurve chargedSwingCurve;
    public AnimationCurve chargedSwingSawSpeedUp;
    public float chargedSlowdownTime = 1f;
    public float chargedPreparationTime = 1f;
    public float chargedSwingTime = 2f;
    public float chargedReturnTime = 1f;
    public float chargedSwingAmount = 360f;

    public Transform parent;

    private bool onRight;

    private bool isSwingingNormally = true;

    private bool IsInBottomPosition = true;

    public ParticleSystem chargeLeft;
    public ParticleSystem chargeRight;

    public ParticleSystem chargeLeftSmoke;
    public ParticleSystem chargeRightSmoke;

    public Transform waterSplash;

    // Use this for initialization
    void Start ()
    {
        _t = transform;
        startRot = _t.rotation.eulerAngles.z;
        defaultSpeed = speed;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (isSwingingNormally)
        {
            currentRot += Time.deltaTime * speed;
            Vector3 rot = _t.rotation.eulerAngles;

            // Becomes true once z crosses 180 from the side DoChargedSwing recorded. Only
            // DoChargedSwing clears it.
            if (onRight && rot.z < 180f)
            {
                IsInBottomPosition = true;
            }
            if (!onRight && rot.z > 180f)
            {
                IsInBottomPosition = true;
            }

            // PingPong maps the phase into 0..2*limit, which is normalised for the curve and then
            // scaled to -limit..limit. For example, with limit 20 and phase 50, PingPong gives 30,
            // which normalises to 0.75. A linear curve then gives 10 degrees. A positive x scale
            // mirrors the angle around 180; a negative one offsets it from the start rotation.
            if (_t.localScale.x > 0)
            {

                rot.z = -(
                        normalSwingCurve.Evaluate(Mathf.PingPong(currentRot, limit * 2) / (limit * 2)) * (limit * 2) - limit
                    );
                rot.z += 180;
            } else
            {
                rot.z = normalSwingCurve.Evaluate(Mathf.PingPong(currentRot, limit * 2) / (limit * 2)) * (limit * 2) - limit;

                rot.z += startRot;
            }
            
            _t.rotation = Quaternion.Euler(rot);
        }
    }

    public void chargeSwing(int direction = 1)
    {
        StartCoroutine(DoChargedSwing());
    }

    IEnumerator DoChargedSwing()
    {
        // Records which side of 180 the arm is on, so Update can flag the crossing.
        if (_t.rotation.eulerAngles.z > 180)
        {
            onRight = true;
        } else
        {
            onRight = false;
        }
        IsInBottomPosition = false;

        while(!IsInBottomPosition)
        {
            yield return null;
        }

        isSwingingNormally = false;
        saw.speed = 0;
        speed = 0;

        float pPosx = 0f;
        int pSide = 1;

        // Uses the helmet x of player 1's car. If no car belongs to player 1, pPosx stays 0, and
        // the side depends only on the arm's x.
        BaseScene scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
        foreach (CarBehavior behavior in scene.cars)
        {
            if(behavior.GetPlayer() == 1)
            {
                pPosx = behavior.Helmet.position.x;
                break;
            }
        }

        if(pPosx > _t.position.x)
        {
            pSide = 1;
        } else
        {
            pSide = -1;
        }

        if(pSide == -1)
        {
            chargeLeft.Play();
            chargeLeftSmoke.Play();
        } else
        {
            chargeRight.Play();
            chargeRightSmoke.Play();
        }
        

        float slow = 0f;
        float angle = _t.rotation.eulerAngles.z;

        // Over chargedPreparationTime seconds the angle is held while the saw spins up to 500
        // against pSide and its redness rises to 128.
        while (slow < 1)
        {
            slow += Time.deltaTime / chargedPreparationTime;

            saw.speed = slow * 500f * -pSide;

            Vector3 rot = _t.rotation.eulerAngles;
            rot.z = angle;
            _t.rotation = Quaternion.Euler(rot);
            saw.setRedness(slow * 128);

            yield return null;
        }

        saw.setRedness(0f);

        float chargedProcess = 0f;

        float tempCurrent = currentRot;
        SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "penguinboss_laugh1", "penguinboss_laugh2", "penguinboss_laugh3" });

        while (chargedProcess < 1)
        {
            chargedProcess += Time.deltaTime / chargedSwingTime;

            chargedProcess = Mathf.Min(chargedProcess, 1);

            Vector3 rot = _t.rotation.eulerAngles;
            // The offset from the held angle is curve × chargedSwingAmount × pSide; a curve ending
            // at 1 with 360 ends one full turn from the start.
            rot.z = chargedSwingCurve.Evaluate(chargedProcess) * (chargedSwingAmount) * pSide;
            rot.z += angle;

            // With pSide 1 and a curve value of 0.5, the saw speed is 500 − 250 = 250.
            saw.speed = 500f - chargedSwingCurve.Evaluate(chargedProcess) * 500f * pSide;
            

            _t.rotation = Quaternion.Euler(rot);

            yield return null;
        }

        // Snaps back to the held angle so the swing ends exactly where it began.
        Vector3 endRot = _t.rotation.eulerAngles;
        endRot.z = angle;
        _t.rotation = Quaternion.Euler(endRot);



        // Restores the phase saved before the charge, so normal swinging resumes from the same
        // point while speed ramps from 0 to its default over chargedReturnTime.
        currentRot = tempCurrent;
        isSwingingNormally = true;
        float returnSlow = 0f;
        while (returnSlow < 1)
        {
            returnSlow += Time.deltaTime / chargedReturnTime;

            speed = defaultSpeed * returnSlow;
            saw.speed = saw.defaultSpeed * returnSlow;
            
            yield return null;
        }

        saw.restoreDefaultSpeed();
        speed = defaultSpeed;
        yield break;
    }
}
