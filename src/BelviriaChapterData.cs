/// <summary>
/// One chapter of a world. Chapter ids are numeric and offset per difficulty: 1 and up on the
/// first, 1001 and up on the second, 10001 and up on the third.
/// </summary>
public struct BelviriaChapterData
{
	public string chapterID;
	public string chapterName;
	public string chapterDescription;
	public bool comingSoon;
	public bool purchasable;
	// Experience for a first clear, a repeated clear and a loss.
	public float xpFirst;
	public float xpRepeat;
	public float xpLose;
	public BelviriaLevelData[] levelData;

	/// <summary>
	/// An unknown id gives an empty level whose levelID is null.
	/// </summary>
	public BelviriaLevelData GetLevelData(string levelID)
	{
		if (levelData != null)
		{
			for (int i = 0; i < levelData.Length; i++)
			{
				if (levelData[i].levelID == levelID)
				{
					return levelData[i];
				}
			}
		}
		return default(BelviriaLevelData);
	}
}
