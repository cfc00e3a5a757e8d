using System;
using System.Xml;

/// <summary>
/// Game constants, the level database read from the level XML, and the selection carried
/// between scenes.
/// </summary>
public static class BelviriaGameData
{
	#region Constants
	public const string GAME_VERSION_CODE = "1.4.0";
	// Saved with every save; the loaders read the newer fields only from 1.4 on.
	public const float GAME_VERSION = 1.4f;

	// Seconds.
	public const float ENERGY_RECHARGE_TIME = 300f;
	public const float BLACKMARKET_REFRESH_TIME = 21600f;
	public const float MAILBOX_EXPIRY_TIME = 604800f;
	public const float VIP_REGULER_TIME = 2592000f;
	public const float VIP_SUPER_TIME = 2592000f;

	public const int MAX_ENERGY = 5;
	public const int INVITE_FRIEND_COIN_BONUS = 100;
	public const int MAX_EQUIPMENT_UPGRADE_LEVEL = 10;
	public const int STARTING_INVENTORY_SLOT = 50;
	public const int STARTING_VILLAGER_COUNT = 2;
	public const int TOTAL_FORMATION_INDEX = 3;
	public const int TOTAL_HERO_SLOT = 3;
	#endregion

	#region Flags and scene state
	public static bool showLogs = false;
	public static bool dailyRewardsHasBeenShowedUp = false;
	public static bool fromGameplay = false;
	public static bool fromMapSelection = false;
	public static bool rateButtonTriggered = false;

	public static HGC.LevelDifficulty currentLevelDifficulty = HGC.LevelDifficulty.EASY;
	public static HGC.LevelDifficulty nextSelectedLevelDifficulty = HGC.LevelDifficulty.EASY;
	public static BelviriaChapterData currentSelectedChapterData;
	public static BelviriaChapterData nextSelectedChapterData;
	public static BelviriaLevelData currentSelectedLevelData;
	public static BelviriaLevelData nextSelectedLevelData;
	public static float lastGameObtainedXP = 0f;
	#endregion

	/// <summary>
	/// One world per difficulty, indexed by the difficulty value.
	/// </summary>
	public static BelviriaWorldData[] allWorldData;

	/// <summary>
	/// Reads one difficulty's level XML into allWorldData, replacing what that difficulty held:
	/// World (name, description) > Chapter > Level with its Goal, Grid, Tiles, Obstacles and
	/// Loot children. Every attribute must be present. Loot items are looked up in the game
	/// database, which must be loaded first.
	/// </summary>
	public static void InitGameLevelData(string xml, HGC.LevelDifficulty difficulty)
	{
		if (allWorldData == null)
		{
			allWorldData = new BelviriaWorldData[Enum.GetValues(typeof(HGC.LevelDifficulty)).Length];
		}

		BelviriaXML xmlDoc = new BelviriaXML(xml);
		BelviriaXMLNode worldNode = new BelviriaXMLNode(xmlDoc.SelectNodes("World")[0]);

		BelviriaWorldData world = new BelviriaWorldData();
		world.worldID = ((int)difficulty + 1).ToString();
		world.worldName = worldNode.GetAttributes("name");
		world.worldDescription = worldNode.GetAttributes("description");

		XmlNodeList chapterNodes = worldNode.SelectNodes("Chapter");
		world.chapterData = new BelviriaChapterData[chapterNodes.Count];
		for (int c = 0; c < chapterNodes.Count; c++)
		{
			BelviriaXMLNode chapterNode = new BelviriaXMLNode(chapterNodes[c]);
			BelviriaChapterData chapter = new BelviriaChapterData();
			chapter.chapterID = chapterNode.GetAttributes("id");
			chapter.chapterName = chapterNode.GetAttributes("name");
			chapter.chapterDescription = chapterNode.GetAttributes("description");
			chapter.comingSoon = bool.Parse(chapterNode.GetAttributes("comingSoon"));
			chapter.purchasable = bool.Parse(chapterNode.GetAttributes("purchasable"));
			chapter.xpFirst = float.Parse(chapterNode.GetAttributes("xpFirst"));
			chapter.xpRepeat = float.Parse(chapterNode.GetAttributes("xpRepeat"));
			chapter.xpLose = float.Parse(chapterNode.GetAttributes("xpLose"));

			XmlNodeList levelNodes = chapterNode.SelectNodes("Level");
			chapter.levelData = new BelviriaLevelData[levelNodes.Count];
			for (int l = 0; l < levelNodes.Count; l++)
			{
				chapter.levelData[l] = ReadLevel(new BelviriaXMLNode(levelNodes[l]));
			}
			world.chapterData[c] = chapter;
		}

		allWorldData[(int)difficulty] = world;
	}

