using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SimpleImageAnimation : MonoBehaviour
{

    public Sprite[] animationFrames;		                    // Images to be animated
    public float timeBetweenFrames = 0.2f;						// Time before next frame is shown
    [SerializeField] private bool _disableAtTheEndOfAnimation = false;
	private Image _image;										// Image used for animation

	
    // Use this for initialization
    void Start()
    {
		_image = GetComponent<Image>();
		StartCoroutine(frameAnimation());
    }

    /// <summary>
    /// Index 0 is skipped on the first pass. The Image's own sprite stays for the first interval,
    /// and frame 0 appears only after wrapping.
    /// </summary>
    IEnumerator frameAnimation()
    {
        int imageIndex = 0;

        while (true)
        {
			yield return new WaitForSeconds(timeBetweenFrames);

			//change the frame
			imageIndex++;
            if (imageIndex >= animationFrames.Length)
            {
                imageIndex = 0;
                // Frame 0 never appears when disabling. With 4 frames at 0.2 s, frames 1 to 3 show
                // at 0.2, 0.4 and 0.6 s, and the image hides at 0.8 s.
                if (_disableAtTheEndOfAnimation){
                    _image.enabled = false;
                    yield break;
				}
            }

            //set the next sprite in the animation
            _image.overrideSprite = animationFrames[imageIndex];
        }
    }
}
