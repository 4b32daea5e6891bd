/*
 * Cycles through child SpriteRenderers one at a time, cross-fading each into the next with alpha
 * capped at maxOpacity.
 */
using UnityEngine;

public class ChildSpriteBlinker : MonoBehaviour
{   
    public float blinkTime = 0.1f;
    public float fadeTime = 0.02f;
    public float maxOpacity = 1f;
    
    protected SpriteRenderer[] _sprites;
    
    private int _currentIndex = 0;
    private int _previousIndex = 0;
    private float _currentOpacity = 0f;
    private float _previousOpacity = 0f;
    private float _timer = 0f;

    private void Start()
    {
        _sprites = GetComponentsInChildren<SpriteRenderer>();
        if(_sprites == null)
        {
            return;
        }
        foreach(SpriteRenderer t in _sprites) {
            t.enabled = false;
        }
        // The previous index starts at the last sprite, so the first step disables a sprite that
        // is already off. That step comes on the first frame because _timer starts at 0.
        _previousIndex = _sprites.Length - 1;
        _sprites[_currentIndex].enabled = true;
    }
    
    private void Update()
    {
        _timer -= Time.deltaTime;
        if(_timer <= 0)
        {
            _timer += blinkTime;
            _sprites[_previousIndex].enabled = false;
            _previousIndex = _currentIndex;
            _currentIndex++;
            if(_currentIndex >= _sprites.Length)
            {
                _currentIndex = 0;
            }
            
            SpriteRenderer image = _sprites[_currentIndex];
            image.enabled = true;
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        }
        // The fade fraction is scaled so the two alphas always sum to maxOpacity. With maxOpacity
        // 0.5 and half the fade elapsed, the new sprite gets 0.25 and the old one 0.25.
        float percentage = Mathf.Clamp((blinkTime - _timer) / fadeTime, 0f, 1f) * maxOpacity;
        
        SpriteRenderer tmp = _sprites[_currentIndex];
        tmp.color = new Color(tmp.color.r, tmp.color.g, tmp.color.b, percentage);
        
        SpriteRenderer tmp1 = _sprites[_previousIndex];
        tmp1.color = new Color(tmp1.color.r, tmp1.color.g, tmp1.color.b, maxOpacity - percentage);
    }
}
