using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// String arrays in one protected preference, one entry per line.
/// </summary>
public static class BelviriaObscurePlayerPrefsX
{
	const char SEPARATOR = '\n';

	/// <summary>
	/// A missing key gives an empty array; a key holding one empty string gives one empty entry.
	/// </summary>
	public static string[] GetStringArray(string key)
	{
		if (!ObscuredPrefs.HasKey(key))
		{
			return new string[0];
		}
		return ObscuredPrefs.GetString(key).Split(SEPARATOR);
	}

	/// <summary>
	/// Entries must not hold a line break.
	/// </summary>
	public static void SetStringArray(string key, string[] values)
	{
		ObscuredPrefs.SetString(key, string.Join(SEPARATOR, values));
	}
}
