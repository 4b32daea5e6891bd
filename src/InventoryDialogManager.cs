/*
 * Drives the show and hide animations of a child inventory dialog and its optional fade screen,
 * and forwards the dialog's hide, purchase and go-to-store requests. Start finds both children and
 * wires up the dialog's events, so ContentInfo and the show and hide methods depend on Start
 * having run first. Each routine keeps _isAnimatingPopup set while its animations play. New show,
 * hide or store requests are ignored while that flag is set, and hide requests also wait for the
 * dialog's own IsAnimating. Lifecycle events are raised when every show and hide starts and when
 * it finishes.
 */
using System.Collections;
using UnityEngine;

public class InventoryDialogManager : MonoBehaviour
{
    public delegate void DoOnInventoryDialogManagerEvent();

    [SerializeField]
    private bool _isAnimatingPopup;
    [SerializeField]
    private FadeScreen _fadeScreen;
    [SerializeField]
    private InventoryDialog _inventoryDialog;
    [SerializeField]
    ContentInfoScriptable _info;

    public ContentInfoScriptable ContentInfo
    {
        get
        {
            return _info;
        }
        // Assigning also pushes the value into the dialog, so _inventoryDialog must already be
        // set, either in the inspector or by Start.
        set
        {
            _info = value;
            RefreshInventoryDialogsContentInfo();
        }
    }

    /// <summary>
    /// Each event starts with an empty handler, so raising it works even when nothing outside has
    /// subscribed.
    /// </summary>
    public event DoOnInventoryDialogManagerEvent OnShowInventoryDialogStartedEvent = delegate { };
    public event DoOnInventoryDialogManagerEvent OnHideInventoryDialogStartedEvent = delegate { };
    public event DoOnInventoryDialogManagerEvent OnShowInventoryDialogCompletedEvent = delegate { };
    public event DoOnInventoryDialogManagerEvent OnHideInventoryDialogCompletedEvent = delegate { };
    public event DoOnInventoryDialogManagerEvent OnPurchase = delegate { };

    private void Start()
    {
        // Children are searched including inactive ones, because both are switched off right
        // afterwards. The lookup replaces any reference assigned in the inspector.
        _fadeScreen = base.GetComponentInChildren<FadeScreen>(true);
        _fadeScreen.IsActive = false;

        _inventoryDialog = base.GetComponentInChildren<InventoryDialog>(true);
        _inventoryDialog.IsActive = false;

        SubscribeToInventoryDialogEvents(true);
    }
    private void OnDestroy()
    {
        // Skipped when the dialog child is already gone, because unsubscribing dereferences it.
        if (_inventoryDialog != null)
            SubscribeToInventoryDialogEvents(false);
    }

    public void ShowContentItemInfoDialog(ContentInfoScriptable info, bool useBackgroundFade = true)
    {
        // The content is updated before the animation check, so it changes even when the show
        // request itself is ignored.
        ContentInfo = info;

        if (!_isAnimatingPopup)
        {
            if (useBackgroundFade)
            {
                StartCoroutine(ShowDialogWithFadeRoutine());
            }
            else
            {
                StartCoroutine(ShowDialogRoutine());
            }
        }
    }
    private void SubscribeToInventoryDialogEvents(bool subscribe)
    {
        // Removing the handlers first makes repeated calls harmless: subscribing twice still
        // leaves one handler per event, and passing false simply leaves them removed.
        this._inventoryDialog.OnInventoryDialogHideEvent -= new InventoryDialog.DoOnInventoryDialogEvent(this.HideDialog);
        this._inventoryDialog.OnInventoryDialogPurchaseEvent -= new InventoryDialog.DoOnInventoryDialogEvent(this.PurchaseContentItemWithBolts);
        this._inventoryDialog.OnInventoryDialogHideAnGoToStoreEvent -= new InventoryDialog.DoOnInventoryDialogEvent(this.HideDialogAndGoToStore);

        if (subscribe)
        {
            this._inventoryDialog.OnInventoryDialogHideEvent += new InventoryDialog.DoOnInventoryDialogEvent(this.HideDialog);
            this._inventoryDialog.OnInventoryDialogPurchaseEvent += new InventoryDialog.DoOnInventoryDialogEvent(this.PurchaseContentItemWithBolts);
            this._inventoryDialog.OnInventoryDialogHideAnGoToStoreEvent += new InventoryDialog.DoOnInventoryDialogEvent(this.HideDialogAndGoToStore);
        }
    }
    public void HideDialog()
    {
        if (!this._isAnimatingPopup && !this._inventoryDialog.IsAnimating)
        {
            StartCoroutine(this.HideDialogRoutine());
        }
    }
    /// <summary>
    /// Reports the same condition HideDialog checks, so callers can tell whether a hide request
    /// would actually start.
    /// </summary>
    public bool CanHideDialog()
    {
        if (!this._isAnimatingPopup && !this._inventoryDialog.IsAnimating)
        {
            return true;
        }
        else
            return false;
    }

