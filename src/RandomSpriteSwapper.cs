using UnityEngine;

/// <summary>
/// On each enable, picks a random sprite for this renderer. When a weighted theme is active, a 30%
/// roll passes and themeSwap is set, it picks from nine themed box sprites. Otherwise it picks one
/// entry from sprites.
/// </summary>
public class RandomSpriteSwapper : MonoBehaviour
{
	public Sprite[] sprites;
	public bool themeSwap;

	void OnEnable ()
	{
		ThemeManager manager = GameManager.Instance.ThemeManager;
		// The integer roll passes for 0 to 29, which is 30 of 100 values.
		if (manager.HasTheme && manager.Theme.useWeightedTheme && Random.Range(0, 100) < 30 && themeSwap)
		{
			Sprite[] themedSprites = new Sprite[]
			{
				manager.GetThemedSprite(CalendarUIElementID.CommonCarBox),
				manager.GetThemedSprite(CalendarUIElementID.CommonHelmetBox),
				manager.GetThemedSprite(CalendarUIElementID.CommonLevelBox),
				manager.GetThemedSprite(CalendarUIElementID.RareCarBox),
				manager.GetThemedSprite(CalendarUIElementID.RareHelmetBox),
				manager.GetThemedSprite(CalendarUIElementID.RareLevelBox),
				manager.GetThemedSprite(CalendarUIElementID.LegendaryCarBox),
				manager.GetThemedSprite(CalendarUIElementID.LegandaryHelmetBox),
				manager.GetThemedSprite(CalendarUIElementID.LegandaryLevelBox)
			};
			GetComponent<SpriteRenderer>().sprite = themedSprites[Random.Range(0, themedSprites.Length)];
		}
		else if (sprites.Length > 0)
		{
			// Reached when the themed pick does not apply. An empty sprites array leaves the
			// current sprite unchanged.
			GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
		}
	}
}
