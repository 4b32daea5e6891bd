/// <summary>
/// Base for tutorial steps: four lifecycle hooks plus a current phase number that subclasses read
/// and change.
/// </summary>
public abstract class ITutorialStep
{	
	public abstract void Setup();
	public abstract void NextPhase();
	public abstract void PreviousPhase();
	public abstract void Complete();
	
	protected int _phase;

	public void SetPhase(int phase)
	{
		_phase = phase;
	}
	
	public int GetPhase()
	{
		return _phase;
	}
}
