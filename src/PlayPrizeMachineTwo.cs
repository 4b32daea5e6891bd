/*
 * Second prize-machine tutorial step. If the player already has four or more rolls, it completes
 * at once and starts CraftVehicle at phase 0. Each phase alternates the dimmer and the
 * PrizeMachineCamera depth between 2 and 0, then highlights that phase's objects.
 */
using UnityEngine;				  		
													  
internal class PlayPrizeMachineTwo : TutorialStepWithHighlight
{
	public override void Setup ()
	{
		base.Setup();
		
		// The step calls Complete and returns, so the step is skipped without dimming or
		// highlighting anything.
		if(SingletonBase<PlayerDataManager>.Instance.PlayerData.prizeMachineRolls >= 4)
		{
			Complete();
			return;
		}
		
		_dimmer.Toggle(true);
		HighlightObjectsForPhase(TutorialSteps.Steps.PlayPrizeMachineTwo, _phase);
	}

	public override void NextPhase ()
	{
		base.NextPhase();
		
		if(_phase == 1)
		{
			_dimmer.Toggle(true);
			GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 2;
		}
		else if(_phase == 2)
		{
			_dimmer.Toggle(false);
			GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 0;
		}
		else if(_phase == 3) //Second machine
		{
			if(SingletonBase<PlayerDataManager>.Instance.PlayerData.prizeMachineRolls < 4)
			{
				_dimmer.Toggle(true);
				GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 2;
			}
			else //Player already won the prize, going to last phase to close machine
			{
				_dimmer.Toggle(true);
				// Jumping to 5 skips phase 4, which would lift the dimmer. The camera keeps
				// whatever depth phase 2 gave it.
				_phase = 5;
			}
		}
		else if(_phase == 4)
		{
			_dimmer.Toggle(false);
			GameObject.Find("PrizeMachineCamera").GetComponent<Camera>().depth = 0;
		}
		else if(_phase == 5)
		{
			_dimmer.Toggle(true);
		}
		
		HighlightObjectsForPhase(TutorialSteps.Steps.PlayPrizeMachineTwo, _phase);
	}

	public override void Complete ()
	{
		base.Complete();
		
		_dimmer.Toggle(false);
		TutorialSteps.GoToStep(TutorialSteps.Steps.CraftVehicle, 0);
	}
}
