/*
 * On Start, assigns the attached Image the sprite whose region matches the player's region. If
 * none matches, the image keeps its current sprite. If several match, the last one in the array
 * wins.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class RegionImage : MonoBehaviour
{
    [SerializeField]
    private RegionalSprite[] _regionImages;

    private void Start()
    {
        if (_regionImages != null)
        {
            CountryCodes region = SingletonBase<GameManager>.Instance.PlayerRegion;
            Image image = GetComponent<Image>();

            for(int i=0;i<_regionImages.Length;i++)
            {
                if (_regionImages[i].Region == region)
                {
                    image.sprite = _regionImages[i].Sprite;
                }
            }
        }
    }
}
