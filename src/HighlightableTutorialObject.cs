/*
 * Marks a UI object to be lifted above the tutorial dimmer for chosen step and phase pairs. Awake
 * records whether the object already had a Canvas and a GraphicRaycaster, and saves the Canvas's
 * sorting settings. HighLight adds whichever of those components is missing, forces the Canvas
 * onto the UI layer at a high order, and shows an optional extra object. Unhighlight destroys only
 * the components that HighLight added and restores the saved sorting. The _highlighed flag makes
 * repeated HighLight or Unhighlight calls return early.
 */
using UnityEngine;
					
public class HighlightableTutorialObject : MonoBehaviour 
{	
	/// <summary>
	/// These two arrays are parallel: entry i pairs _highlightSteps[i] with _highlightPhases[i].
	/// For example, steps {CraftVehicle, CraftVehicle} with phases {0, 2} highlight the object in
	/// phases 0 and 2 of that step.
	/// </summary>
	[SerializeField] private TutorialSteps.Steps[] _highlightSteps;
	[SerializeField] private int[] _highlightPhases;
	[SerializeField] private GameObject _highlightObject;
	
	private Canvas _c; 
	private UnityEngine.UI.GraphicRaycaster _raycaster;
	
	private bool _originallyHadCanvas;
	private bool _originallyHadGraphicRaycaster;
	private int _originalSortingOrder;
	private bool _originalOverrideSetting;
	private string _originalSortingLayerName;
	
	private bool _highlighed = false;
	
	private void Awake()
	{	
		if(_highlightSteps.Length != _highlightPhases.Length)
			Debug.LogError("Unmatching arrays of highlight steps and highlight phases in HighlightableTutorialObject "+gameObject.name);
		
		_c = GetComponent<Canvas>();
		if(_c != null)
		{
			_originallyHadCanvas = true;
			_originalSortingOrder = _c.sortingOrder;
			_originalSortingLayerName = _c.sortingLayerName;
			_originalOverrideSetting = _c.overrideSorting;
		}
			
		_raycaster = GetComponent<UnityEngine.UI.GraphicRaycaster>();
		if(_raycaster != null)
			_originallyHadGraphicRaycaster = true;
	}
	
	/// <summary>
	/// Matches the step regardless of phase, and does not need the two arrays to have equal
	/// lengths.
	/// </summary>
	public bool IsIncludedInStep(TutorialSteps.Steps step)
	{
		for (int i = 0; i < _highlightSteps.Length; i++) 
		{
			if(_highlightSteps[i] == step)
				return true;
		}
		return false;
	}
	
	public bool IsIncludedInPhase(TutorialSteps.Steps step, int phase)
	{
		// Because the two arrays are paired by index, a length mismatch means no pair is trusted
		// and the object is never reported as included.
		if(_highlightSteps.Length != _highlightPhases.Length)
		{
			Debug.LogError("Unmatching arrays of highlight steps and highlight phases in HighlightableTutorialObject "+gameObject.name);
			return false;
		}
		
		for (int i = 0; i < _highlightSteps.Length; i++) 
		{
			if(_highlightSteps[i] == step && _highlightPhases[i] == phase)
				return true;
		}
		
		return false;
	}
	
	public void HighLight()
	{
		if(_highlighed)
			return;
		
		if(_c == null)
			_c = gameObject.AddComponent<Canvas>();
		// An override-sorting Canvas draws by its own order, so 30001 puts this object above
		// UI-layer canvases with lower orders.
		_c.overrideSorting = true;
		_c.sortingLayerName = "UI";
		_c.sortingOrder = 30001;
		
		// A separate Canvas needs its own GraphicRaycaster for its graphics to keep receiving
		// clicks.
		if(_raycaster == null)
			_raycaster = gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
			
		if(_highlightObject != null)
			_highlightObject.SetActive(true);
		
		_highlighed = true;
	}
	
	public void Unhighlight()
	{
		
		if(!_highlighed)
			return;
		
		// Only components created by HighLight are destroyed. A Canvas that was already present
		// keeps existing and gets its recorded sorting values back.
		if(!_originallyHadGraphicRaycaster)
			DestroyImmediate(_raycaster);
		
		if(_originallyHadCanvas)
		{
			_c.overrideSorting = _originalOverrideSetting;
			_c.sortingLayerName = _originalSortingLayerName;
			_c.sortingOrder = _originalSortingOrder;
		}
		else
			DestroyImmediate(_c);
		
		if(_highlightObject != null)
			_highlightObject.SetActive(false);
		
		_highlighed = false;
	}
	
	/// <summary>
	/// Lets a UI event on this object advance the active tutorial step. It does nothing when no
	/// step is active.
	/// </summary>
	public void TutorialPhaseCompleted()
	{
		if(TutorialSteps.CurrentStep != null)
			TutorialSteps.CurrentStep.NextPhase();
	}
}
