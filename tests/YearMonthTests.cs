using System.Collections.Generic;
using Xunit;

public class YearMonthTests
{
	[Fact]
	public void IsADictionaryKeyByValue()
	{
		var chests = new Dictionary<YearMonth, int> { { new YearMonth(2020, 3), 7 } };

		Assert.Equal(7, chests[new YearMonth(2020, 3)]);
		Assert.False(chests.ContainsKey(new YearMonth(2021, 3)));
		Assert.True(new YearMonth(2020, 3) == new YearMonth(2020, 3));
		Assert.True(new YearMonth(2020, 3) != null);
	}
}
