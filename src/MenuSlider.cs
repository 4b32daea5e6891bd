/*
 * Slide-out menu whose Animator Toggle switches between Show and Hide with a cog sound. Content
 * updates hide or show three buttons and swap the animator controller, and the controller captured
 * in Start is restored on quit or destroy.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MenuSlider : MonoBehaviour {
    /// <summary>
    /// Set once Start has captured the original controller, so quit and destroy only restore a
    /// controller that was actually saved.
    /// </summary>
    bool _sub=false;
    bool _visible=false;
    public GameObject facebookButton;
    public GameObject everyplayButton;
    public GameObject MoreGamesButton;
    Animator _myAnimator;
    public AnimatorOverrideController overrideController;
    RuntimeAnimatorController _old;
    // Use this for initialization
    void Start () {
        _myAnimator=GetComponent<Animator>();
        _old = _myAnimator.runtimeAnimatorController;
        _sub=true;
    }
    public void Toggle() {
        if (_visible) {
            _myAnimator.SetTrigger("Hide");
            _visible=false;
        } else {
            _myAnimator.SetTrigger("Show");
            _visible=true;
        }
        AudioManager.Instance.FXPlayOneShot("CogWheel");
    }
	
    public void onContentManagerUpdate(bool normalContentEnabled,bool adsEnabled) {
        // no more buttons
        if(!normalContentEnabled) {
            facebookButton.SetActive(false);
            everyplayButton.SetActive(false);
            MoreGamesButton.SetActive(false);
            // Disabled content swaps in the override controller; the else branch puts back the one
            // saved in Start.
            this._myAnimator.runtimeAnimatorController=overrideController;
        } else {
            facebookButton.SetActive(true);
            everyplayButton.SetActive(true);
            MoreGamesButton.SetActive(true);
            this._myAnimator.runtimeAnimatorController=_old;
        }
    }
    void OnApplicationQuit() {
        if (_sub) {
            this._myAnimator.runtimeAnimatorController=_old;
            _sub=false;
        }
    }
    void OnDestroy() {
        if (_sub) {
            this._myAnimator.runtimeAnimatorController=_old;
        _sub=false;
        }

    }
}
