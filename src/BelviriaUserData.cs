/// <summary>
/// Holds the selected player's save record for the whole session.
/// </summary>
public class BelviriaUserData
{
	private static BelviriaSavePlayer selectedPlayerData;

	/// <summary>
	/// Creates the player record with new-player defaults; the game and level data must be loaded
	/// first. LoadPlayerData then fills it from the save.
	/// </summary>
	public void Init()
	{
		selectedPlayerData = new BelviriaSavePlayer();
		selectedPlayerData.Init();
	}

	public static BelviriaSavePlayer GetSelectedPlayerData()
	{
		return selectedPlayerData;
	}
}
