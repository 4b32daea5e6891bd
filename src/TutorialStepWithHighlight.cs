/*
 * Shared base for tutorial steps that dim the screen and highlight objects. Setup finds the
 * dimmer. NextPhase and PreviousPhase move the phase by one and write it to PlayerPrefs under
 * "tutorialPhase". HighlightObjectsForPhase swaps the highlighted set. Complete unhighlights that
 * set and logs an analytics event. Subclasses must call base.Setup before they touch _dimmer.
 */
using UnityEngine;				  		
using System.Collections.Generic;				  
													  
internal class TutorialStepWithHighlight : ITutorialStep
{
	protected List<HighlightableTutorialObject> _highlightableObjects;	
	protected List<HighlightableTutorialObject> _currentlyHighlightedObjects = new List<HighlightableTutorialObject>();
	protected HighlightDimmer _dimmer;

	public override void Setup () 
	{
		_dimmer = Object.FindObjectOfType<HighlightDimmer>();
	}

	/// <summary>
	/// The phase is written to PlayerPrefs without calling Save. GoToStep and EndTutorial are the
	/// methods that call Save.
	/// </summary>
	public override void NextPhase ()
	{
		_phase++;
		PlayerPrefs.SetInt("tutorialPhase", _phase);
	}

	public override void PreviousPhase ()
	{
		_phase--;
		PlayerPrefs.SetInt("tutorialPhase", _phase);
	}

	public override void Complete ()
	{
		foreach (var obj in _currentlyHighlightedObjects)
		{
			obj.Unhighlight();
		}
		
		// This reads TutorialSteps.CurrentStep, so it must run while this step is still current.
		// That is why subclasses call base.Complete before GoToStep. Without a ToString override,
		// the step's type name is what gets logged.
		List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("stepName", TutorialSteps.CurrentStep.ToString()) };
		AnalyticsController.GenericAnalyticsEvent("TutorialStepCompleted", list, 1f);
	}
	
	protected void HighlightObjectsForPhase(TutorialSteps.Steps step, int phase)
	{	
		foreach (var obj in _currentlyHighlightedObjects)
		{
			obj.Unhighlight();
		}
		_currentlyHighlightedObjects.Clear();
		
		// The scene is scanned again on each call, so objects that became active since the last
		// phase are picked up.
		_highlightableObjects = new List<HighlightableTutorialObject>(Object.FindObjectsOfType<HighlightableTutorialObject>());
		foreach (var t in _highlightableObjects)
		{
			if(t.IsIncludedInPhase(step, phase))
			{
				t.HighLight();
				_currentlyHighlightedObjects.Add(t);
			}	
		}	
	}
}
