/// <summary>
/// Build switches. DeveloperMode grants the fake test data on load, so it stays off.
/// </summary>
public static class BelviriaGameConfig
{
	public static bool DeveloperMode = false;
}
