/*
 * Wraps the slot's required Image. Setting the thumbnail resets it to the sprite's native size,
 * and sizing scales that native pixel rect by a factor.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SlotThumbBehavior : MonoBehaviour 
{
	public Sprite ThumbImage
	{
		get{return this.GetComponent<Image>().sprite;}
		set
		{
			Image image = this.GetComponent<Image>();
			image.sprite = value;
			image.SetNativeSize();
		}
	}

	public void SetThumbImageSize(Vector2 size)
	{
		RectTransform thisRT = this.GetComponent<RectTransform>();
		Sprite sprite = this.GetComponent<Image>().sprite;
		// A 100×80 sprite with factor 1.15 gets a sizeDelta of 115×92.
		thisRT.sizeDelta = new Vector2(size.x * sprite.rect.width, size.y * sprite.rect.height);
	}

	public void SetThumbImageColor(Color color)
	{
		this.GetComponent<Image>().color = color;
	}

	public Color GetThumbColor()
	{
		return this.GetComponent<Image>().color;
	}
}
