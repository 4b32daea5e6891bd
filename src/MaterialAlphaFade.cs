/*
 * Pulses the material's alpha between minAlpha and 1, one sweep per fadeDuration seconds of game
 * time.
 */
using UnityEngine;

public class MaterialAlphaFade : MonoBehaviour
{
    public float minAlpha;
    public float fadeDuration = 1f;
    private Renderer _renderer;
    private Material _material;
    private float _alpha;

    void Awake()
    {
        _renderer = GetComponent<Renderer>();
        // Reading .material gives this renderer its own material instance, so other renderers
        // sharing the original are not affected.
        _material = _renderer.material;
    }

    void Update()
    {
        float lerpPercentage = Mathf.PingPong(Time.time, fadeDuration) / fadeDuration;
        _alpha = Mathf.Lerp(minAlpha, 1f, lerpPercentage);
        Color color = _material.color;
        _material.color = new Color(color.r, color.g, color.b, _alpha);
    }
}
