/*
 * Static state machine that owns the single current tutorial step. GoToStep builds a fresh step
 * object for an enum value, saves the step and phase to PlayerPrefs, sets the phase, and by
 * default runs Setup. Each step's Complete calls GoToStep or EndTutorial, which chains the steps
 * in sequence. Start resumes from the saved step and phase unless the tutorial is already marked
 * complete. EndTutorial clears the current step, saves the completion flag, and starts
 * notifications.
 */
using UnityEngine;	
public class TutorialSteps : MonoBehaviour
{
	private static ITutorialStep _currentStep;
	
	public static ITutorialStep CurrentStep
	{
		get { return _currentStep; }
	}

	public static void EndTutorial()
	{
		_currentStep = null;
		PlayerPrefs.SetInt("tutorialCompleted", 1);
		PlayerPrefs.Save();
		SingletonBase<GameManager>.Instance.InitNotifications();
	}
	
	public enum Steps
	{
		UnlockFirstCar = 0,
		DefeatOpponent = 1,
		OpenFirstReward = 2,
		PlayPrizeMachineOne = 3,
		PlayClassicMatch = 4,
		PlayPrizeMachineTwo = 5,
		CraftVehicle = 6,
		DailyChallenge = 7,
	}

	public static void GoToStep(Steps step, int phase, bool setup = true)
	{
		switch(step)
		{
		case Steps.UnlockFirstCar:
			_currentStep = new UnlockFirstCar();
			break;
		case Steps.DefeatOpponent:
			_currentStep = new DefeatOpponent();
			break;
		case Steps.OpenFirstReward:
			_currentStep = new OpenFirstReward();
			break;
		case Steps.PlayPrizeMachineOne:
			_currentStep = new PlayPrizeMachineOne();
			break;
		case Steps.PlayClassicMatch:
			_currentStep = new PlayClassicMatch();
			break;
		case Steps.PlayPrizeMachineTwo:
			_currentStep = new PlayPrizeMachineTwo();
			break;
		case Steps.CraftVehicle:
			_currentStep = new CraftVehicle();
			break;
		case Steps.DailyChallenge:
			_currentStep = new TutorialStepDailyChallenge();
			break;
		// An undefined enum value, such as a bad number cast from PlayerPrefs, clears the current
		// step and returns before anything is saved.
		default:
			_currentStep = null;
			return;
		}
		
		PlayerPrefs.SetInt("tutorialStep", (int)step);
		PlayerPrefs.SetInt("tutorialPhase", phase);
		PlayerPrefs.Save();
			
		// The phase must be set before Setup, because Setup highlights objects using _phase.
		_currentStep.SetPhase(phase);
		
		// With setup false, the step object is created and saved, but its Setup is not called.
		if(setup)
			_currentStep.Setup();

	}

	// Use this for initialization
	private void Start () 
	{
		if(!SingletonBase<PlayerDataManager>.Instance.IsTutorialCompleted())
		{
			// PlayerPrefs.GetInt returns 0 for a missing key, so a first run starts at
			// UnlockFirstCar, phase 0.
			int stepIndex = PlayerPrefs.GetInt("tutorialStep");
			int stepPhase = PlayerPrefs.GetInt("tutorialPhase");
			GoToStep((Steps)stepIndex, stepPhase);
		}
		else
		{
			SingletonBase<GameManager>.Instance.InitNotifications();
		}
	}
}
