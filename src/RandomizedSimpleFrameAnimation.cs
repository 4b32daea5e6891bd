using UnityEngine;

public class RandomizedSimpleFrameAnimation : SimpleFrameAnimation
{
    /// <summary>
    /// Shows the frame picked on the previous tick and then picks the next one at random, so the
    /// same frame may repeat.
    /// </summary>
    protected override void Update()
    {
        timer += Time.deltaTime;

        // Set the current sprite and cycle the next frame
        if (timer >= timeBetweenFrames)
        {
            _spriteRenderer.sprite = animationFrames[_nextFrame];
            _nextFrame = Random.Range(0, animationFrames.Length);
            timer = 0f;
        }
    }
}
