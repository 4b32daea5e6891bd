/*
 * Tutorial step whose setup, completion and phase handlers are all empty.
 */
using UnityEngine;				  		
													  
internal class OpenFirstReward : ITutorialStep
{
	public override void Setup () 
	{
		
	}

	public override void Complete ()
	{
		
	}

	public override void NextPhase ()
	{
		
	}

	public override void PreviousPhase ()
	{
		
	}
}