	static BelviriaLevelData ReadLevel(BelviriaXMLNode levelNode)
	{
		BelviriaLevelData level = new BelviriaLevelData();
		level.levelID = levelNode.GetAttributes("id");
		level.totalMove = int.Parse(levelNode.GetAttributes("totalMove"));
		level.totalSpawnRandomTile = int.Parse(levelNode.GetAttributes("totalSpawnRandomTile"));
		level.spawnMode = (HGC.LevelSpawnMode)Enum.Parse(typeof(HGC.LevelSpawnMode), levelNode.GetAttributes("spawnMode"));
		level.minSpawnModeSequence = int.Parse(levelNode.GetAttributes("minSpawnModeSequence"));
		level.maxSpawnModeSequence = int.Parse(levelNode.GetAttributes("maxSpawnModeSequence"));
		level.starScores = Array.ConvertAll(levelNode.GetAttributes("starScores").Split(','), int.Parse);

		BelviriaXMLNode goalNode = new BelviriaXMLNode(levelNode.SelectNodes("Goal")[0]);
		level.goalData.goalType = (HGC.GoalType)Enum.Parse(typeof(HGC.GoalType), goalNode.GetAttributes("type"));
		level.goalData.obstacleType = (HGC.LevelObstacle)Enum.Parse(typeof(HGC.LevelObstacle), goalNode.GetAttributes("obstacle"));
		level.goalData.tileValue = int.Parse(goalNode.GetAttributes("tileValue"));
		level.goalData.count = int.Parse(goalNode.GetAttributes("count"));

		level.mapGridData = new BelviriaXMLNode(levelNode.SelectNodes("Grid")[0]).Value.Trim();
		level.mapTileData = new BelviriaXMLNode(levelNode.SelectNodes("Tiles")[0]).Value.Trim();
		level.mapObstacleData = new BelviriaXMLNode(levelNode.SelectNodes("Obstacles")[0]).Value.Trim();

		XmlNodeList lootNodes = levelNode.SelectNodes("Loot");
		level.loots = new BelviriaMaterialLootsData[lootNodes.Count];
		for (int i = 0; i < lootNodes.Count; i++)
		{
			BelviriaXMLNode lootNode = new BelviriaXMLNode(lootNodes[i]);
			BelviriaMaterialLootsData loot = new BelviriaMaterialLootsData();
			loot.item = SOGameDatabase.core.GetItemData(lootNode.GetAttributes("item"));
			loot.quantity = int.Parse(lootNode.GetAttributes("quantity"));
			loot.percentage = int.Parse(lootNode.GetAttributes("percentage"));
			loot.randomizeValue = bool.Parse(lootNode.GetAttributes("randomizeValue"));
			level.loots[i] = loot;
		}
		return level;
	}

	public static BelviriaWorldData GetWorldData(HGC.LevelDifficulty difficulty)
	{
		return allWorldData[(int)difficulty];
	}

	/// <summary>
	/// Diamonds to finish a wait now: one per started five minutes, so 0 s costs nothing and
	/// 301 s costs 2.
	/// </summary>
	public static int GetDiamondPriceBasedOnTime(float remainingSeconds)
	{
		return (remainingSeconds > 0f) ? (int)Math.Ceiling(remainingSeconds / 300f) : 0;
	}

	/// <summary>
	/// Experience a hero needs to reach the given level.
	/// </summary>
	public static int GetEXPToLevel(int level)
	{
		return 50 * level * level;
	}

	/// <summary>
	/// Experience the player needs to reach the given level.
	/// </summary>
	public static int GetEXPToLevelPlayer(int level)
	{
		return 100 * level;
	}

	/// <summary>
	/// The chapter number as shown, without the difficulty offset: "1001" and "10001" show as "1".
	/// </summary>
	public static string GetOptimizedChapterIDDisplay(string chapterID)
	{
		int id = int.Parse(chapterID);
		if (id > 10000)
			id -= 10000;
		else if (id > 1000)
			id -= 1000;
		return id.ToString();
	}
}
