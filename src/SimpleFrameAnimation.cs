/*
 * Cycles a SpriteRenderer through animationFrames, showing one frame each time timeBetweenFrames
 * elapses and wrapping back to the first. Subclasses can swap the whole frame set, or the current
 * sprite, between red and blue variants: the code rewrites sprite names and fetches the matching
 * sprites from AssetManager. Start must run before Update or ChangeStartingFrame, because both use
 * the renderer it caches.
 */
using UnityEngine;

public class SimpleFrameAnimation : MonoBehaviour
{
    public Sprite[] animationFrames;
    public float timeBetweenFrames;

    /// <summary>
    /// This is the index of the frame shown on the next switch, and Update wraps it to stay within
    /// the array length.
    /// </summary>
    protected int _nextFrame;
    protected float timer;

    protected SpriteRenderer _spriteRenderer;

    protected virtual void Start()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    protected void ChangeFrameColors(bool toRed)
    {
        var tempFrames = new Sprite[animationFrames.Length];

        var firstColor = toRed ? "blue" : "red";
        var secondColor = toRed ? "red" : "blue";

        var firstColorCapitalized = toRed ? "Blue" : "Red";

        var secondColorCapitalized = toRed ? "Red" : "Blue";

        for (var i = 0; i < animationFrames.Length; i++)
        {
            var name = animationFrames[i].name;
            // Both the lowercase and the capitalized color words are replaced; with toRed, a name
            // containing "blue" and "Blue" gets "red" and "Red".
            name = name.Replace(firstColor, secondColor);
            name = name.Replace(firstColorCapitalized, secondColorCapitalized);
            tempFrames[i] = SingletonBase<AssetManager>.Instance.GetSprite(name);
        }

        animationFrames = tempFrames;
    }

    protected void ChangeStartingFrame()
    {
        var spriteName = _spriteRenderer.sprite.name;
        string newSpriteName = string.Empty;

        // Each case is checked separately: a name without "red" has "blue" swapped for "red", and
        // the same applies to "Red" and "Blue".
        if (_spriteRenderer.sprite.name.Contains("red"))
        {
            newSpriteName = spriteName.Replace("red", "blue");
        }
        else
        {
            newSpriteName = spriteName.Replace("blue", "red");
        }

        if (_spriteRenderer.sprite.name.Contains("Red"))
        {
            newSpriteName = newSpriteName.Replace("Red", "Blue");
        }
        else
        {
            newSpriteName = newSpriteName.Replace("Blue", "Red");
        }

        _spriteRenderer.sprite = SingletonBase<AssetManager>.Instance.GetSprite(newSpriteName);
    }

    protected virtual void Update ()
    {
        timer += Time.deltaTime;

        // Set the current sprite and cycle the next frame
        if (timer >= timeBetweenFrames)
        {
            _spriteRenderer.sprite = animationFrames[_nextFrame];
            _nextFrame++;
            if (_nextFrame >= animationFrames.Length)
            {
                _nextFrame = 0;
            }

            // Setting the timer to zero instead of subtracting drops any leftover time, so a slow
            // frame never advances more than one frame.
            timer = 0f;
        }
    }
}
