/*
 * Radio button tied to one level theme of an InventoryScrollView. Clicking it scrolls the view to
 * its theme, and the view's category-change event toggles it to match the theme in view. During
 * setup it destroys itself if its theme is restricted. It also does so for the HotWheels theme
 * while that event is inactive and none of its content is owned; such a button never registers
 * with its controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryRadioButton : IconRadioButton
{
    public InventoryScrollView scrollView = null;

    public Utils.LevelTheme theme;

    public override void InitRadioButton(int ID)
    {
        bool restricted = SingletonBase<ResourceManagerMono>.Instance.IsRestrictedTheme(theme);

        if (!DriveAheadStoreAssets.IsHotwheelsEventActive() && !DriveAheadStoreAssets.OwnSomeHotwheelsContent() && theme == Utils.LevelTheme.HotWheels)
        {
            SubscribeToCollection(false);
            Destroy(gameObject);
        }
        else if (restricted == true)
        {
            SubscribeToCollection(false);
            Destroy(gameObject);
        }
        else
        {
            base.InitRadioButton(ID);
            SubscribeToCollection(true);
        }
        
    }

    public override void OnRadioButtonClick()
    {
        base.OnRadioButtonClick();

        if (scrollView.HasTheme(theme))
        {
            scrollView.ScrollTo(theme);
        }
    }

    void SubscribeToCollection(bool subscribe)
    {
        // Removing first keeps the handler from being added twice, since SetScrollView and
        // InitRadioButton both subscribe.
        scrollView.OnCategoryChange -= OnCategoryChange;

        if (subscribe)
        {
            scrollView.OnCategoryChange += OnCategoryChange;
        }

    }

    public void SetScrollView(InventoryScrollView targetScrollView)
    {
        scrollView = targetScrollView;
        SubscribeToCollection(true);
    }

    void OnDestroy()
    {
        SubscribeToCollection(false);
    }

    void OnCategoryChange(Utils.LevelTheme currentTheme)
    {
        if (currentTheme == theme)
        {
            // This sets the state directly, not through RadioButtonController.
            IsToggled = true;
        }
        else
        {
            IsToggled = false;
        }
    }
}
