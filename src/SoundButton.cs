/*
 * Extends the UI Button so that state changes drive feedback. Pressing plays a down sound and
 * shifts and greys the content object. Releasing plays an up sound no sooner than 0.15 seconds of
 * real time after the press, and restores the content. DoStateTransition is the single entry
 * point: it compares each new state with _previousState, so effects fire once per change.
 * PlayButtonDownSound records the press time that PlayButtonUpSound later reads. Update copies the
 * target's layout onto a highlight transform only when one has been set up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using Utils;

public partial class SoundButton : Button, IBeginDragHandler, IEndDragHandler, IDragHandler
{

    public string onButtonDownSound;
    public string onButtonUpSound;
    public GameObject highlightImageObj;
    public GameObject postionHighlightToAnotherObj;
    public bool positionHighlightToButton = true;
    public GameObject buttonContent;
    public Vector2 contentOffset;
    public Vector2 onBtnDownHighlightOffset;
    /// <summary>
    /// Last state passed to DoStateTransition. It is used to detect a change and to tell a release
    /// (Pressed to Highlighted or Normal) from other moves.
    /// </summary>
    private SelectionState _previousState;
    /// <summary>
    /// Real time of the last press that played a down sound. With no down sound set it keeps an old
    /// value, and a press older than 0.15 s means the up sound does not wait.
    /// </summary>
    private float _downPressTime;
    private RectTransform _targetTransform;
    private RectTransform _highlightTransform;
    private Vector2 _originalContentPosition;
    /// <summary>
    /// Subtracted from the target position when placing the highlight. It is set on press and
    /// zeroed on release.
    /// </summary>
    private Vector2 _currentOffset;

    const bool DISABLE_HIGHLIGHTS = true;

    protected override void Start()
    {
        base.Start();
        // highlightImageObj is cleared before the check. The block below is therefore skipped,
        // _highlightTransform stays null, and Update and the highlight helpers do nothing.
        highlightImageObj = null;
        if (highlightImageObj != null)
        {
            _highlightTransform = highlightImageObj.GetComponent<RectTransform>();
            if (postionHighlightToAnotherObj != null)
            {
                _targetTransform = postionHighlightToAnotherObj.GetComponent<RectTransform>();
            }
            else
            {
                _targetTransform = GetComponent<RectTransform>();
            }

            UnHighlight();
        }

        if (buttonContent != null)
        {
            // Captured once here. OffsetContent and UnOffsetContent both work from this saved
            // position, not the live one.
            _originalContentPosition = buttonContent.GetComponent<RectTransform>().anchoredPosition;
        }
    }

    void Update()
    {
        if (_highlightTransform != null && positionHighlightToButton)
        {
            // Mirrors scale, anchors and position of the target each frame, so the highlight
            // tracks the button as it moves or scales.
            _highlightTransform.localScale = _targetTransform.localScale;
            _highlightTransform.anchorMin = _targetTransform.anchorMin;
            _highlightTransform.anchorMax = _targetTransform.anchorMax;
            _highlightTransform.anchoredPosition = _targetTransform.anchoredPosition - _currentOffset;
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {

        // Effects run only on a change of state, but _previousState is still updated below on
        // every call.
        if (state != _previousState)
        {
            switch (state)
            {
                case SelectionState.Pressed:
                    // Sound, animation reset and highlight offset happen only when a down sound
                    // name is set. The content offset below happens on every press.
                    if (!onButtonDownSound.Equals(string.Empty))
                    {
                        PlayButtonDownSound();
                        ResetAnimation();
                        OffsetHighlight();
                    }
                    OffsetContent();
                    break;
                case SelectionState.Highlighted:
                    // Only a move out of Pressed counts as a release, so the up sound and content
                    // reset happen once rather than on every hover.
                    if (_previousState == SelectionState.Pressed)
                    {
                        UnOffsetHighlight();
                        if (!onButtonUpSound.Equals(string.Empty))
                            StartCoroutine(PlayButtonUpSound());
                        UnOffsetContent();
                    }
                    Highlight();
                    break;
                case SelectionState.Normal:
                    if (_previousState == SelectionState.Pressed)
                    {
						UnOffsetHighlight();
						if (!onButtonUpSound.Equals(string.Empty))
							StartCoroutine(PlayButtonUpSound());	
						UnOffsetContent();
                    }
                    UnHighlight();
                    break;
                default:
                    break;
            }       
        }

        _previousState = state;
        base.DoStateTransition(state, instant);
    }

    IEnumerator PlayButtonUpSound()
    {
        float timeSinceDownPress = Time.realtimeSinceStartup - _downPressTime;
        // Keeps at least 0.15 s of real time between the down and up sounds. A release 0.05 s
        // after the press waits 0.10 s; a release after 0.2 s plays at once.
        float waitTime = 0.15f - timeSinceDownPress;

        if (waitTime > 0)
        {
            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(waitTime));
        }

        if (onButtonUpSound != null)
        {
            AudioManager.Instance.FXPlayOneShot(onButtonUpSound, true);
        }
    }

    void PlayButtonDownSound()
    {
        if (onButtonDownSound != null)
        {
            AudioManager.Instance.FXPlayOneShot(onButtonDownSound, true);
        }
        // Stored after the sound is played, so PlayButtonUpSound can measure the gap from this
        // press.
        _downPressTime = Time.realtimeSinceStartup;
    }

    void OffsetHighlight()
    {
        if (_highlightTransform != null)
        {
            _currentOffset = onBtnDownHighlightOffset;
        }
    }

    void UnOffsetHighlight()
    {
        if (_highlightTransform != null)
        {
            _currentOffset = Vector2.zero;
        }
    }

    void Highlight()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.SetActive(true);
        }
    }

    void ResetAnimation()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.GetComponent<Animator>().SetTrigger("Reset");
        }
    }

    void UnHighlight()
    {
        if (highlightImageObj != null)
        {
            highlightImageObj.SetActive(false);
        }
    }

    void OffsetContent()
    {
        if (buttonContent != null)
        {
            // Placed relative to the saved original rather than the current position, so repeated
            // presses do not accumulate. For example, an original of (10, 0) with an offset of (0,
            // -4) gives (10, -4).
            buttonContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(_originalContentPosition.x + contentOffset.x, _originalContentPosition.y + contentOffset.y);

            // Tint the sprite of content down if it exists.
            Graphic[] graphicChildren = buttonContent.GetComponents<Graphic>();
            if (graphicChildren != null)
            {
                // GetComponents reads only the Graphic components on buttonContent itself, not its
                // children. Each one is set to 70% grey with full alpha.
                for (int i = 0; i < graphicChildren.Length; i++)
                {
                    graphicChildren[i].color = new Color(0.7f, 0.7f, 0.7f, 1);
                }
            }
        }
    }

    void UnOffsetContent()
    {
        if (buttonContent != null)
        {

            buttonContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(_originalContentPosition.x, _originalContentPosition.y);

            // Bring the sprite back to its normal colour.
            Graphic[] graphicChildren = buttonContent.GetComponents<Graphic>();
            if (graphicChildren != null)
            {
                for (int i = 0; i < graphicChildren.Length; i++)
                {
                    // Resets to plain white, so any colour the graphics had before the press is
                    // not brought back.
                    graphicChildren[i].color = new Color(1f, 1f, 1f, 1.0f);
                }
            }
        }
    }

    /// <summary>
    /// Drag events reach this button and are ignored; all three handlers have empty bodies.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

}
