/*
 * Animates a UI element's size and z rotation from two curves read against game time, each mapping
 * the curve value into its min-max range.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class LogoAnimation : MonoBehaviour
{
    public float maxScale = 1f;
    public float minScale = 0.3f;
    public float scaleSpeed = 0.5f;
    public float minRotation = -10f;
    public float maxRotation = 10f;
    public float rotationSpeed = 0.15f;
    public AnimationCurve scaleEasing;
    public AnimationCurve rotationEasing;
    private RectTransform _transform;
    private Image _image;
    private Vector2 _origSize;

    private void Awake()
    {
        _transform = GetComponent<RectTransform>();
        _image = GetComponent<Image>();
        _origSize = _transform.rect.size;
    }
    
    void Update()
    {
        // A curve value of 0.5 with the defaults gives 0.3 + 0.5 * 0.7 = 0.65 times the original
        // rect size.
        float scale = scaleEasing.Evaluate(Time.time * scaleSpeed) * (maxScale - minScale) + minScale;
        float rotation = rotationEasing.Evaluate(Time.time * rotationSpeed) * (maxRotation - minRotation) + minRotation;
        _transform.sizeDelta = _origSize * scale;
        // Sets the rotation absolutely, replacing any other rotation each frame.
        _transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
    }
}
