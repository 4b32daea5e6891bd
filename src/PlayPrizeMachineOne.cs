/*
 * First prize-machine tutorial step. If the player already has three or more rolls, the step
 * completes at once. Otherwise each phase toggles the dimmer and moves the camera named
 * PrizeMachineCamera between depth 2 and depth 0, then highlights that phase's objects. A higher
 * depth makes Unity render that camera later, over the others. Completing the step lifts the
 * dimmer and starts PlayClassicMatch at phase 0.
 */
using UnityEngine;				  		
													  
internal class PlayPrizeMachineOne : TutorialStepWithHighlight
{
	public override void Setup () 
	{
		base.Setup();
		// The step calls Complete and returns, so the step is skipped without dimming or
		// highlighting anything.
		if(SingletonBase<PlayerDataManager>.Instance.PlayerData.prizeMachineRolls >= 3)
		{
			Complete();
			return;
		}
		
		_dimmer.Toggle(true);
		HighlightObjectsForPhase(TutorialSteps.Steps.PlayPrizeMachineOne, _phase);
	}

	public override void NextPhase ()
	{
		base.NextPhase();
		
		// Phase 1 branches on the roll count. With one roll, phase jumps to 3 and the camera goes
		// to depth 2. With two rolls, phase jumps to 5 and the camera depth is left as it was.
		// Otherwise phase stays 1 and the camera goes to depth 2.
		if(_phase == 1)
		{
			_dimmer.Toggle(true);
			
			if(SingletonBase<PlayerDataManager>.Instance.PlayerData.prizeMachineRolls == 1)
			{
				_phase = 3;
				GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 2;
			}
			
			if(SingletonBase<PlayerDataManager>.Instance.PlayerData.prizeMachineRolls == 2)
			{
				_phase = 5;
			}
			else
			{
				GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 2;
			}
		}
		else if(_phase == 2)
		{
			// Phases 2, 4 and 8 lift the dimmer and return the camera to depth 0. Phases 3 and 7
			// bring both back. Phases 5, 6 and 9 only re-dim.
			_dimmer.Toggle(false);
			GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 0;
		}
		else if(_phase == 3)
		{
			_dimmer.Toggle(true);
			GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 2;
		}
		else if(_phase == 4)
		{
			_dimmer.Toggle(false);
			GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 0;
		}
		else if(_phase == 5)
			_dimmer.Toggle(true);
		else if(_phase == 6)
			_dimmer.Toggle(true);
		else if(_phase == 7)
		{
			_dimmer.Toggle(true);
			GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 2;
		}
		else if(_phase == 8)
		{
			_dimmer.Toggle(false);
			GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 0;
		}
		else if(_phase == 9)
			_dimmer.Toggle(true);

		// Highlighting uses _phase after any jump, so the objects shown match the phase that was
		// reached, not the one that was incremented to.
		HighlightObjectsForPhase(TutorialSteps.Steps.PlayPrizeMachineOne, _phase);
	}

	public override void PreviousPhase ()
	{
		base.PreviousPhase();
		HighlightObjectsForPhase(TutorialSteps.Steps.PlayPrizeMachineOne, _phase);
	}

	public override void Complete ()
	{
		base.Complete();
		
		_dimmer.Toggle(false);
		TutorialSteps.GoToStep(TutorialSteps.Steps.PlayClassicMatch, 0);
	}
}
