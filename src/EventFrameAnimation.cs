/*
 * Plays a one-shot sprite sequence each time the attached TurretBehaviour shoots, using blue or
 * red frames chosen from the object's facing and network role. Start first swaps in the red frames
 * if needed, then subscribes OnAnimationEvent to OnTurretShoot. Each event stops any running
 * sequence and restarts it from the first frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class EventFrameAnimation : MonoBehaviour
{
    public Sprite[] animationFrames;
    public float timeBetweenFrames;
    private int _nextFrame;
    public SpriteRenderer _spriteRenderer;
    IEnumerator _animationSequence;

    private enum AnimationEventType
    {
        TurretShoot
    }

    [SerializeField]
    private AnimationEventType animationEvent;
    void Start()
	{
        // Red is chosen for a mirrored object when running as server, host or offline, and for an
        // unmirrored one on a client without a server.
        if(transform.localScale.x < 0)
        {
            if(!NetworkClient.active || NetworkServer.active)
            {
                ChangeToRedFrames();
            }
        }
        else if(NetworkClient.active && !NetworkServer.active)
        {
            ChangeToRedFrames();
        }

        switch (animationEvent)
        {
            case AnimationEventType.TurretShoot:
                gameObject.GetComponent<TurretBehaviour>().OnTurretShoot += OnAnimationEvent;
                break;
        }
	}

    private void ChangeToRedFrames()
    {
        Sprite[] newAnimationFrames = new Sprite[animationFrames.Length];
        for(int i = 0; i < animationFrames.Length; i++)
        {
            string spriteName = this.animationFrames[i].name;
            // Each red frame is looked up by the blue sprite's name with every "blue" replaced by
            // "red".
            spriteName = spriteName.Replace("blue", "red");
            newAnimationFrames[i] = AssetManager.Instance.GetSprite(spriteName);
        }
        this.animationFrames = newAnimationFrames;
    }

    public void OnAnimationEvent()
    {
        if (_animationSequence != null)
        {
            StopCoroutine(_animationSequence);
            _animationSequence = AnimationSequence();
            StartCoroutine(_animationSequence);
        }
        else
        {
            _animationSequence = AnimationSequence();
            StartCoroutine(_animationSequence);
        }
    }

    private IEnumerator AnimationSequence()
    {
        for (int i = 0; i < animationFrames.Length; i++)
        {
            _spriteRenderer.sprite = animationFrames[i];
            // Each frame stays for timeBetweenFrames seconds, and the last frame stays shown after
            // the loop ends.
            yield return new WaitForSeconds(timeBetweenFrames);
        }
        yield return null;
    }
}
