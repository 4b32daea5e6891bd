/*
 * Drives the gift sprite's on-screen sequence: a move-and-grow transition, a charge effect chosen
 * by rarity, and an explosion chosen by rarity that spawns particle prefabs and hides the sprite.
 * The public Get methods only return coroutine enumerators without starting them, so nothing plays
 * until a caller runs the returned enumerator, and the caller decides the order. Awake caches the
 * transform that every coroutine shares and starts Shake, which nudges that same position every
 * frame with no exit condition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class giftMovementAnimation : MonoBehaviour
{
    private Transform _transform;

    public AnimationCurve movement;
    public AnimationCurve scaling;
    public AnimationCurve additionalYMovement;
    public AnimationCurve additionalXMovement;
    private bool _isShaking;

    //animation events
    public GameObject giftSpawnSmoke;

    //explosion events
    public GameObject giftSmokeCommon;
    public GameObject giftSmokeRare;
    public GameObject giftSmokeLegendary;

    public GameObject giftMetalPieces;
    public GameObject giftShardsCommon;
    public GameObject giftShardsRare;
    public GameObject giftShardsLegendary;

    //charge events
    public GameObject giftImplosion;
    public GameObject giftSmokeFlow;
    public GameObject giftBackgroundSmoke;
    public GameObject giftExplosionLegendary;
    public GameObject giftGlow;

    public GameObject giftParticleTrails;
    public GameObject giftParticleTrailsRare;
    public GameObject giftParticleTrailsLegendary;

    public GameObject mineExplosion;
    private Coroutine shake;

    /// <summary>
    /// transitionTime is in seconds. targetScale is the uniform scale reached when the scaling
    /// curve reads 1, and additionalFactor multiplies the X and Y offset curves.
    /// </summary>
    public float transitionTime = 2f;
    public float targetScale = 2f;
    public float additionalFactor = 10f;

    public void Awake()
    {
        _transform = transform;
        // The shake begins as soon as the object wakes and loops forever. It ends only when this
        // behaviour's coroutines stop, for example when its GameObject is deactivated or
        // destroyed.
        Coroutine shakeTimer = StartCoroutine(Shake());
    }

    /// <summary>
    /// The returned enumerator has not started, so Transition reads the start position when it is
    /// first advanced, not when this method is called.
    /// </summary>
    public IEnumerator GetTransitionAnimation(Vector3 position)
    {
        return Transition(position);
    }

    public IEnumerator GetCommonChargeAnimation()
    {
        return CommonCharge();
    }

    public IEnumerator GetRareChargeAnimation()
    {
        return RareCharge();
    }

    public IEnumerator GetLegendaryChargeAnimation()
    {
        return LegendaryCharge();
    }

    public IEnumerator GetCommonAnimation()
    {
        return CommonExplode();
    }

    public IEnumerator GetRareAnimation()
    {
        return RareExplode();
    }

    public IEnumerator GetLegendaryAnimation()
    {
        return LegendaryExplode();
    }

    private IEnumerator Transition(Vector3 targetPosition)
    {
        Vector3 startPosition = _transform.position;
        Vector3 distance = targetPosition - startPosition;
        float scale = 1f;
        // The spawn smoke appears 30 units below the start position, tilted -70 degrees about X.
        Instantiate(giftSpawnSmoke, _transform.position - new Vector3(0f, 30f, 0f), Quaternion.Euler(new Vector3(-70f, 0f, 0f)));

        float timePassed = 0f;
        while (timePassed < transitionTime)
        {

            // Time is advanced before the curves are sampled, so the last frame usually samples
            // slightly past 1. For example, with transitionTime 2, a frame at 1.98 plus 0.05 gives
            // 2.03 / 2 = 1.015, and the curves' end keys or wrap mode decide the final pose.
            timePassed += Time.deltaTime;
            // A curve value of 0.5 with targetScale 2 gives a scale of 1 + 0.5 * 1 = 1.5.
            scale = 1f + (scaling.Evaluate(timePassed / transitionTime) * (targetScale - 1f));
            Vector3 currentDistance = distance * movement.Evaluate(timePassed / transitionTime);
            Vector3 pos = startPosition + currentDistance;
            // These offsets are added on top of the path, so the gift lands exactly on
            // targetPosition only if movement ends at 1 and both offset curves end at 0.
            pos.x += additionalXMovement.Evaluate(timePassed / transitionTime) * additionalFactor;
            pos.y += additionalYMovement.Evaluate(timePassed / transitionTime) * additionalFactor;
            _transform.position = pos;
            _transform.localScale = new Vector3(scale, scale, scale);
            yield return new WaitForEndOfFrame();
        }
    }



    private IEnumerator CommonCharge()
    {
        // The common charge is only a 0.7 s pause with no effects.
        yield return new WaitForSeconds(0.7f);
    }

    private IEnumerator CommonExplode()
    {

        // The explosion prefabs are not parented to the gift, so they stay in place after the
        // sprite is hidden.
        ParticleSystem smoke = Instantiate(giftSmokeCommon, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smoke.Play();

        ParticleSystem smokeTrails = Instantiate(giftParticleTrails, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smokeTrails.Play();

        ParticleSystem metalPieces = Instantiate(giftShardsCommon, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        metalPieces.Play();

        // Only the renderer is disabled. The GameObject and its Shake coroutine keep running.
        GetComponent<SpriteRenderer>().enabled = false;
        yield return null;
    }




    private IEnumerator RareCharge()
    {
        // Seven smoke flows spawn 0.22 s apart, which takes about 1.54 s including the last wait.
        // Because count is decremented before indexing, the angles are used from the last to the
        // first, each offset by the same random start. With a start of 100, the first flow uses
        // 100 + 213 = 313 degrees.
        int count = 7;
        float[] rotation = { 108, 264, 43, 182, 338, 136, 213 }; //random angles
        float initialRotation = Random.Range(0f, 360f); //a random direction
        while (count > 0)
        {
            count--;
            GameObject newfireVFX = Instantiate(giftSmokeFlow, _transform.position, Quaternion.Euler(new Vector3(0f, 0f, initialRotation + rotation[count])));
            // Parenting makes each flow follow the gift's shake and scale.
            newfireVFX.transform.parent = _transform;
            yield return new WaitForSeconds(0.22f);
        }
    }

    private IEnumerator RareExplode()
    {
        ParticleSystem smoke = Instantiate(giftSmokeRare, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smoke.Play();
        ParticleSystem smokeTrails = Instantiate(giftParticleTrailsRare, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smokeTrails.Play();

        ParticleSystem metalPieces = Instantiate(giftShardsRare, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        metalPieces.Play();

        GetComponent<SpriteRenderer>().enabled = false;
        // The rare explosion ends after 0.05 s. The legendary one adds an extra explosion prefab
        // and waits 0.1 s.
        yield return new WaitForSeconds(0.05f);
    }



    private IEnumerator LegendaryCharge()
    {
        // All three effects are parented to the gift and keep playing after the 2.5 s wait ends,
        // because nothing here stops them.
        ParticleSystem implosion = Instantiate(giftImplosion, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();

        implosion.transform.parent = _transform;
        implosion.Play();

        ParticleSystem bgsmoke = Instantiate(giftBackgroundSmoke, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();

        bgsmoke.transform.parent = _transform;
        bgsmoke.Play();

        ParticleSystem glow = Instantiate(giftGlow, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();

        glow.transform.parent = _transform;
        glow.Play();

        yield return new WaitForSeconds(2.5f);
    }

    private IEnumerator LegendaryExplode()
    {
        ParticleSystem smoke3 = Instantiate(giftExplosionLegendary, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smoke3.Play();
        ParticleSystem smoke = Instantiate(giftSmokeLegendary, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        smoke.Play();
        ParticleSystem trails = Instantiate(giftParticleTrailsLegendary, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        trails.Play();

        ParticleSystem metalPieces = Instantiate(giftShardsLegendary, _transform.position, Quaternion.identity).GetComponent<ParticleSystem>();
        metalPieces.Play();

        GetComponent<SpriteRenderer>().enabled = false;
        yield return new WaitForSeconds(0.1f);
    }

    private IEnumerator Shake(float intensity = 3.5f, float raise = 0.6f)
    {
        // Each cycle lasts four frames. X moves by +3.5, +3.5, -3.5 and -3.5, so it peaks 7 units
        // right and nets zero over the cycle. Y gets an independent random step in [-0.6, 0.6] on
        // every frame, and these steps do not cancel out.
        while (true)
        {
            _transform.position += new Vector3(intensity, Random.Range(-raise, raise), 0f);

            yield return null;

            _transform.position += new Vector3(intensity, Random.Range(-raise, raise), 0f);

            yield return null;

            _transform.position += new Vector3(-intensity, Random.Range(-raise, raise), 0f);

            yield return null;

            _transform.position += new Vector3(-intensity, Random.Range(-raise, raise), 0f);

            yield return null;
        }
    }
}
