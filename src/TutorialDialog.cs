using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial popup. SetUp localizes the title and description, sets an optional sprite, stores the
/// animation flags and binds Close to the first child Button. Open calls base.Open only when the
/// open flag is set. Close either animates out or advances the queue and destroys this object.
/// CloseTutorial clears the whole queue.
/// </summary>
public class TutorialDialog : DADialog
{
	public Text Title;
	public Text Description;
	public Image DialogImage;
    private bool _UseOpenAnim;
    private bool _UseCloseAnim;
	private Button _button;

	public TutorialDialog()
	{
	}

	public void SetUp(string title, string description, Sprite dialogSprite, bool useOpenAnim = false, bool useCloseAnim = false)
	{
		if (Title != null)
		{
            Title.text = LocalizationManager.Instance.GetString(title);
		}

		if (Description != null)
		{
			Description.text = LocalizationManager.Instance.GetString(description);
		}

        // A null sprite keeps the image the prefab already has.
        if (DialogImage != null && dialogSprite != null)
        {
            DialogImage.sprite = dialogSprite;
        }
        this._UseOpenAnim = useOpenAnim;
        this._UseCloseAnim = useCloseAnim;

		_button = gameObject.GetComponentInChildren<Button>();
        _button.onClick.AddListener(delegate { Close(); });
	}

    public override void Open()
    {
        // When the flag is false, base.Open is not called at all.
        if(_UseOpenAnim)
        {
            //animate something before open
            base.Open();
        }
        else
        {
            //dont use any anim
        }
    }

	public override void Close()
	{
        if(_UseCloseAnim)
        {
            //close with close-Anim
            base.Close();
        }
        else
        {
            //next Dialog without close-Anim
            DADialogManager.Instance.NextDialog();
            Destroy(transform.gameObject);
        }
	}

    //auch ohne Button schliesen
    public void CloseTutorial()
    {
        // Unlike Close, this drops every queued dialog, so nothing is shown after this one.
        DADialogManager.Instance.EmptyQueue ();
        Destroy (transform.gameObject);
    }
}
