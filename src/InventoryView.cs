using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory menu screen that refreshes every InventoryPageSlot child, inactive ones included,
/// before the menu is shown, and opens item popups on request. While the tutorial is on its
/// CraftVehicle step, entering this screen advances that step one phase and going back completes
/// it.
/// </summary>
public class InventoryView : MenuScreenBase
{
    protected override void Awake()
    {
	    base.Awake();

	    // A player with at least 250 bolts has the garage popup flag cleared when this screen
	    // wakes.
	    if (PlayerDataManager.Instance.PlayerData.bolts >= 250)
	    {
		    GameManager.Instance.showGaragePopup = false;    
	    }
    }

    public override void WillEnterMenu()
    {
        InventoryPageSlot[] inventoryPageSlots = GetComponentsInChildren<InventoryPageSlot>(true);

        for(int i = 0; i < inventoryPageSlots.Length; i++)
        {
	        inventoryPageSlots[i].Refresh();
        }
    }
    
    public void ShowItemInfoPopup(ContentInfoScriptable info)
    {
        Popup popUp = MenuHandlerScript.GetPopup(Utils.Popups.ItemUnlockedPopup);
        // The close handler hides this same popup; the other text arguments are passed as empty
        // strings.
        Popup.BtnDelegate closeHandler = delegate { popUp.Hide(); };
        popUp.Init(LocalizationManager.Instance.GetString(info.LocalizationKey), string.Empty, string.Empty, string.Empty, string.Empty, info.Thumb, Vector2.zero, closeHandler);
        MenuHandlerScript.ShowPopup(popUp);
    }

    public override void DidEnterMenu()
    {
	    base.DidEnterMenu();

	    StartCoroutine(DelayedTutorialAdvance());
    }

    private IEnumerator DelayedTutorialAdvance()
    {
	    // Defers the tutorial check until the end of the frame in which the menu was entered.
	    yield return new WaitForEndOfFrame();
	    
	    if(TutorialSteps.CurrentStep is CraftVehicle)
	    {
		    TutorialSteps.CurrentStep.NextPhase();
	    }

    }

    public override void TransitionToPreviousScreen()
    {
	    base.TransitionToPreviousScreen();

	    if(TutorialSteps.CurrentStep is CraftVehicle)
	    {
		    TutorialSteps.CurrentStep.Complete();
	    }
    }
}
