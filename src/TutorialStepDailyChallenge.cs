/*
 * Daily-challenge tutorial step and the last step in the chain. Both its Setup and its Complete
 * can end the whole tutorial.
 */
using UnityEngine;				  		
													  
internal class TutorialStepDailyChallenge : TutorialStepWithHighlight
{
	public override void Setup () 
	{
		base.Setup();
		
		// A player below level 1 skips this step entirely. The tutorial ends without highlighting,
		// and no completion analytics event is sent, because base.Complete is not called on this
		// path.
		if(SingletonBase<GameManager>.Instance.PlayerLevel < 1)
		{
			_dimmer.Toggle(false);
			TutorialSteps.EndTutorial();
		}
		else
		{
			_dimmer.Toggle(true);
			HighlightObjectsForPhase(TutorialSteps.Steps.DailyChallenge, _phase);
		}
	}

	public override void NextPhase () 
	{
		base.NextPhase();
		HighlightObjectsForPhase(TutorialSteps.Steps.DailyChallenge, _phase);
	}

	public override void Complete () 
	{
		base.Complete();
		
		_dimmer.Toggle(false);
		TutorialSteps.EndTutorial();
	}
}