    private void PurchaseContentItemWithBolts()
    {
        // This method deducts nothing itself. It logs, raises OnPurchase and then refreshes the
        // player level, in that order, so subscribers act before the refresh.
        Debug.Log("Crafted " + ContentInfo.NameKey + ", Rarity " + ContentInfo.Rarity.ToString() + ", Itemtype " + ContentInfo.ItemType.ToString() + ", BoltPrice " + RewardValues.GetRarityBoltPrice(ContentInfo.Rarity, ContentInfo.Theme));
        
        if (OnPurchase != null)
            OnPurchase();

        SingletonBase<GameManager>.Instance.RefreshPlayerLevel();
    }
    private void HideDialogAndGoToStore()
    {
        if (!this._isAnimatingPopup && !this._inventoryDialog.IsAnimating)
        {
            StartCoroutine(this.HideDialogAndGoToStoreMenuRoutine());
        }
    }
    private void RefreshInventoryDialogsContentInfo()
    {
        this._inventoryDialog.ContentInfo = _info;
    }

    private IEnumerator ShowDialogWithFadeRoutine()
    {
        // The fade and the scale run one after the other, and each is yielded to completion, so
        // the dialog scales in only over a fully faded background.
        if (OnShowInventoryDialogStartedEvent != null)
            OnShowInventoryDialogStartedEvent();

        this._isAnimatingPopup = true;

        // Fade in
        yield return StartCoroutine(this._fadeScreen.GetFadeInAnimation());

        // Scale in
        yield return StartCoroutine(this._inventoryDialog.GetScaleInAnimation());

        this._isAnimatingPopup = false;

        if (OnShowInventoryDialogCompletedEvent != null)
            OnShowInventoryDialogCompletedEvent();

        // Advances the tutorial by one phase only once the dialog is fully shown, and only while
        // the current step is CraftVehicle.
        if (TutorialSteps.CurrentStep is CraftVehicle)
            TutorialSteps.CurrentStep.NextPhase();
    }
    private IEnumerator ShowDialogRoutine()
    {
        if (OnShowInventoryDialogStartedEvent != null)
            OnShowInventoryDialogStartedEvent();

        this._isAnimatingPopup = true;

        // Scale in
        yield return StartCoroutine(this._inventoryDialog.GetScaleInAnimation());

        this._isAnimatingPopup = false;

        if (OnShowInventoryDialogCompletedEvent != null)
            OnShowInventoryDialogCompletedEvent();

        if (TutorialSteps.CurrentStep is CraftVehicle)
            TutorialSteps.CurrentStep.NextPhase();
    }
    private IEnumerator HideDialogRoutine()
    {
        if (OnHideInventoryDialogStartedEvent != null)
            OnHideInventoryDialogStartedEvent();

        this._isAnimatingPopup = true;

        // The fade-out runs only when the fade screen is active in the hierarchy; otherwise only
        // the scale-out plays. Hiding reverses the show order by scaling out before fading out.
        if(_fadeScreen.gameObject.activeInHierarchy)
        {
            // Scale out
            yield return StartCoroutine(this._inventoryDialog.GetScaleOutAnimation());

            // Fade out
            yield return StartCoroutine(this._fadeScreen.GetFadeOutAnimation());
        }
        else
        {
            // Scale out
            yield return StartCoroutine(this._inventoryDialog.GetScaleOutAnimation());
        }

        // Cleared only after the last animation ends, so HideDialog and CanHideDialog keep
        // refusing until then.
        this._isAnimatingPopup = false;

        if (OnHideInventoryDialogCompletedEvent != null)
            OnHideInventoryDialogCompletedEvent();
    }

    private IEnumerator HideDialogAndGoToStoreMenuRoutine()
    {
        // Waits for the whole hide, including its completed event, before choosing the store
        // target and switching menus.
        yield return StartCoroutine(this.HideDialogRoutine());
        // The content is compared by NameKey against the helmet content info that
        // ResourceManagerMono returns for 999. A match selects the "normal" IAP target; anything
        // else selects the other tab.
        if (this.ContentInfo.NameKey == SingletonBase<ResourceManagerMono>.Instance.GetHelmetContentInfo(999).NameKey)
        {
            SingletonBase<GameManager>.Instance.CurrentIapTarget = "normal";
        }
        else
        {
            SingletonBase<GameManager>.Instance.CurrentIapTarget = "hotwheelsTab";
        }
        // Requires a MenuHandler on this object or one of its parents, and moves to the IAPShop
        // menu.
        base.GetComponentInParent<MenuHandler>().TransitionToNextScreen(Utils.Menus.IAPShop);
    }
}
