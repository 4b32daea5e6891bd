/*
 * Cycles through the Image components under this object, showing one at a time with a short
 * cross-fade. Every blinkTime seconds Update disables the image from the step before last,
 * advances the wrapped index and starts the new image at alpha 0. Over the first fadeTime of each
 * step the new image fades in while the previous one fades out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChildBlinker : MonoBehaviour
{   
    public float blinkTime = 0.1f;
    public float fadeTime = 0.02f;
   
    protected Image[] _images;
    
    private int _currentIndex = 0;
    private int _previousIndex = 0;
    private float _currentOpacity = 0f;
    private float _previousOpacity = 0f;
    private float _timer = 0f;

    private void Start()
    {
        _images = GetComponentsInChildren<Image>();
        if(_images == null)
        {
            return;
        }
        foreach(Image t in _images) {
            t.enabled = false;
        }
        _previousIndex = _images.Length - 1;
        _images[_currentIndex].enabled = true;
    }
    
    private void Update()
    {
        _timer -= Time.deltaTime;
        if(_timer <= 0)
        {
            _timer += blinkTime;
            _images[_previousIndex].enabled = false;
            _previousIndex = _currentIndex;
            _currentIndex++;
            if(_currentIndex >= _images.Length)
            {
                _currentIndex = 0;
            }
            
            Image image = _images[_currentIndex];
            image.enabled = true;
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        }
        // With blinkTime 0.1, fadeTime 0.02 and _timer 0.09, (0.1 - 0.09) / 0.02 gives 0.5, so
        // both images show at half alpha.
        float percentage = Mathf.Clamp((blinkTime - _timer) / fadeTime, 0f, 1f);
        
        Image tmp = _images[_currentIndex];
        tmp.color = new Color(tmp.color.r, tmp.color.g, tmp.color.b, percentage);
        
        Image tmp1 = _images[_previousIndex];
        tmp1.color = new Color(tmp1.color.r, tmp1.color.g, tmp1.color.b, 1 - percentage);
    }
}
