/*
 * Tutorial step that highlights the PlayClassicMatch objects for each phase. When NextPhase
 * reaches phase 4, it completes and switches to PlayPrizeMachineTwo at phase 0 without running
 * that step's Setup.
 */
using UnityEngine;				  		
													  
internal class PlayClassicMatch : TutorialStepWithHighlight
{
	public override void Setup ()
	{
		base.Setup();
		_dimmer.Toggle(true);
		HighlightObjectsForPhase(TutorialSteps.Steps.PlayClassicMatch, _phase);
	}

	public override void NextPhase ()
	{
		base.NextPhase();
		HighlightObjectsForPhase(TutorialSteps.Steps.PlayClassicMatch, _phase);
		
		if(_phase >= 4)
			Complete();
	}

	public override void Complete ()
	{
		base.Complete();
		TutorialSteps.GoToStep(TutorialSteps.Steps.PlayPrizeMachineTwo, 0, false);
	}
}
