using Serializer;
using Xunit;

public class PopupShowSequenceTests
{
	[Fact]
	public void ShowsAfterEachIntervalAndRepeatsTheLast()
	{
		var sequence = new PopupShowSequence();
		int[] intervals = { 1, 3, 5 };
		var shown = new System.Collections.Generic.List<int>();
		for (int session = 1; session <= 15; session++)
			if (sequence.NeedsToBeShownThisSession(session, intervals)) shown.Add(session);

		Assert.Equal(new[] { 1, 4, 9, 14 }, shown);
	}

	[Fact]
	public void EmptyOrNonPositiveLastIntervalTurnsThePopupOff()
	{
		var sequence = new PopupShowSequence();
		Assert.False(sequence.NeedsToBeShownThisSession(100, new int[0]));
		Assert.False(sequence.NeedsToBeShownThisSession(100, new[] { 1, 0 }));
	}
}
