/*
 * Tutorial step that dims the screen and highlights the CraftVehicle objects for each phase.
 * Completing it lifts the dimmer and starts DailyChallenge at phase 0.
 */
using UnityEngine;				  		
													  
internal class CraftVehicle : TutorialStepWithHighlight
{
	public override void Setup () 
	{
		// base.Setup must run first, because it finds the dimmer toggled next.
		base.Setup();
		_dimmer.Toggle(true);
		HighlightObjectsForPhase(TutorialSteps.Steps.CraftVehicle, _phase);
	}

	public override void NextPhase () 
	{
		base.NextPhase();
		HighlightObjectsForPhase(TutorialSteps.Steps.CraftVehicle, _phase);
	}

	public override void PreviousPhase () 
	{
		base.PreviousPhase();
		HighlightObjectsForPhase(TutorialSteps.Steps.CraftVehicle, _phase);
	}

	public override void Complete () 
	{
		base.Complete();
		
		_dimmer.Toggle(false);
		TutorialSteps.GoToStep(TutorialSteps.Steps.DailyChallenge, 0);
	}
}
