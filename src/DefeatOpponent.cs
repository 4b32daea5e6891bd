/// <summary>
/// Tutorial step whose setup, phase changes and completion do nothing.
/// </summary>
internal class DefeatOpponent : ITutorialStep
{
	public override void Setup () 
	{
		
	}

	public override void NextPhase ()
	{
		
	}

	public override void PreviousPhase ()
	{
		
	}

	public override void Complete ()
	{
		
	}
}
