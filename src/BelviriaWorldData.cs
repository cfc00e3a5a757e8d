/// <summary>
/// One difficulty's chapters, read from its level XML. worldID is the difficulty index plus one.
/// </summary>
public struct BelviriaWorldData
{
	public string worldID;
	public string worldName;
	public string worldDescription;
	public BelviriaChapterData[] chapterData;

	/// <summary>
	/// An unknown id gives an empty chapter whose chapterID is null, which callers test with
	/// string.IsNullOrEmpty.
	/// </summary>
	public BelviriaChapterData GetChapterData(string chapterID)
	{
		if (chapterData != null)
		{
			for (int i = 0; i < chapterData.Length; i++)
			{
				if (chapterData[i].chapterID == chapterID)
				{
					return chapterData[i];
				}
			}
		}
		return default(BelviriaChapterData);
	}
}
