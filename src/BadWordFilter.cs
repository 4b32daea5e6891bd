/// <summary>
/// Flags nicknames that contain a word from a small built-in list of offensive words, in any
/// letter case and anywhere in the text.
/// </summary>
public class BadWordFilter
{
	private static readonly string[] BadWords =
	{
		"fuck", "shit", "cunt", "bitch", "asshole", "bastard", "wanker", "dickhead", "whore", "porn"
	};

	public bool IsBadWord(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		string lower = text.ToLowerInvariant();
		for (int i = 0; i < BadWords.Length; i++)
		{
			if (lower.Contains(BadWords[i]))
			{
				return true;
			}
		}
		return false;
	}
}
