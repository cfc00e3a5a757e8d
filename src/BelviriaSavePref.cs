using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The save's protected preferences, kept through ObscuredPrefs. Each value keeps the type it was
/// saved with, so a key is loaded with the matching Load form.
/// </summary>
public static class BelviriaSavePref
{
	public static void Save(string key, int value)
	{
		ObscuredPrefs.SetInt(key, value);
	}

	/// <summary>
	/// Floats are saved with isFloat set; without it the value is kept as a whole int.
	/// </summary>
	public static void Save(string key, float value, bool isFloat)
	{
		if (isFloat)
			ObscuredPrefs.SetFloat(key, value);
		else
			ObscuredPrefs.SetInt(key, (int)value);
	}

	public static void Save(string key, string value)
	{
		ObscuredPrefs.SetString(key, value);
	}

	public static void Save(string key, bool value)
	{
		ObscuredPrefs.SetBool(key, value);
	}

	public static bool HasKey(string key)
	{
		return ObscuredPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		ObscuredPrefs.DeleteKey(key);
	}

	public static int LoadInt(string key)
	{
		return ObscuredPrefs.GetInt(key);
	}

	public static float LoadFloat(string key)
	{
		return ObscuredPrefs.GetFloat(key);
	}

	public static string LoadString(string key)
	{
		return ObscuredPrefs.GetString(key);
	}

	public static bool LoadBool(string key)
	{
		return ObscuredPrefs.GetBool(key);
	}
}
