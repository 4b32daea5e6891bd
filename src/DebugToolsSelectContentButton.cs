/*
 * Makes a button ask the parent DebugToolsBehaviour to add or remove all content items of
 * itemType, depending on the serialized action.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DebugToolsSelectContentButton : MonoBehaviour
{
    public QuameLio.DebugToolsContentItemType itemType;

    [SerializeField] ButtonAction _buttonAction;


    // Use this for initialization
    void Start()
    {
        Button b = GetComponent<Button>();
        // The parent is found once at Start and captured by the click lambda.
        DebugToolsBehaviour debugTools = GetComponentInParent<DebugToolsBehaviour>();
        // Only Deselect removes; Select, the enum's default value, adds.
        if (_buttonAction == ButtonAction.Deselect)
        {
            b.onClick.AddListener(() =>
            {
                debugTools.RemoveAllContentItems(itemType);
            });
        }
        else
        {
            b.onClick.AddListener(() =>
            {
                debugTools.AddAllContentItems(itemType);
            });
        }
    }


    private enum ButtonAction
    {
        Select,
        Deselect
    }


}
