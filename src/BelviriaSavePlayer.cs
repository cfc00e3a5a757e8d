/*
 * Holds one player's whole game state and moves it between memory and two stores. The state covers
 * currencies, energy, characters, inventory, buildings, level progress, achievements, mailbox,
 * crafting, daily rewards, black market, ad timers and spin-wheel timers. One store is individual
 * keys written through BelviriaSavePref and BelviriaObscurePlayerPrefsX; the other is a single
 * ordered byte stream built with BelviriaByteSerializer. Init fills defaults from the
 * SOGameDatabase and BelviriaGameData catalogs, and either LoadPlayerData overload then overwrites
 * those arrays in place, so Init must run first. Records are flattened into strings split by ',',
 * '=', '~', '^' or '-', with most booleans written as 1 or 2. Timed features keep a remaining time
 * plus an encoded stamp, and on load the time passed since that stamp is subtracted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Arrays such as characterDatas, worldSaveData, achievementSaveData and buildingAuthoritySaveData
/// are built in the same order as their catalog arrays in SOGameDatabase.core or BelviriaGameData.
/// Entry a here therefore describes catalog entry a, and many methods index both arrays with the
/// same a.
/// </summary>
public class BelviriaSavePlayer
{
	//Player Data
	public int slotIndex = 0;
	/// <summary>
	/// ObscuredInt and ObscuredFloat come from the anti-cheat library and keep the value obscured
	/// in memory. They convert implicitly to and from int and float, which is why ordinary
	/// arithmetic, comparisons and serializer calls work on these fields.
	/// </summary>
	public ObscuredInt level = 1;
	public ObscuredInt exp = 0;
	public string playerName;
	public string curSelectedChapter;
	/// <summary>
	/// These initializers are replaced by SetInitialData for a new profile, which sets golds to 0
	/// rather than 100.
	/// </summary>
	public ObscuredFloat golds = 100.0F;
	public ObscuredFloat diamonds = 2.0F;
	public ObscuredFloat goods = 5.0F;
	/// <summary>
	/// GetEnergy caps this at 999. The load-time recharge caps it at energyMaxCapacity, and only
	/// when it started below that capacity.
	/// </summary>
	public ObscuredInt energy = 0;

	//Custom Data
	public string currentLanguage;
	/// <summary>
	/// Difficulty fields are persisted as the enum member's name and parsed back with Enum.Parse,
	/// so renaming an enum member makes older saves fail to parse.
	/// </summary>
	public HGC.LevelDifficulty currentSelectedDifficulty;
	public string lastProgressChapter;
	public string lastProgressLevel;
	public HGC.LevelDifficulty lastSelectedDifficulty;

	public float lastCoinBonusElapsed = 0f;
	public bool premiumUser = false;
	/// <summary>
	/// -1 means no VIP. Both load paths treat 1 as the regular tier (VIP_REGULER_TIME, VIP shop
	/// data) and 2 as the super tier (VIP_SUPER_TIME, SVIP shop data). A tier whose time has run
	/// out drops back to -1.
	/// </summary>
	public int vipUser = -1;
	/// <summary>
	/// Both values are strings from BelviriaMath.GetEncodedCurrentTime. The load paths pass them to
	/// GetTotalSecondsFromEncryptedDate and compare the result against the tier duration and
	/// against 86400 seconds for the daily reward.
	/// </summary>
	public string vipEncryptedDate = string.Empty;
	public string vipDailyEncryptedDate = string.Empty;
	public int totalBuyPremium = 0;
	public int totalGoldSpend = 0;
	public int totalDiamondSpend = 0;
	/// <summary>
	/// SetVIP sets this to the full tier duration. It is persisted rounded to whole seconds.
	/// </summary>
	public float vipCooldownElapsed = 0f;
	public bool alreadyRated = false;
	/// <summary>
	/// Both load paths fill this with the seconds between the wall-clock time stored at the last
	/// save and now. Nothing here writes it back.
	/// </summary>
	public float totalSecondsFromLastPlay;
	/// <summary>
	/// SaveTotalTime adds to this. The prefs copy is stored as an int, so fractions of a second are
	/// dropped each time it is written.
	/// </summary>
	public float totalPlayTime = 0f;

	//Character s
	public string usedCharacterID;
	/// <summary>
	/// One entry per SOGameDatabase.core.allUnitData entry, in the same order, built by
	/// InitCharacterData. Loaders write into existing entries and never resize the array.
	/// </summary>
	public BelviriaSaveCharacter[] characterDatas;

	//Building s
	[System.Serializable]
	public class BuildingSaveData
	{
		public string id;
		public string buildingID;
		public int tileX;
		public int tileY;
		public int scaleX;
		public int level;
		/// <summary>
		/// Both timers are written rounded to whole seconds by the string encoders, so anything
		/// below a second is lost across a save.
		/// </summary>
		public float payoutElapsed;
		/// <summary>
		/// Holds a farm's seedID (set in UpdateBuilding). An empty value is written as the text
		/// "null" and read back as an empty string.
		/// </summary>
		public string param;
		public string encryptedDate;
		public float upgradeElapsed;
		public string upgradeEncryptedDate;
		/// <summary>
		/// Both flags are written as 2 for true and 1 for false.
		/// </summary>
		public bool IsUpgrading;
		public bool IsNewBuilding;
	}
	[System.Serializable]
	public class BuildingAuthotirySaveData
	{
		public string buildingID;
		public bool discovered;
		public bool owned;
		public bool placed;
		public int quantity;
	}
	public List<BuildingSaveData> buildingSaveData = new List<BuildingSaveData>();
	public BuildingAuthotirySaveData[] buildingAuthoritySaveData;

	//Item s
	[System.Serializable]
	public class InventorySaveData
	{
		public string id;
		/// <summary>
		/// Only the catalog asset's id is saved. On load it is resolved again through GetItemData,
		/// which can leave this null if the id is no longer in the catalog.
		/// </summary>
		public SOItemData item;
		public int quantity;
		public int upgradeLevel;
		public HGC.GradeTier gradeTier;
		/// <summary>
		/// Random bonus rolls added by GetNewItemData for equipment of grade 2 or higher. An empty
		/// list is written as the text "null".
		/// </summary>
		public List<BelviriaAttributesBonusData> bonusData = new List<BelviriaAttributesBonusData>();
		/// <summary>
		/// Character id of the unit using this item. GetUnitEquipmentSaveData searches on it when a
		/// saved equipment id cannot be matched by inventory id.
		/// </summary>
		public string usedByUnitID;
	}
	public List<InventorySaveData> inventorySaveData = new List<InventorySaveData>();

	[System.Serializable]
	public class HeroSlotSaveData
	{
		//Character
		public BelviriaSaveCharacter[] unit;
	}
	public HeroSlotSaveData[] heroSlotSaveData;

	//Level World s
	public struct WorldSaveData
	{
		/// <summary>
		/// World, chapter and level records are structs. Edits must go through the array element
		/// path (worldSaveData[a].chapterSaveData[b]...), because GetWorldSaveData,
		/// GetChapterSaveData and GetLevelSaveData return copies that do not write back.
		/// </summary>
		public string id;
		public bool locked;
		public bool finished;
		/// <summary>
		/// Same order as the world's chapterData in BelviriaGameData. The byte and prefs formats
		/// both rely on that order.
		/// </summary>
		public ChapterSaveData[] chapterSaveData;
	}
	public struct ChapterSaveData
	{
		public string id;
		public bool locked;
		public bool finished;
		public LevelSaveData[] levelSaveData;
	}
	public struct LevelSaveData
	{
		public string id;
		public bool locked;
		public bool finished;
		public bool usingHint;
		/// <summary>
		/// score and star keep the best values seen. FinishLevel only raises them.
		/// </summary>
		public int score;
		public int star;
	}

	//Level World Data
	public WorldSaveData[] worldSaveData;

	//Achievement s
	public struct AchievementSaveData
	{
		/// <summary>
		/// incLevel indexes the catalog achievement's incrementalData array. Progress is checked
		/// against incrementalData[incLevel].count and targetProgress against
		/// incrementalData[incLevel].target.
		/// </summary>
		public string id;
		public int incLevel;
		public bool accepted;
		public bool showed;
		public int targetProgress;
		public int progress;
		public bool rewardClaimed;
		public bool completed;
		/// <summary>
		/// For achievements whose season is Daily, both load paths reset the record once
		/// GetTotalSecondsFromEncryptedDate reports at least 86400 seconds for this stamp.
		/// </summary>
		public string encryptedDate;
	}
	public AchievementSaveData[] achievementSaveData;

	//Mailbox s
	public class MailBoxSaveData
	{
		/// <summary>
		/// Unlike most records here this is a class, so a reference taken from mailboxSaveData can
		/// be changed directly.
		/// </summary>
		public string id;
		public bool read;
		 /// <summary>
		 /// Starts at MAILBOX_EXPIRY_TIME. Each load subtracts the seconds since encryptedDate, and
		 /// mail at or below zero is no longer counted as holding a claimable reward.
		 /// </summary>
		 public float expireElapsed;

		//Item Reward
		public SOItemData itemRewardData;
		public int itemRewardCount;
		public HGC.RewardSource source;
		public string sourceId;
		public bool rewardClaimed;
		public string encryptedDate;
	}
	/// <summary>
	/// Null until SetInitialData creates the list. AddNewMailbox and the loaders append to it, so
	/// SetInitialData must run first.
	/// </summary>
	public List<MailBoxSaveData> mailboxSaveData;

	//Crafting s
	public struct CraftSaveData
	{
		/// <summary>
		/// itemID is the lookup key. Loaders skip any record whose itemID is already present, so at
		/// most one entry per item id survives a load.
		/// </summary>
		public string itemID;
		public int quantity;
		public float craftElapsed;
		public string dateInfo;
	}
	/// <summary>
	/// Null until SetInitialData creates it.
	/// </summary>
	public List<CraftSaveData> craftSaveData;

	/// <summary>
	/// The selected character. SetSelectedCharacterData keeps this and usedCharacterID in step;
	/// GetSaveDataByteArray and SaveCharacters read its charID, so it must be set before saving.
	/// </summary>
	private BelviriaSaveCharacter curCharacterData;

	#region Daily Reward
	/// <summary>
	/// Time since the last daily reward stamp, captured by both load paths. A value of at least one
	/// whole day sets IsNewDayDetected.
	/// </summary>
	public TimeSpan currentSessionTimeSpan;

	#region Structures
	public struct DailyRewardData
	{
		public string id;
		public bool claimed;
	}
	/// <summary>
	/// A class, so SaveAdvancedRewardedVideoAdsData updates the entry in the list in place.
	/// </summary>
	public class AdvancedRewardedVideoAdsData
	{
		public string id;
		public float watchDelayElapsed;
		public string watchDelayEncryptedDate;
		public string dailyEncryptedDate;
		public int progressCount;
		public bool IsCompleted;
		public bool IsReadyToWatch;
	}
	#endregion

	/// <summary>
	/// Seven entries with ids "day1Reward" to "day7Reward". Those ids double as the prefs keys for
	/// each claim flag.
	/// </summary>
	public DailyRewardData[] dailyRewardData;
	public List<AdvancedRewardedVideoAdsData> advancedRewardedVideoAdsData;
	/// <summary>
	/// Broken-down local time of the last reward. GetNextRewardTimeSpan rebuilds a DateTime from
	/// these six values.
	/// </summary>
	public int lastRewardDay;
	public int lastRewardMonth;
	public int lastRewardYear;
	public int lastRewardHour;
	public int lastRewardMinutes;
	public int lastRewardSeconds;
	public bool IsDailyRewardInited;
	/// <summary>
	/// Count of reward days reached. The unclaimed checks read the first daysAttended entries of
	/// dailyRewardData, so it must not exceed that array's length of seven.
	/// </summary>
	public int daysAttended;
	public bool IsNewDayDetected;
	#endregion

	#region Blackmarket
	public string lastBlackMarketID;
	public string blackMarketEncryptedDate;
	/// <summary>
	/// Remaining re-roll time, persisted rounded to whole seconds.
	/// </summary>
	public float blackMarketReRollElapsed;
	/// <summary>
	/// Current shop stock. It is copied from an SOBlackMarketData by InitializeBlackMarketItemData
	/// and lowered by BuyBlackMarketItem.
	/// </summary>
	public BelviriaMaterialData[] blackMarketStoreData;
	#endregion

	#region Energy
	public string energyEncryptedDate;
	public float energyRechargeElapsed;
	/// <summary>
	/// True when energy was at or above capacity at save time (stored as 2). On load that case
	/// restarts the recharge timer and grants no recharge.
	/// </summary>
	public bool energyWasMax;
	/// <summary>
	/// Cap used by the load-time recharge and by GetEnergy's timer logic. AddEnergyMaxCapacity
	/// raises it.
	/// </summary>
	public int energyMaxCapacity;
	#endregion

	#region Spin Wheel
	public string spinWheelEncryptedDate;
	/// <summary>
	/// Remaining spin-wheel time, saved rounded to whole seconds together with the stamp it was
	/// measured from.
	/// </summary>
	public float spinWheelRechargeElapsed = 0f;
	#endregion

	#region Login & Logout tracking
	/// <summary>
	/// Start of the current play-time interval. SaveTotalTime adds the time since it to
	/// totalPlayTime and then restarts it, so repeated saves never count the same seconds twice.
	/// </summary>
	DateTime loginTime;
	#endregion

	#region Data Loaded
	/// <summary>
	/// Float version read from a loaded save. LoadPlayerData(byte[]) uses it to decide whether the
	/// difficulty strings and tutorial flag are present in the stream.
	/// </summary>
	public float loadedGameVersion = 0f;
	#endregion

	// Heart of data initialization
	public void Init()
	{
		// Fills every record with defaults. Both LoadPlayerData overloads write into the arrays
		// created here, so this must have run before either load.
		SetInitialData();

		// Marks the start of the play-time interval that SaveTotalTime measures.
		loginTime = System.DateTime.Now;
	}

	public void SetInitialData()
	{
		// Characters are built first because the ownership loop and SetSelectedCharacterData below
		// index characterDatas[0], so allUnitData needs at least one entry.
		InitCharacterData();

		int charCount = 0;

		//Level
		level = 1;
		exp = 0;

		//Currency
		golds = 0f;
		goods = 5.0f;
		diamonds = 2.0f;

		//Energy
		energy = 5;
		// Energy starts at 5 with capacity from MAX_ENERGY.
		energyMaxCapacity = BelviriaGameData.MAX_ENERGY;

		//Language
		currentLanguage = "en";

		//Premium User(NO ADS)
		premiumUser = false;

		//Rating
		alreadyRated = false;

		//VIP
		vipUser = -1;
		// Both VIP stamps start at the current time even though vipUser is -1, so the load-time
		// expiry math always has a valid stamp.
		vipEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
		vipDailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
		vipCooldownElapsed = 0;

		lastCoinBonusElapsed = 0;

		//Default Unit
		charCount = characterDatas.Length;
		// Only the first catalog unit starts owned and discovered; every other unit starts with
		// both flags false.
		for (int a = 0; a < charCount; a++)
		{
			characterDatas[a].owned = (a == 0) ? true : false;
			characterDatas[a].discovered = (a == 0) ? true : false;
		}

		//Initialize Team Character Slot
		heroSlotSaveData = new HeroSlotSaveData[BelviriaGameData.TOTAL_FORMATION_INDEX];
		charCount = heroSlotSaveData.Length;
		for (int a = 0; a < charCount; a++)
		{
			heroSlotSaveData[a] = new HeroSlotSaveData();
			heroSlotSaveData[a].unit = new BelviriaSaveCharacter[BelviriaGameData.TOTAL_HERO_SLOT];
		}

		//Level
		currentSelectedDifficulty = HGC.LevelDifficulty.EASY;
		// The starting selection uses the ids of the first chapter and first level of the first
		// world in allWorldData, not array indices.
		curSelectedChapter = BelviriaGameData.allWorldData[0].chapterData[0].chapterID;
		lastProgressChapter = BelviriaGameData.allWorldData[0].chapterData[0].chapterID;
		lastProgressLevel = BelviriaGameData.allWorldData[0].chapterData[0].levelData[0].levelID;
		lastSelectedDifficulty = HGC.LevelDifficulty.EASY;
		// Builds the locked progress tree and opens its first world, chapter and level.
		InitWorldData();

		// The shared selection in BelviriaGameData is looked up by chapter id "1" and level id "1"
		// in the EASY world. It is separate from the per-player fields above, and the next
		// selection starts equal to the current one.
		BelviriaGameData.currentSelectedChapterData = BelviriaGameData.GetWorldData(HGC.LevelDifficulty.EASY).GetChapterData("1");
		BelviriaGameData.currentSelectedLevelData = BelviriaGameData.currentSelectedChapterData.GetLevelData("1");
		BelviriaGameData.nextSelectedChapterData = BelviriaGameData.currentSelectedChapterData;
		BelviriaGameData.nextSelectedLevelData = BelviriaGameData.currentSelectedLevelData;

		//Default Used Unit
		SetSelectedCharacterData(characterDatas[0]);

		//Achievement
		int achievementCount = SOGameDatabase.core.allAchievementData.Length;
		achievementSaveData = new AchievementSaveData[achievementCount];
		string currentDate = BelviriaMath.GetEncodedCurrentTime();
		for (int a = 0; a < achievementCount; a++)
		{
			SOAchievementData achievementData = SOGameDatabase.core.allAchievementData[a];
			AchievementSaveData achievementSaveData;
			achievementSaveData.id = achievementData.id;
			achievementSaveData.incLevel = 0;
			achievementSaveData.showed = achievementData.autoVisible;
			achievementSaveData.targetProgress = 0;
			achievementSaveData.progress = 0;
			achievementSaveData.rewardClaimed = false;
			achievementSaveData.encryptedDate = currentDate;
			// Quest-type achievements start unaccepted; every other type starts accepted.
			achievementSaveData.accepted = (achievementData.type == HGC.AchievementType.Quest) ? false : true;
			achievementSaveData.completed = false;
			this.achievementSaveData[a] = achievementSaveData;

			//Fix Incremental Data Count
			int incCount = achievementData.incrementalData.Length;
			for (int b = 0; b < incCount; b++)
			{
				if (achievementData.incrementalData[b].count == 0)
				{
					achievementData.incrementalData[b].count = 1;
				}
			}
		}

		//Building
		int buildingCount = SOGameDatabase.core.allBuildingData.Length;
		buildingAuthoritySaveData = new BuildingAuthotirySaveData[buildingCount];
		for (int a = 0; a < buildingCount; a++)
		{
			SOBuildingData buildingData = SOGameDatabase.core.allBuildingData[a];
			buildingAuthoritySaveData[a] = new BuildingAuthotirySaveData();
			buildingAuthoritySaveData[a].buildingID = buildingData.id;
			buildingAuthoritySaveData[a].discovered = false;
			buildingAuthoritySaveData[a].owned = false;
			buildingAuthoritySaveData[a].placed = false;
			buildingAuthoritySaveData[a].quantity = 0;
		}

		//Mailbox
		mailboxSaveData = new List<MailBoxSaveData>();

		//Crafting
		craftSaveData = new List<CraftSaveData>();

		//Daily Reward

		ReInitializeDailyRewardDates();
		// The ids built here, "day1Reward" to "day7Reward", are the keys SaveDailyRewards writes
		// and the prefs loader reads.
		dailyRewardData = new DailyRewardData[7];
		for (int a = 0; a < 7; a++)
		{
			this.dailyRewardData[a] = new DailyRewardData()
			{
				id = "day" + (a + 1).ToString() + "Reward",
				claimed = false
			};
		}

		//Black Market
		lastBlackMarketID = SOGameDatabase.core.allBlackMarketData[0].id;
		blackMarketEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
		blackMarketReRollElapsed = BelviriaGameData.BLACKMARKET_REFRESH_TIME;

		//Energy
		energyRechargeElapsed = BelviriaGameData.ENERGY_RECHARGE_TIME;
		energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
		energyWasMax = true;

		//Initialize Starting BM data
		InitializeBlackMarketItemData(SOGameDatabase.core.allBlackMarketData[0]);

		//Initialize Events
		this.advancedRewardedVideoAdsData = new List<AdvancedRewardedVideoAdsData>();

		//Spin Wheel
		spinWheelRechargeElapsed = 0f;
		// Spin wheel starts with no remaining time, stamped now.
		spinWheelEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
	}

	/// <summary>
	/// Mirrors allWorldData into worldSaveData with every world, chapter and level locked, then
	/// opens only the first world, its first chapter and that chapter's first level. The unlock
	/// steps index [0] at each depth, so at least one world, chapter and level must exist.
	/// </summary>
	public void InitWorldData()
	{
		int worldCount = BelviriaGameData.allWorldData.Length;
		worldSaveData = new WorldSaveData[worldCount];
		for (int a = 0; a < worldCount; a++)
		{
			BelviriaWorldData worldData = BelviriaGameData.allWorldData[a];
			worldSaveData[a].id = worldData.worldID;
			worldSaveData[a].locked = true;

			int chapterCount = worldData.chapterData.Length;
			worldSaveData[a].chapterSaveData = new ChapterSaveData[chapterCount];
			for (int b = 0; b < chapterCount; b++)
			{
				BelviriaChapterData chapter = worldData.chapterData[b];
				// Writing through the full array path is required here because the elements are
				// structs; a local copy would not update the array.
				worldSaveData[a].chapterSaveData[b] = new ChapterSaveData();
				worldSaveData[a].chapterSaveData[b].id = chapter.chapterID;
				worldSaveData[a].chapterSaveData[b].locked = true;

				int levelCount = chapter.levelData.Length;
				worldSaveData[a].chapterSaveData[b].levelSaveData = new LevelSaveData[levelCount];
				for (int c = 0; c < levelCount; c++)
				{
					BelviriaLevelData level = chapter.levelData[c];
					worldSaveData[a].chapterSaveData[b].levelSaveData[c] = new LevelSaveData();
					worldSaveData[a].chapterSaveData[b].levelSaveData[c].id = level.levelID;
					worldSaveData[a].chapterSaveData[b].levelSaveData[c].locked = true;
				}
			}
		}

		//Unlock Default
		worldSaveData[0].locked = false;
		worldSaveData[0].chapterSaveData[0].locked = false;
		worldSaveData[0].chapterSaveData[0].levelSaveData[0].locked = false;
	}

	/// <summary>
	/// Developer shortcut. The first log prints even when DeveloperMode is off and the method
	/// returns, and the loop always touches worlds 0 and 1, so worldSaveData needs at least two
	/// entries.
	/// </summary>
	public void SetFakeChapterData()
	{
		Debug.Log("Setting Fake Chapter Data!!");

		if(!BelviriaGameConfig.DeveloperMode)
		{
			return;
		}

		Debug.Log("Set Fake Chapter Data!!");

		int worldCount = worldSaveData.Length;
		// Every chapter of both worlds is unlocked and marked finished. Only world 0's levels are
		// finished with 3 stars; world 1's levels are just unlocked.
		for (int a = 0; a <= 1; a++)
		{
			worldSaveData[a].locked = false;

			int chapterCount = worldSaveData[a].chapterSaveData.Length;
			for (int b = 0; b < chapterCount; b++)
			{
				worldSaveData[a].chapterSaveData[b].locked = false;
				worldSaveData[a].chapterSaveData[b].finished = true;
				int levelCount = worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
				for (int c = 0; c < levelCount; c++)
				{
					if(a == 0)
					{
						worldSaveData[a].chapterSaveData[b].levelSaveData[c].locked = false;
						worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished = true;
						worldSaveData[a].chapterSaveData[b].levelSaveData[c].star = 3;
					}
					else
					{
						worldSaveData[a].chapterSaveData[b].levelSaveData[c].locked = false;
					}
				}
			}
		}

		// Sets the last-progress fields to fixed ids without checking them against the catalog.
		lastSelectedDifficulty = HGC.LevelDifficulty.MEDIUM;
		lastProgressChapter = "1010";
		lastProgressLevel = "20";
	}

	#region Daily Reward Handler

	#region Daily Getter Function
	public bool IsDailyRewardInitalize()
	{
		return IsDailyRewardInited;
	}

	/// <summary>
	/// Marks daily rewards as set up with one day attended. It then stamps the current time through
	/// ReInitializeDailyRewardDates and writes the whole daily state with SaveDailyRewards.
	/// </summary>
	public void InitializeDailyRewards()
	{
		IsDailyRewardInited = true;
		this.daysAttended = 1;
		IsNewDayDetected = true;
		ReInitializeDailyRewardDates();
		SaveDailyRewards();
	}

	/// <summary>
	/// Stores now as six local-time fields and clears IsNewDayDetected. GetNextRewardTimeSpan
	/// measures from these fields.
	/// </summary>
	public void ReInitializeDailyRewardDates()
	{
		this.lastRewardDay = System.DateTime.Now.Day;
		this.lastRewardMonth = System.DateTime.Now.Month;
		this.lastRewardYear = System.DateTime.Now.Year;
		this.lastRewardHour = System.DateTime.Now.Hour;
		this.lastRewardMinutes = System.DateTime.Now.Minute;
		this.lastRewardSeconds = System.DateTime.Now.Second;
        this.IsNewDayDetected = false;
	}

	/// <summary>
	/// Clears the claim flags in memory only; SaveDailyRewards must run to persist them.
	/// </summary>
	public void ResetAllDailyRewards()
	{
		int totalDays = this.dailyRewardData.Length;
		for(int a = 0; a < totalDays; a++)
		{
            this.dailyRewardData[a].claimed = false;
		}
	}

	/// <summary>
	/// Only the first daysAttended slots are checked. With daysAttended 2 and only day 5 unclaimed
	/// it returns false, because days beyond the attended count are never looked at.
	/// </summary>
	public bool IsThereAnyUnclaimedRewards()
	{
		for(int a = 0; a < daysAttended; a++)
		{
			if(!dailyRewardData[a].claimed)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Same scan as IsThereAnyUnclaimedRewards, but it counts instead of stopping at the first hit.
    /// With daysAttended 3 and days 1 and 3 unclaimed it returns 2.
    /// </summary>
    public int TotalThereAnyUnclaimedRewards()
    {
        int count = 0;
        for (int a = 0; a < daysAttended; a++)
        {
            if (!dailyRewardData[a].claimed)
            {
                count++;
            }
        }
        return count;
    }

	#endregion // End of Daily Getter Function

	#endregion // End of Daily Reward Handler




	/// <summary>
	/// Developer profile. Adds 100000 to each currency, sets level 30 with a random exp below the
	/// requirement returned for level 31, and grants every catalog item (999 of each non-equipment
	/// item, one of each equipment). It also grants one more of the named event item, unlocks
	/// chapters, then writes and flushes everything.
	/// </summary>
	void SetFakeBaseData()
	{
		int characterCount = 0;

		Debug.Log("CAUTION : FAKE PLAYER BASE DATA INITIALIZED !!");

		//Set Fake Datas
		golds += 100000;
		diamonds += 100000;
		goods += 100000;
		energy += 5;
		currentLanguage = "en";

		this.level = 30;
		// UnityEngine.Random.Range with int arguments excludes the upper bound, so exp stays
		// strictly below GetEXPToLevel(31).
		this.exp = UnityEngine.Random.Range(0, BelviriaGameData.GetEXPToLevel(this.level + 1));

		//Items
		int itemCount = SOGameDatabase.core.allItemData.Length;
		for (int a = 0; a < itemCount; a++)
		{
			SOItemData itemData = SOGameDatabase.core.allItemData[a];
			if(itemData.category != HGC.ItemCategory.Equipment)
			{
				// Currency-type items go through GetNewItemData too, so they add to golds,
				// diamonds or energy instead of creating inventory records; energy stays capped at
				// 999 by GetEnergy.
				GetNewItemData(itemData.id, 999);
			}
			else
			{
				GetNewItemData(itemData.id, 1);
			}

		}
		//For Event 
		GetNewItemData("sword_shortSword_A", 1);

		// GetNewItemData only changes the in-memory list for inventory items, so SaveAllItems is
		// needed here to persist the grants.
		SaveAllItems();


		SetFakeChapterData();

		SavePlayerData();
		Save();
	}

	/// <summary>
	/// Creates one save character per catalog unit. AddNewCharacterSaveData puts each into the
	/// first null slot, which in this fresh array is slot a, and rewrites charIndex to that slot.
	/// </summary>
	void InitCharacterData()
	{
		int unitCount = SOGameDatabase.core.allUnitData.Length;
		characterDatas = new BelviriaSaveCharacter[unitCount];
		for (int a = 0; a < unitCount; a++)
		{
			BelviriaSaveCharacter characterData = new BelviriaSaveCharacter();
			characterData.charIndex = a;
			characterData.unitData = SOGameDatabase.core.allUnitData[a];
			characterData.charID = characterData.unitData.id;
			// SetInitialData runs before the record is stored, so the record is complete before it
			// is added.
			characterData.SetInitialData();
			AddNewCharacterSaveData(characterData);
		}
	}

	/// <summary>
	/// Writes every section to individual prefs keys and flushes once at the end with Save. The
	/// "fantasyStory" key written first is what LoadPlayerData() checks to decide that a saved
	/// profile exists.
	/// </summary>
	public void SavePlayerData()
	{
		BelviriaSavePref.Save("fantasyStory", BelviriaGameData.GAME_VERSION_CODE);
		BelviriaSavePref.Save("fantasyStoryVer", BelviriaGameData.GAME_VERSION, true);
		SaveLevelAndEXP();

		SavePlayerName();
		SaveGold();
		SaveDiamond();
		SaveGoods();
		SaveEnergy();

		SaveCustomAnalytics();
		// Records the current wall-clock time. The next prefs load subtracts it from now to get
		// totalSecondsFromLastPlay.
		SaveDateTime();

		// SaveCharacters reads GetSelectedCharacterData().charID, so a character must be selected
		// before this runs.
		SaveCharacters();

		SaveAllItems();

		SaveAllBuildings();
		SaveAllBuildingsAuthority();

		SaveWorldData();

		SaveAchievements();

		SaveAllMailBox();

		SaveCraftList();

		SaveDailyRewards();

		// Adds the play time since loginTime and restarts the interval.
		SaveTotalTime();

		SaveBlackMarketData();

		SaveLanguage();

		Save();

		Debug.Log("Save Player Data Complete!!");
	}


	/// <summary>
	/// Flattens the inventory into one string for the byte stream, using the same record layout as
	/// SaveAllItems with records joined by '='. An empty inventory returns an empty string.
	/// </summary>
	private string EncodeAllItemDataIntoString()
	{
		int itemCount = this.inventorySaveData.Count;
		if (itemCount > 0)
		{
			BelviriaSavePlayer.InventorySaveData invData;
			string bonusDataString;
			string[] stringArray = new string[itemCount];
			for (int a = 0; a < itemCount; a++)
			{
				invData = this.inventorySaveData[a];
				// "null" marks an item with no bonus rolls; the loaders test for this exact text.
				bonusDataString = "null";

				int datCount = invData.bonusData.Count;
				if (datCount > 0)
				{
					bonusDataString = string.Empty;
					for (int b = 0; b < datCount; b++)
					{
						BelviriaAttributesBonusData bonusAttData = this.inventorySaveData[a].bonusData[b];
						// Each bonus becomes attribute^addType^fromAttribute^value. The value is
						// written with the invariant culture, so 1.5 stays "1.5" and never
						// introduces a ',' that would split the record.
						bonusDataString += bonusAttData.attributes.ToString() + "^" + bonusAttData.addType.ToString() + "^" + bonusAttData.fromAttribute.ToString() + "^" + bonusAttData.value.ToString(CultureInfo.InvariantCulture);

						//Add Delimiter
						if (b != datCount - 1)
						{
							bonusDataString += "~";
						}
					}
				}

				//Save Data Format: id + itemid + quantity + usedByUnitId
				stringArray[a] = invData.id +
									  "," + invData.item.id +
									  "," + invData.quantity.ToString() +
									  "," + invData.upgradeLevel.ToString() +
									  "," + invData.gradeTier.ToString() +
									  "," + bonusDataString +
									  "," + invData.usedByUnitID;
			}

			// Records are joined with '=' and no separator follows the last one;
			// DecodeToStringArray splits on the same character.
			int arrayCount = stringArray.Length;
			string dataString = string.Empty;
			for (int a = 0; a < arrayCount; a++)
			{
				dataString += stringArray[a];

				//Add the split operator
				if (a < arrayCount - 1)
				{
					dataString += "=";
				}
			}

			return dataString;
		}
		return string.Empty;
	}

	/// <summary>
	/// Builds one '~'-joined string of every character record for PostSharedDataToServer. Each
	/// record uses the same eight-field layout that SaveCharacters writes per key.
	/// </summary>
	private string EncodeAllCharacterDataIntoString()
	{
		//Heroes
		int unitCount = SOGameDatabase.core.allUnitData.Length;
		string dataPref = string.Empty;
		for (int a = 0; a < unitCount; a++)
		{
			string id = SOGameDatabase.core.allUnitData[a].id;
			// owned and discovered are written as 1 and 0 here, unlike the 1/2 used elsewhere. The
			// loaders read 1 as true.
			int isOwned = (characterDatas[a].owned) ? 1 : 0;
			int isDiscovered = (characterDatas[a].discovered) ? 1 : 0;
			// Equipment slot 0 and slot 1 are written as inventory record ids, or "null" when
			// empty, and joined as "id0-id1".
			string equipment0String = (characterDatas[a].equipments[0].data != null) ? characterDatas[a].equipments[0].data.id : "null";
			string equipment1String = (characterDatas[a].equipments[1].data != null) ? characterDatas[a].equipments[1].data.id : "null";
			string equipmentString = equipment0String + "-" +
											 equipment1String;

			// Skills are written as skillId^level and joined with '-', so two skills at levels 3
			// and 1 give "s1^3-s2^1".
			string skill2048Str = string.Empty;
			int skillCount = characterDatas[a].skills2048.Length;
			if (skillCount > 0)
			{
				for (int b = 0; b < skillCount; b++)
				{
					skill2048Str +=
						characterDatas[a].skills2048[b].data.id + "^" + characterDatas[a].skills2048[b].level;

					//Add the split operator
					if (b != skillCount - 1)
					{
						skill2048Str += "-";
					}
				}
			}

			// Eight comma fields: owned, level, exp, star, discovered, equipment pair, skills and
			// rebirthCharID.
			string charData =
				isOwned + "," +
				characterDatas[a].level + "," +
				characterDatas[a].exp + "," +
				characterDatas[a].star + "," +
				isDiscovered + "," +
				equipmentString + "," +
				skill2048Str + "," +
				characterDatas[a].rebirthCharID;

			dataPref += charData;

			//Add the split operator
			if (a < unitCount - 1)
			{
				dataPref += "~";
			}
		}

		return dataPref;
	}

	/// <summary>
	/// Flattens placed buildings into thirteen comma fields per building, joined by '='. The two
	/// timers are rounded to whole seconds, and both date fields are stamped with the time of
	/// encoding instead of being taken from the record.
	/// </summary>
	private string EncodeAllBuildingDataIntoString()
	{
		int buildingCount = this.buildingSaveData.Count;
		if (buildingCount > 0)
		{
			BelviriaSavePlayer.BuildingSaveData buildingData;
			string paramString;
			string encryptedDate;
			string upgradeEncryptedDate;
			string[] stringArray = new string[buildingCount];
			for (int a = 0; a < buildingCount; a++)
			{
				buildingData = this.buildingSaveData[a];
				paramString = this.buildingSaveData[a].param;
				encryptedDate = BelviriaMath.GetEncodedCurrentTime();
				upgradeEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

				// An empty or null param is written as "null" so the field is never blank; the
				// loaders turn "null" back into an empty string.
				if (string.IsNullOrEmpty(paramString))
				{
					paramString = "null";
				}

				//Save Data Format: id + buildingID + level + scaleX + tileX + tileY + payoutTime + param + encryptedDate +  upgradeTime + upgradeEncryptedDate + IsUpgrading + IsNewBuilding
				stringArray[a] = this.buildingSaveData[a].id + "," +
									  this.buildingSaveData[a].buildingID + "," +
									  this.buildingSaveData[a].level + "," +
									  this.buildingSaveData[a].scaleX + "," +
									  this.buildingSaveData[a].tileX + "," +
									  this.buildingSaveData[a].tileY + "," +
									  Mathf.RoundToInt(this.buildingSaveData[a].payoutElapsed) + "," +
									  paramString + "," +
									  encryptedDate + "," +
									  Mathf.RoundToInt(this.buildingSaveData[a].upgradeElapsed) + "," +
									  upgradeEncryptedDate + "," +
									  ((this.buildingSaveData[a].IsUpgrading) ? 2 : 1) + "," +
									  ((this.buildingSaveData[a].IsNewBuilding) ? 2 : 1);
			}

			int arrayCount = stringArray.Length;
			string dataString = string.Empty;
			for (int a = 0; a < arrayCount; a++)
			{
				dataString += stringArray[a];

				//Add the split operator
				if (a < arrayCount - 1)
				{
					dataString += "=";
				}
			}

			return dataString;
		}

		return string.Empty;
	}

	/// <summary>
	/// Builds one string of all level progress. Each world code is followed by "[1]", each chapter
	/// code by "[2]" and then its levels joined by '^', and "[3]" sits between worlds. For example
	/// "11[1]11[2]1~1~1~0~0^2~1~1~0~0" is one unlocked, unfinished world with one chapter of two
	/// levels.
	/// </summary>
	private string EncodeAllLevelDataIntoString()
	{
		int worldCount = BelviriaGameData.allWorldData.Length;
		string dataPref = string.Empty;

		for (int a = 0; a < worldCount; a++)
		{
			//World Info
			string worldLabel = "world" + BelviriaGameData.allWorldData[a].worldID;
			// Locked and finished become the digits 1 (false) or 2 (true), joined as text and
			// parsed to an int. An unlocked, finished world gives "12", which becomes 12.
			int worldLocked = (!worldSaveData[a].locked) ? 1 : 2;
			int worldFinished = (!worldSaveData[a].finished) ? 1 : 2;
			string worldInfo = worldLocked + string.Empty + worldFinished, info;
			int worldInfoResult = int.Parse(worldInfo);

			info = worldInfoResult + "[1]";
			dataPref += info;

			int chapterCount = BelviriaGameData.allWorldData[a].chapterData.Length;

			for (int b = 0; b < chapterCount; b++)
			{
				//Chapter Info
				string chapterLabel = "chapter" + BelviriaGameData.allWorldData[a].chapterData[b].chapterID;
				int chapterLocked = (!worldSaveData[a].chapterSaveData[b].locked) ? 1 : 2;
				int chapterFinished = (!worldSaveData[a].chapterSaveData[b].finished) ? 1 : 2;
				string chapterInfo = chapterLocked + string.Empty + chapterFinished;
				int chapterInfoResult = int.Parse(chapterInfo);

				info = chapterInfoResult + "[2]";
				dataPref += info;

				//Level Info
				int levelCount = BelviriaGameData.allWorldData[a].chapterData[b].levelData.Length;
				string levelInfo = string.Empty;
				for (int c = 0; c < levelCount; c++)
				{
					//Level Info
					string levelLabel = chapterLabel + "_" + BelviriaGameData.allWorldData[a].chapterData[b].levelData[c].levelID;
					int levelLocked = (!worldSaveData[a].chapterSaveData[b].levelSaveData[c].locked) ? 1 : 2;
					int levelFinished = (!worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished) ? 1 : 2;
					int levelHint = (!worldSaveData[a].chapterSaveData[b].levelSaveData[c].usingHint) ? 1 : 2;
					int score = (worldSaveData[a].chapterSaveData[b].levelSaveData[c].score);
					int stars = (worldSaveData[a].chapterSaveData[b].levelSaveData[c].star);
					// Level record: locked~finished~usingHint~score~stars, with the three flags as
					// 1/2. An open, unfinished level without a hint and no score is "1~1~1~0~0".
					string saveInfo = levelLocked + "~" + levelFinished + "~" + levelHint + "~" + score + "~" + stars, info1;
					info1 = saveInfo;

					levelInfo += info1;

					if (c < levelCount - 1)
					{
						levelInfo += "^";
					}


					//Save Data Format: [Locked]~[Finished]~[Hint-DON-UseHint]~[Score]~[Stars]
				}
				dataPref += levelInfo;
			}


			//Delimiter
			if (a < worldCount - 1)
			{
				// The separator appears only between worlds, so the string never ends with "[3]".
				dataPref += "[3]";
			}
		}

		return dataPref;
	}

	/// <summary>
	/// Writes the whole profile as one ordered byte stream. LoadPlayerData(byte[]) reads it back
	/// field by field with no names or tags, so any change to the order or value types here must be
	/// mirrored there.
	/// </summary>
	public byte[] GetSaveDataByteArray()
	{
		BelviriaByteSerializer byteData = new BelviriaByteSerializer();

		//Set the current game SaveData Version
		byteData.Serialize(BelviriaGameData.GAME_VERSION_CODE);
		byteData.Serialize(BelviriaGameData.GAME_VERSION);

		//Player Base Datas
		byteData.Serialize(this.level);
		byteData.Serialize(this.exp);
		byteData.Serialize(this.playerName);
		byteData.Serialize(this.golds);
		byteData.Serialize(this.diamonds);
		byteData.Serialize(this.goods);
		byteData.Serialize(this.energy);
		byteData.Serialize(this.energyEncryptedDate);
		// The recharge timer is written rounded to whole seconds, followed by 1 when energy is
		// below capacity or 2 otherwise. The reader turns that flag into energyWasMax.
		byteData.Serialize(Mathf.RoundToInt(this.energyRechargeElapsed));
		byteData.Serialize((energy < energyMaxCapacity) ? 1 : 2);
		byteData.Serialize(energyMaxCapacity);
		byteData.Serialize(premiumUser);
		byteData.Serialize(totalBuyPremium);
		byteData.Serialize(totalGoldSpend);
		byteData.Serialize(totalDiamondSpend);
		byteData.Serialize(this.alreadyRated);
		// The save-time local clock is written as six ints. The reader rebuilds a DateTime from
		// them to compute totalSecondsFromLastPlay.
		byteData.Serialize(System.DateTime.Now.Day);
		byteData.Serialize(System.DateTime.Now.Month);
		byteData.Serialize(System.DateTime.Now.Year);
		byteData.Serialize(System.DateTime.Now.Hour);
		byteData.Serialize(System.DateTime.Now.Minute);
		byteData.Serialize(System.DateTime.Now.Second);
		byteData.Serialize(this.totalPlayTime);

		//Items
		int itemCount = this.inventorySaveData.Count;
		// This count is written before the item string, but the reader replaces it with the number
		// of '='-separated records it finds.
		byteData.Serialize(itemCount);
		byteData.Serialize(this.EncodeAllItemDataIntoString());


		//Characters
		itemCount = SOGameDatabase.core.allUnitData.Length;
		// One string per catalog unit, in allUnitData order, using the same eight-field character
		// layout as EncodeAllCharacterDataIntoString.
		byteData.Serialize(itemCount);
		for (int a = 0; a < itemCount; a++)
		{
			string id = SOGameDatabase.core.allUnitData[a].id;
			int isOwned = (characterDatas[a].owned) ? 1 : 0;
			int isDiscovered = (characterDatas[a].discovered) ? 1 : 0;
			string equipment0String = (characterDatas[a].equipments[0].data != null) ? characterDatas[a].equipments[0].data.id : "null";
			string equipment1String = (characterDatas[a].equipments[1].data != null) ? characterDatas[a].equipments[1].data.id : "null";
			string equipmentString = equipment0String + "-" +
											 equipment1String;

			string skill2048Str = string.Empty;
			int skillCount = characterDatas[a].skills2048.Length;
			if (skillCount > 0)
			{
				for (int b = 0; b < skillCount; b++)
				{
					skill2048Str +=
						characterDatas[a].skills2048[b].data.id + "^" + characterDatas[a].skills2048[b].level;

					//Add the split operator
					if (b != skillCount - 1)
					{
						skill2048Str += "-";
					}
				}
			}

			string charData =
				isOwned + "," +
				characterDatas[a].level + "," +
				characterDatas[a].exp + "," +
				characterDatas[a].star + "," +
				isDiscovered + "," +
				equipmentString + "," +
				skill2048Str + "," +
				characterDatas[a].rebirthCharID;

			byteData.Serialize(charData);
		}
		// Requires a selected character; the reader stores this id and reselects it at the end of
		// loading.
		byteData.Serialize(this.GetSelectedCharacterData().charID);

		//Building
		itemCount = buildingSaveData.Count;
		byteData.Serialize(itemCount);
		byteData.Serialize(this.EncodeAllBuildingDataIntoString());

		//Building Authority
		itemCount = buildingAuthoritySaveData.Length;
		// One "discovered,owned,placed,quantity" string per authority record with 1/2 flags. The
		// reader applies them by array index, so the catalog order must not change between saves.
		byteData.Serialize(itemCount);
		for (int a = 0; a < itemCount; a++)
		{
			BelviriaSavePlayer.BuildingAuthotirySaveData buildingAutData = this.buildingAuthoritySaveData[a];
			int discoverState = (!buildingAutData.discovered) ? 1 : 2;
			int ownState = (!buildingAutData.owned) ? 1 : 2;
			int placedState = (!buildingAutData.placed) ? 1 : 2;
			int quantity = (buildingAutData.quantity);
			string saveInfo = discoverState + "," + ownState + "," + placedState + "," + quantity;

			byteData.Serialize(saveInfo);
		}

		//Levels
		int worldCount = BelviriaGameData.allWorldData.Length;
		byteData.Serialize(worldCount);
		for (int a = 0; a < worldCount; a++)
		{
			string worldLabel = "world" + BelviriaGameData.allWorldData[a].worldID;
			int worldLocked = (!worldSaveData[a].locked) ? 1 : 2;
			int worldFinished = (!worldSaveData[a].finished) ? 1 : 2;
			string worldInfo = worldLocked + string.Empty + worldFinished, info;
			int worldInfoResult = int.Parse(worldInfo);
			byteData.Serialize(worldInfoResult);


			int chapterCount = BelviriaGameData.allWorldData[a].chapterData.Length;
			byteData.Serialize(chapterCount);
			for (int b = 0; b < chapterCount; b++)
			{
				//Chapter Info
				string chapterLabel = "chapter" + BelviriaGameData.allWorldData[a].chapterData[b].chapterID;
				int chapterLocked = (!worldSaveData[a].chapterSaveData[b].locked) ? 1 : 2;
				int chapterFinished = (!worldSaveData[a].chapterSaveData[b].finished) ? 1 : 2;
				string chapterInfo = chapterLocked + string.Empty + chapterFinished;
				int chapterInfoResult = int.Parse(chapterInfo);
				byteData.Serialize(chapterInfoResult);

				//Level Info
				int levelCount = BelviriaGameData.allWorldData[a].chapterData[b].levelData.Length;
				byteData.Serialize(levelCount);
				for (int c = 0; c < levelCount; c++)
				{
					//Level Info
					string levelLabel = chapterLabel + "_" + BelviriaGameData.allWorldData[a].chapterData[b].levelData[c].levelID;
					int levelLocked = (!worldSaveData[a].chapterSaveData[b].levelSaveData[c].locked) ? 1 : 2;
					int levelFinished = (!worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished) ? 1 : 2;
					int levelHint = (!worldSaveData[a].chapterSaveData[b].levelSaveData[c].usingHint) ? 1 : 2;
					int score = (worldSaveData[a].chapterSaveData[b].levelSaveData[c].score);
					int stars = (worldSaveData[a].chapterSaveData[b].levelSaveData[c].star);
					string saveInfo = levelLocked + "~" + levelFinished + "~" + levelHint + "~" + score + "~" + stars;
					byteData.Serialize(saveInfo);
				}
			}
		}

		// Fixed marker strings; the reader reads and discards them to stay in step.
		byteData.Serialize("curSelectedWorld");
		byteData.Serialize(this.curSelectedChapter);
		byteData.Serialize(currentSelectedDifficulty.ToString());
		byteData.Serialize("lastProgressWorld");
		byteData.Serialize(lastProgressChapter);
		byteData.Serialize(lastProgressLevel);
		byteData.Serialize(lastSelectedDifficulty.ToString());



		//Achievement
		itemCount = SOGameDatabase.core.allAchievementData.Length;
		// Achievement record: incLevel-ASC-progress-completed-date-target, where A, S and C are
		// the accepted, showed and claimed digits run together. Level 1, accepted, shown,
		// unclaimed, progress 5, incomplete, target 0 gives "1-221-5-1-<date>-0".
		byteData.Serialize(itemCount);
		for (int a = 0; a < itemCount; a++)
		{
			string label = "achievement_" + SOGameDatabase.core.allAchievementData[a].id;
			int accepted = (!achievementSaveData[a].accepted) ? 1 : 2;
			int showed = (!achievementSaveData[a].showed) ? 1 : 2;
			int claimed = (!achievementSaveData[a].rewardClaimed) ? 1 : 2;
			int completed = (!achievementSaveData[a].completed) ? 1 : 2;
			int progress = (achievementSaveData[a].progress);
			int target = (achievementSaveData[a].targetProgress);
			string saveInfo = achievementSaveData[a].incLevel + "-" + accepted + showed + claimed + "-" + progress + "-" + completed + "-" + achievementSaveData[a].encryptedDate + "-" + target;
			byteData.Serialize(saveInfo);
		}


		//Mailbox
		itemCount = mailboxSaveData.Count;
		// Nine comma fields per mail joined by '='. An empty mailbox still writes its count and an
		// empty string, so the reader always finds both values.
		byteData.Serialize(itemCount);
		if (itemCount > 0)
		{
			BelviriaSavePlayer.MailBoxSaveData mailData;
			string[] stringArray = new string[itemCount];
			for (int a = 0; a < itemCount; a++)
			{
				mailData = this.mailboxSaveData[a];
				string saveInfo = mailData.id +
									  "," + ((!mailData.read) ? 1 : 2) +
									  "," + mailData.itemRewardData.id +
									  "," + mailData.itemRewardCount +
									  "," + mailData.source.ToString() +
									  "," + mailData.expireElapsed.ToString(CultureInfo.InvariantCulture) +
									  "," + mailData.sourceId +
									  "," + ((!mailData.rewardClaimed) ? 1 : 2) +
									  "," + mailData.encryptedDate;
				stringArray[a] = saveInfo;
			}

			int arrayCount = stringArray.Length;
			string dataString = string.Empty;
			for (int a = 0; a < arrayCount; a++)
			{
				dataString += stringArray[a];

				//Add the split operator
				if (a < arrayCount - 1)
				{
					dataString += "=";
				}
			}

			byteData.Serialize(dataString);
		}
		else
		{
			byteData.Serialize(string.Empty);
		}

		//VIP
		byteData.Serialize(this.vipUser);
		byteData.Serialize(this.vipEncryptedDate);
		byteData.Serialize(this.vipDailyEncryptedDate);
		byteData.Serialize(Mathf.RoundToInt(this.vipCooldownElapsed));


		//Crafting
		itemCount = craftSaveData.Count;
		// Crafting records are itemID,quantity,craftElapsed,dateInfo joined by '='. The elapsed
		// value uses the invariant culture, so its decimal point cannot split the record.
		byteData.Serialize(itemCount);
		if (itemCount > 0)
		{
			BelviriaSavePlayer.CraftSaveData craftData;
			string[] stringArray = new string[itemCount];
			for (int a = 0; a < itemCount; a++)
			{
				craftData = this.craftSaveData[a];

				//Save Data Format: itemID + quantity
				stringArray[a] = craftData.itemID + "," +
									  craftData.quantity + "," +
									  craftData.craftElapsed.ToString(CultureInfo.InvariantCulture) + "," +
									  craftData.dateInfo;
			}

			int arrayCount = stringArray.Length;
			string dataString = string.Empty;
			for (int a = 0; a < arrayCount; a++)
			{
				dataString += stringArray[a];

				//Add the split operator
				if (a < arrayCount - 1)
				{
					dataString += "=";
				}
			}

			byteData.Serialize(dataString);
		}
		else
		{
			byteData.Serialize(string.Empty);
		}

		//Daily Rewards
		byteData.Serialize(this.IsDailyRewardInited);
		byteData.Serialize(this.daysAttended);
		byteData.Serialize(this.lastRewardDay);
		byteData.Serialize(this.lastRewardMonth);
		byteData.Serialize(this.lastRewardYear);
		byteData.Serialize(this.lastRewardHour);
		byteData.Serialize(this.lastRewardMinutes);
		byteData.Serialize(this.lastRewardSeconds);
		itemCount = dailyRewardData.Length;
		// The claim flags follow in slot order after their count; the reader writes them back by
		// index.
		byteData.Serialize(itemCount);
		for (int a = 0; a < itemCount; a++)
		{
			byteData.Serialize(dailyRewardData[a].claimed);
		}

		//Black Market
		byteData.Serialize(this.lastBlackMarketID);
		byteData.Serialize(this.blackMarketEncryptedDate);
		byteData.Serialize(Mathf.RoundToInt(this.blackMarketReRollElapsed));

		// When there is no stock, a 0 count and an empty string are written. The reader then
		// rebuilds the stock from lastBlackMarketID.
		if (this.blackMarketStoreData != null && this.blackMarketStoreData.Length > 0)
		{
			itemCount = this.blackMarketStoreData.Length;
			string bmData = string.Empty;

			byteData.Serialize(itemCount);
			for (int a = 0; a < itemCount; a++)
			{
				// Stock entries are itemId~quantity joined by ','.
				bmData += this.blackMarketStoreData[a].item.id + "~" + this.blackMarketStoreData[a].quantity;

				//Add the split operator
				if (a != itemCount - 1)
				{
					bmData += ",";
				}
			}
			byteData.Serialize(bmData);
		}
		else
		{
			byteData.Serialize(0);
			byteData.Serialize(string.Empty);
		}

		//Advanced Rewarded Video
		itemCount = this.advancedRewardedVideoAdsData.Count;
		byteData.Serialize(itemCount);
		if (itemCount > 0)
		{
			BelviriaSavePlayer.AdvancedRewardedVideoAdsData aravData;
			string[] stringArray = new string[itemCount];
			for (int a = 0; a < itemCount; a++)
			{
				aravData = this.advancedRewardedVideoAdsData[a];
				// Seven comma fields: id, progressCount, watchDelayElapsed (invariant culture),
				// watch stamp, completed 1/2, ready 1/2 and daily stamp.
				stringArray[a] = aravData.id + "," + aravData.progressCount + "," + aravData.watchDelayElapsed.ToString(CultureInfo.InvariantCulture) + "," + aravData.watchDelayEncryptedDate + "," + ((!aravData.IsCompleted) ? 1 : 2) + "," + ((!aravData.IsReadyToWatch) ? 1 : 2) + "," + aravData.dailyEncryptedDate;
			}

			int arrayCount = stringArray.Length;
			string dataString = string.Empty;
			for (int a = 0; a < arrayCount; a++)
			{
				dataString += stringArray[a];

				//Add the split operator
				if (a < arrayCount - 1)
				{
					dataString += "=";
				}
			}

			byteData.Serialize(dataString);
		}
		else
		{
			byteData.Serialize(string.Empty);
		}

		//Spin Wheel
		byteData.Serialize(this.spinWheelEncryptedDate);
		byteData.Serialize(Mathf.RoundToInt(this.spinWheelRechargeElapsed));

		//Player Settings
		byteData.Serialize(this.currentLanguage);

		//Player Tutorial
		if(PlayerPrefs.HasKey("gameTutorial"))
		{
			byteData.Serialize(PlayerPrefs.GetInt("gameTutorial"));
		}
		else
		{
			byteData.Serialize((int)HGC.TutorialFlag.COMPLETED);
		}
		

		return byteData.ByteArray;
	}

	/// <summary>
	/// Reads the fields in exactly the order GetSaveDataByteArray writes them and writes into the
	/// arrays built by SetInitialData. Item, building, mailbox, crafting and ad lists are appended
	/// to, skipping ids already present, rather than replaced.
	/// </summary>
	public void LoadPlayerData(byte[] byteData)
	{
		//First Byte is the Game Version
		BelviriaByteSerializer serializer = new BelviriaByteSerializer(byteData);
		// The version code string is read only to advance the stream; the float version drives the
		// later version checks.
		string version = serializer.DeserializeString();
		this.loadedGameVersion = serializer.DeserializeFloat();

		level = serializer.DeserializeInt();
		exp = serializer.DeserializeInt();
		this.playerName = serializer.DeserializeString();
		golds = serializer.DeserializeFloat();
		diamonds = serializer.DeserializeFloat();
		goods = serializer.DeserializeFloat();
		energy = serializer.DeserializeInt();
		energyEncryptedDate = serializer.DeserializeString();
		energyRechargeElapsed = (float)serializer.DeserializeInt();
		energyWasMax = (serializer.DeserializeInt() == 2) ? true : false;
		energyMaxCapacity = serializer.DeserializeInt();
		// A full bar at save time means no recharge is owed, so the timer simply restarts at a
		// full period from now.
		if (energyWasMax)
		{
			energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
			energyRechargeElapsed = BelviriaGameData.ENERGY_RECHARGE_TIME;
		}
		else
		{
			// Otherwise the remaining timer minus the seconds reported for the stamp gives how far
			// past zero the timer ran. The loop adds one energy per whole recharge period crossed.
			float lastReserve = energyRechargeElapsed - BelviriaMath.GetTotalSecondsFromEncryptedDate(energyEncryptedDate);
			int totalAmount = 0;
			// With ENERGY_RECHARGE_TIME at 300, a remaining 300 and 700 seconds passed:
			// 300-700=-400, then -100 (1 energy), then 200 (2 energy). The new timer is 200
			// seconds from now.
			while (lastReserve < 0)
			{
				totalAmount++;
				lastReserve += BelviriaGameData.ENERGY_RECHARGE_TIME;
			}

			energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
			energyRechargeElapsed = lastReserve;

			// Recharge is granted only when energy was below capacity and is clamped to it; energy
			// above capacity from other sources is left as it is.
			if (energy < energyMaxCapacity)
			{
				energy = energy + totalAmount;
				if (energy >= energyMaxCapacity)
				{
					energy = energyMaxCapacity;
				}
			}
		}

		premiumUser = serializer.DeserializeBool();
		totalBuyPremium = serializer.DeserializeInt();
		totalGoldSpend = serializer.DeserializeInt();
		totalDiamondSpend = serializer.DeserializeInt();

		alreadyRated = serializer.DeserializeBool();

		int lDay = serializer.DeserializeInt();
		int lMonth = serializer.DeserializeInt();
		int lYear = serializer.DeserializeInt();
		int lHour = serializer.DeserializeInt();
		int lMinute = serializer.DeserializeInt();
		int lSecond = serializer.DeserializeInt();
		// Rebuilds the save-time clock and measures how long ago it was.
		System.DateTime lastDate = new System.DateTime(lYear, lMonth, lDay, lHour, lMinute, lSecond);
		System.DateTime currentDate = System.DateTime.Now;
		totalSecondsFromLastPlay = (float)currentDate.Subtract(lastDate).TotalSeconds;
		totalPlayTime = serializer.DeserializeFloat();

		//Item Count
		int itemCount = serializer.DeserializeInt();
		string[] dataStrings = DecodeToStringArray(serializer.DeserializeString());
		itemCount = dataStrings.Length;
		string saveData;
		string[] saveDataSplits;
		if (itemCount > 0)
		{
			for (int b = 0; b < itemCount; b++)
			{
				saveData = dataStrings[b];
				if (!string.IsNullOrEmpty(saveData))
				{
					saveDataSplits = saveData.Split(new char[] { ',' });
					// Records whose inventory id already exists in the list are skipped, so
					// loading twice into the same object does not duplicate items.
					if (!IsIDItemAlreadyExist(saveDataSplits[0]))
					{
						BelviriaSavePlayer.InventorySaveData invData = new BelviriaSavePlayer.InventorySaveData();
						invData.id = saveDataSplits[0];
						invData.item = SOGameDatabase.core.GetItemData(saveDataSplits[1]);
						invData.quantity = int.Parse(saveDataSplits[2]);
						invData.upgradeLevel = int.Parse(saveDataSplits[3]);
						// Grade and bonus enums are parsed by name, so a name that no longer
						// exists in the enum throws here.
						invData.gradeTier = (HGC.GradeTier)Enum.Parse(typeof(HGC.GradeTier), saveDataSplits[4]);
						string bonusDataStr = saveDataSplits[5];
						// "null" means no bonus rolls, and the record keeps its empty initial
						// list.
						if (bonusDataStr != "null")
						{
							string[] bonusDataStrSplits = null;
							if (bonusDataStr.Contains("~"))
							{
								bonusDataStrSplits = bonusDataStr.Split(new char[] { '~' });
							}
							else
							{
								// A single bonus has no '~', so it is wrapped as a one-element
								// array.
								bonusDataStrSplits = new string[1] { bonusDataStr };
							}


							invData.bonusData = new List<BelviriaAttributesBonusData>();
							int strSplitCount = bonusDataStrSplits.Length;
							for (int c = 0; c < strSplitCount; c++)
							{
								string[] subBonusData = bonusDataStrSplits[c].Split(new char[] { '^' });
								BelviriaAttributesBonusData attBonusData = new BelviriaAttributesBonusData();
								attBonusData.attributes = (HGC.UnitAttributes)Enum.Parse(typeof(HGC.UnitAttributes), subBonusData[0]);
								attBonusData.addType = (HGC.AdditionalType)Enum.Parse(typeof(HGC.AdditionalType), subBonusData[1]);
								attBonusData.fromAttribute = (HGC.UnitAttributes)Enum.Parse(typeof(HGC.UnitAttributes), subBonusData[2]);
								// Written and read with the invariant culture, so a decimal comma
								// never splits the record.
								attBonusData.value = float.Parse(subBonusData[3], CultureInfo.InvariantCulture);

								invData.bonusData.Add(attBonusData);
							}
						}



						invData.usedByUnitID = saveDataSplits[6];
						this.inventorySaveData.Add(invData);
					}
				}
			}
		}


		//Characters Data
		itemCount = serializer.DeserializeInt();
		// Characters are applied by position, so the stored order must match allUnitData.
		for (int a = 0; a < itemCount; a++)
		{
			string id = SOGameDatabase.core.allUnitData[a].id;

			string[] charString = serializer.DeserializeString().Split(new char[] { ',' });
			// Character records use 1 for owned and discovered, unlike the 1/2 flags elsewhere.
			characterDatas[a].owned = (int.Parse(charString[0]) == 1) ? true : false;
			characterDatas[a].level = int.Parse(charString[1]);
			characterDatas[a].exp = int.Parse(charString[2]);
			// star is read when the record has more than three fields.
			if (charString.Length > 3)
			{
				characterDatas[a].star = int.Parse(charString[3]);
			}
			characterDatas[a].discovered = (int.Parse(charString[4]) == 1) ? true : false;
			string[] equipmentString = charString[5].Split(new char[] { '-' });
			// Items were loaded before characters, so the saved inventory ids can be resolved
			// here. When a saved id is not "null" but matches no record, the first item used by
			// this unit with the right category (weapon for slot 0, armor for slot 1) is taken
			// instead.
			characterDatas[a].equipments[0].data = GetInventorySaveData(equipmentString[0]);
			characterDatas[a].equipments[1].data = GetInventorySaveData(equipmentString[1]);
			if(equipmentString[0] != "null" && characterDatas[a].equipments[0].data == null)
			{
				characterDatas[a].equipments[0].data = GetUnitEquipmentSaveData(characterDatas[a].charID, 0);
			}
			if(equipmentString[1] != "null" && characterDatas[a].equipments[1].data == null)
			{
				characterDatas[a].equipments[1].data = GetUnitEquipmentSaveData(characterDatas[a].charID, 1);
			}

			if (!string.IsNullOrEmpty(charString[6]))
			{
				string[] skill2048Strings = null;
				if (charString[6].Contains("-"))
				{
					skill2048Strings = charString[6].Split(new char[] { '-' });
				}
				else
				{
					skill2048Strings = new string[1] { charString[6] };
				}

				int skillCount = skill2048Strings.Length;
				if (skillCount > 0)
				{
					for (int b = 0; b < skillCount; b++)
					{
						string[] skillSplits = skill2048Strings[b].Split(new char[] { '^' });
						// The stored skill id is replaced with the catalog unit's skill at the
						// same position. Skills are matched by order, and the unit's skill2048s
						// needs at least as many entries as the stored list.
						skillSplits[0] = SOGameDatabase.core.allUnitData[a].skill2048s[b].id;
						// The level is assigned to whatever GetCharacterSkill2048Data returns for
						// that skill id.
						BelviriaSaveCharacter.Skills2048 char2048 = characterDatas[a].GetCharacterSkill2048Data(skillSplits[0]);
						char2048.level = int.Parse(skillSplits[1]);
					}
				}
			}




			//Get Rebirth Character ID
			characterDatas[a].rebirthCharID = charString[7];


		}
		// Stored here and applied through SetSelectedCharacterData at the end of loading, after
		// all characters are filled in.
		this.usedCharacterID = serializer.DeserializeString();




		//Buildings
		itemCount = serializer.DeserializeInt();
		// The stored count is again replaced by the number of '='-separated records.
		dataStrings = DecodeToStringArray(serializer.DeserializeString());
		itemCount = dataStrings.Length;
		if (itemCount > 0)
		{

			for (int b = 0; b < itemCount; b++)
			{
				saveData = dataStrings[b];
				if (!string.IsNullOrEmpty(saveData))
				{
					saveDataSplits = saveData.Split(new char[] { ',' });

					if (!IsIDBuildingAlreadyExist(saveDataSplits[0]))
					{
						BelviriaSavePlayer.BuildingSaveData buildingData = new BelviriaSavePlayer.BuildingSaveData();
						buildingData.id = saveDataSplits[0];
						buildingData.buildingID = saveDataSplits[1];
						buildingData.level = int.Parse(saveDataSplits[2]);
						buildingData.scaleX = int.Parse(saveDataSplits[3]);
						buildingData.tileX = int.Parse(saveDataSplits[4]);
						buildingData.tileY = int.Parse(saveDataSplits[5]);
						// Timers were written as rounded integers, so they parse without a decimal
						// separator.
						buildingData.payoutElapsed = float.Parse(saveDataSplits[6]);
						buildingData.param = (saveDataSplits[7] != "null") ? saveDataSplits[7] : string.Empty;
						buildingData.encryptedDate = saveDataSplits[8];
						buildingData.upgradeElapsed = float.Parse(saveDataSplits[9]);
						buildingData.upgradeEncryptedDate = saveDataSplits[10];
						buildingData.IsUpgrading = (int.Parse(saveDataSplits[11]) == 2) ? true : false;
						buildingData.IsNewBuilding = (int.Parse(saveDataSplits[12]) == 2) ? true : false;
						this.buildingSaveData.Add(buildingData);
					}
				}
			}
		}

		//Building Authority
		itemCount = serializer.DeserializeInt();
		// Authority records are class instances taken from the array, so setting their fields
		// updates the array in place.
		for (int a = 0; a < itemCount; a++)
		{
			BelviriaSavePlayer.BuildingAuthotirySaveData buildingAutData = this.buildingAuthoritySaveData[a];
			string[] buildingString = serializer.DeserializeString().Split(new char[] { ',' });
			buildingAutData.discovered = (int.Parse(buildingString[0]) == 2) ? true : false;
			buildingAutData.owned = (int.Parse(buildingString[1]) == 2) ? true : false;
			buildingAutData.placed = (int.Parse(buildingString[2]) == 2) ? true : false;
			buildingAutData.quantity = (int.Parse(buildingString[3]));
		}

		//Levels
		int levelCount;
		int worldCount = serializer.DeserializeInt();
		for (int a = 0; a < worldCount; a++)
		{
			//World Info
			int lockFinishInfo = serializer.DeserializeInt();
			// The code is read back digit by digit: "12" means the first digit 1 (not locked) and
			// the second digit 2 (finished).
			string resultString = lockFinishInfo.ToString();
			int result = int.Parse(resultString[0].ToString());
			bool IsLocked = (int.Parse(resultString[0].ToString()) == 2) ? true : false;
			bool IsFinished = (int.Parse(resultString[1].ToString()) == 2) ? true : false;
			worldSaveData[a].locked = IsLocked;
			worldSaveData[a].finished = IsFinished;


			int chapterCount = serializer.DeserializeInt();
			for (int b = 0; b < chapterCount; b++)
			{
				lockFinishInfo = serializer.DeserializeInt();
				resultString = lockFinishInfo.ToString();

				IsLocked = (int.Parse(resultString[0].ToString()) == 2) ? true : false;
				IsFinished = (int.Parse(resultString[1].ToString()) == 2) ? true : false;

				worldSaveData[a].chapterSaveData[b].locked = IsLocked;
				worldSaveData[a].chapterSaveData[b].finished = IsFinished;

				//Level Info
				levelCount = serializer.DeserializeInt();
				// Level strings are applied by index, so the world, chapter and level order must
				// be the same as when the stream was written.
				for (int c = 0; c < levelCount; c++)
				{
					string[] dataString = serializer.DeserializeString().Split(new char[] { '~' });
					bool levelLocked = (int.Parse(dataString[0]) == 2) ? true : false;
					bool levelFinished = (int.Parse(dataString[1]) == 2) ? true : false;
					bool levelHint = (int.Parse(dataString[2]) == 2) ? true : false;
					int score = int.Parse(dataString[3]);
					int star = int.Parse(dataString[4]);

					worldSaveData[a].chapterSaveData[b].levelSaveData[c].locked = levelLocked;
					worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished = levelFinished;
					worldSaveData[a].chapterSaveData[b].levelSaveData[c].usingHint = levelHint;
					worldSaveData[a].chapterSaveData[b].levelSaveData[c].score = score;
					worldSaveData[a].chapterSaveData[b].levelSaveData[c].star = star;
				}
			}
		}
		// Discards the "curSelectedWorld" marker.
		serializer.DeserializeString();
		this.curSelectedChapter = serializer.DeserializeString();
		// The difficulty string is consumed only when the stored version is above 1.22. Whether
		// this check matches what the writer put in the stream decides whether every later field
		// lines up.
		if (this.loadedGameVersion > 1.22F)
		{
			this.currentSelectedDifficulty = (HGC.LevelDifficulty)Enum.Parse(typeof(HGC.LevelDifficulty), serializer.DeserializeString());
		}
		// Discards the "lastProgressWorld" marker.
		serializer.DeserializeString();
		lastProgressChapter = serializer.DeserializeString();
		lastProgressLevel = serializer.DeserializeString();
		if (this.loadedGameVersion > 1.22F)
		{
			lastSelectedDifficulty = (HGC.LevelDifficulty)Enum.Parse(typeof(HGC.LevelDifficulty), serializer.DeserializeString());
		}


		//Achievement
		itemCount = serializer.DeserializeInt();
		// Each record splits on '-' into six parts. The second part's three characters are the
		// accepted, showed and claimed digits, and 2 means true.
		for (int a = 0; a < itemCount; a++)
		{
			string[] dataString = serializer.DeserializeString().Split(new char[] { '-' });
			achievementSaveData[a].incLevel = int.Parse(dataString[0]);
			string ach = dataString[1][0].ToString();
			bool accepted = (int.Parse(dataString[1][0].ToString()) == 2) ? true : false;
			bool showed = (int.Parse(dataString[1][1].ToString()) == 2) ? true : false;
			bool claimed = (int.Parse(dataString[1][2].ToString()) == 2) ? true : false;
			bool completed = (int.Parse(dataString[3]) == 2) ? true : false;
			achievementSaveData[a].accepted = accepted;
			achievementSaveData[a].showed = showed;
			achievementSaveData[a].rewardClaimed = claimed;
			achievementSaveData[a].progress = int.Parse(dataString[2]);
			achievementSaveData[a].encryptedDate = dataString[4];
			achievementSaveData[a].targetProgress = int.Parse(dataString[5]);
			achievementSaveData[a].completed = completed;

			// A daily achievement whose stamp is at least 86400 seconds old goes back to its
			// new-profile state: level, progress and target zeroed, visibility and acceptance from
			// the catalog, and a fresh stamp.
			if (SOGameDatabase.core.allAchievementData[a].season == HGC.AchievementSeason.Daily)
			{
				float totalSeconds = BelviriaMath.GetTotalSecondsFromEncryptedDate(achievementSaveData[a].encryptedDate);
				if (totalSeconds >= 86400f)
				{
					achievementSaveData[a].rewardClaimed = false;
					achievementSaveData[a].incLevel = 0;
					achievementSaveData[a].progress = 0;
					achievementSaveData[a].targetProgress = 0;
					achievementSaveData[a].completed = false;
					achievementSaveData[a].incLevel = 0;
					achievementSaveData[a].showed = SOGameDatabase.core.allAchievementData[a].autoVisible;
					achievementSaveData[a].accepted = (SOGameDatabase.core.allAchievementData[a].type == HGC.AchievementType.Quest) ? false : true;
					achievementSaveData[a].encryptedDate = BelviriaMath.GetEncodedCurrentTime();
				}
			}
		}

		//Mailbox
		itemCount = serializer.DeserializeInt();
		dataStrings = DecodeToStringArray(serializer.DeserializeString());
		itemCount = dataStrings.Length;
		if (itemCount > 0)
		{
			for (int b = 0; b < itemCount; b++)
			{
				saveData = dataStrings[b];
				if (!string.IsNullOrEmpty(saveData))
				{
					saveDataSplits = saveData.Split(new char[] { ',' });

					if (!IsIDMailboxAlreadyExist(saveDataSplits[0]))
					{
						BelviriaSavePlayer.MailBoxSaveData mailboxData = new BelviriaSavePlayer.MailBoxSaveData();
						mailboxData.id = saveDataSplits[0];
						mailboxData.read = (int.Parse(saveDataSplits[1]) == 2) ? true : false;

						//Item Reward
						mailboxData.itemRewardData = SOGameDatabase.core.GetItemData(saveDataSplits[2]);
						mailboxData.itemRewardCount = int.Parse(saveDataSplits[3]);
						mailboxData.source = (HGC.RewardSource)Enum.Parse(typeof(HGC.RewardSource), saveDataSplits[4]);
						mailboxData.expireElapsed = float.Parse(saveDataSplits[5], CultureInfo.InvariantCulture);
						mailboxData.sourceId = saveDataSplits[6];
						mailboxData.rewardClaimed = (int.Parse(saveDataSplits[7]) == 2) ? true : false;
						mailboxData.encryptedDate = saveDataSplits[8];

						// Subtracts the seconds since the stamp and then restamps now, so the next
						// save and load measure only the time after this load. With 3600 remaining
						// and 1000 seconds passed, 2600 remain.
						float totalElapsed = mailboxData.expireElapsed - BelviriaMath.GetTotalSecondsFromEncryptedDate(mailboxData.encryptedDate);
						mailboxData.expireElapsed = totalElapsed;
						mailboxData.encryptedDate = BelviriaMath.GetEncodedCurrentTime();

						this.mailboxSaveData.Add(mailboxData);
					}
				}
			}
		}


		//VIP
		vipUser = serializer.DeserializeInt();
		vipEncryptedDate = serializer.DeserializeString();
		vipDailyEncryptedDate = serializer.DeserializeString();
		vipCooldownElapsed = serializer.DeserializeInt();

		// Expired tiers reset to -1 with fresh stamps. The reset is written to prefs at once,
		// independent of the byte stream.
		if(vipUser > 0)
		{
			SOPremiumShopData premShopData = null;
			float vipTotal = BelviriaMath.GetTotalSecondsFromEncryptedDate(vipEncryptedDate);
			bool IsVIPValid = true;
			if (vipUser == 1)
			{
				if (vipTotal >= BelviriaGameData.VIP_REGULER_TIME)
				{
					vipUser = -1;
					vipEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
					vipDailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

					BelviriaSavePref.Save("vipUser", vipUser);
					BelviriaSavePref.Save("vipEncryptedDate", vipEncryptedDate);
					BelviriaSavePref.Save("vipDailyEncryptedDate", vipDailyEncryptedDate);
					BelviriaSavePref.Save("vipCooldownElapsed", 0);

					IsVIPValid = false;
				}
				premShopData = SOGameDatabase.core.GetPremiumShopDataByVIPType(HGC.VIPType.VIP);
			}
			else if (vipUser == 2)
			{
				if (vipTotal >= BelviriaGameData.VIP_SUPER_TIME)
				{
					vipUser = -1;
					vipEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
					vipDailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

					BelviriaSavePref.Save("vipUser", vipUser);
					BelviriaSavePref.Save("vipEncryptedDate", vipEncryptedDate);
					BelviriaSavePref.Save("vipDailyEncryptedDate", vipDailyEncryptedDate);
					BelviriaSavePref.Save("vipCooldownElapsed", 0);

					IsVIPValid = false;
				}
				premShopData = SOGameDatabase.core.GetPremiumShopDataByVIPType(HGC.VIPType.SVIP);
			}


			//Add New Day Claimable VIP Reward to Mailbox
			if((IsVIPValid) && (premShopData != null))
			{
				// Daily VIP rewards accrue per whole 86400-second day since the daily stamp, and
				// the stamp is restarted now.
				float totalDailyTime = BelviriaMath.GetTotalSecondsFromEncryptedDate(vipDailyEncryptedDate);
				if(totalDailyTime >= 86400f)
				{
					// With 200000 seconds passed, days is 2, so a daily reward of 10 is mailed as
					// 20.
					int days = Mathf.FloorToInt(totalDailyTime / 86400f);
					if(days == 0)
					{
						days = 1;
					}
					vipDailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
					BelviriaSavePref.Save("vipDailyEncryptedDate", vipDailyEncryptedDate);

					int totalReward = premShopData.dailyRewards.Length;
					if(totalReward > 0)
					{
						for(int c = 0; c < totalReward; c++)
						{
							HGC.RewardSource vipSource = HGC.RewardSource.VIP;
							if(premShopData.vipType == HGC.VIPType.SVIP)
							{
								vipSource = HGC.RewardSource.SVIP;
							}
							// Each reward becomes its own mail with a random id and the current
							// stamp. AddNewMailbox rewrites the mailbox array key on every call.
							AddNewMailbox("mailbox" + BelviriaMath.GetUniqueRandomPrefix(), premShopData.dailyRewards[c].item, premShopData.dailyRewards[c].quantity * days, vipSource, BelviriaMath.GetEncodedCurrentTime());
						}
					}
					Save();
				}
			}
		}


		//Crafting
		itemCount = serializer.DeserializeInt();
		dataStrings = DecodeToStringArray(serializer.DeserializeString());
		itemCount = dataStrings.Length;
		if (itemCount > 0)
		{
			for (int b = 0; b < itemCount; b++)
			{
				saveData = dataStrings[b];
				if (!string.IsNullOrEmpty(saveData))
				{
					saveDataSplits = saveData.Split(new char[] { ',' });
					if (!IsIDCraftingAlreadyExist(saveDataSplits[0]))
					{
						BelviriaSavePlayer.CraftSaveData craftData;
						craftData.itemID = saveDataSplits[0];
						craftData.quantity = int.Parse(saveDataSplits[1]);
						// Elapsed time was written with the invariant culture and is parsed the
						// same way.
						craftData.craftElapsed = float.Parse(saveDataSplits[2], CultureInfo.InvariantCulture);
						craftData.dateInfo = saveDataSplits[3];
						this.craftSaveData.Add(craftData);
					}
				}
			}
		}

		//Daily Rewards
		this.IsDailyRewardInited = serializer.DeserializeBool();
		this.daysAttended = serializer.DeserializeInt();
		this.lastRewardDay = serializer.DeserializeInt();
		this.lastRewardMonth = serializer.DeserializeInt();
		this.lastRewardYear = serializer.DeserializeInt();
		this.lastRewardHour = serializer.DeserializeInt();
		this.lastRewardMinutes = serializer.DeserializeInt();
		this.lastRewardSeconds = serializer.DeserializeInt();
		this.currentSessionTimeSpan = this.GetNextRewardTimeSpan();
		// The new-day flag needs at least one full 24-hour span since the last reward stamp, not a
		// change of calendar date.
		if (this.currentSessionTimeSpan.Days >= 1)
		{
			this.IsNewDayDetected = true;
		}
		else
		{
			this.IsNewDayDetected = false;
		}

		// Claim flags are written back by index, so the stored count must not exceed
		// dailyRewardData's seven slots.
		itemCount = serializer.DeserializeInt();
		for (int a = 0; a < itemCount; a++)
		{
			this.dailyRewardData[a].claimed = serializer.DeserializeBool();
		}

		//Black Market
		this.lastBlackMarketID = serializer.DeserializeString();
		this.blackMarketEncryptedDate = serializer.DeserializeString();
		this.blackMarketReRollElapsed = (float)serializer.DeserializeInt();
		// The stored count is replaced by the number of ',' entries in the stock string.
		int bmCount = serializer.DeserializeInt();
		string bmCountString = serializer.DeserializeString();
		// An empty stock string means nothing was stocked, so the stock is rebuilt from the
		// catalog entry named by lastBlackMarketID.
		if (!string.IsNullOrEmpty(bmCountString))
		{
			string[] bmCountStrings = null;
			if (bmCountString.Contains(","))
			{
				bmCountStrings = bmCountString.Split(new char[] { ',' });
			}
			else
			{
				bmCountStrings = new string[1] { bmCountString };
			}

			bmCount = bmCountStrings.Length;
			blackMarketStoreData = new BelviriaMaterialData[bmCount];
			for (int a = 0; a < bmCount; a++)
			{
				string[] bmStrings = bmCountStrings[a].Split(new char[] { '~' });
				this.blackMarketStoreData[a] = new BelviriaMaterialData();
				this.blackMarketStoreData[a].item = SOGameDatabase.core.GetItemData(bmStrings[0]);
				this.blackMarketStoreData[a].quantity = int.Parse(bmStrings[1]);
			}
		}
		else
		{
			//Initialize Starting BM data
			InitializeBlackMarketItemData(SOGameDatabase.core.GetBlackMarketData(this.lastBlackMarketID));
		}

		//Advanced Rewarded Video Ads
		itemCount = serializer.DeserializeInt();
		string aravCountString = serializer.DeserializeString();
		string[] aravStringSplits = DecodeToStringArray(aravCountString);
		for (int a = 0; a < aravStringSplits.Length; a++)
		{
			string aravStr = aravStringSplits[a];
			if (!string.IsNullOrEmpty(aravStr))
			{
				string[] saveInfo = aravStr.Split(new char[] { ',' });
				if (!IsIDAdvanceVideoAdsAlreadyExist(saveInfo[0]))
				{
					AdvancedRewardedVideoAdsData advVidAds = new AdvancedRewardedVideoAdsData();
					advVidAds.id = saveInfo[0];
					advVidAds.progressCount = int.Parse(saveInfo[1]);
					advVidAds.watchDelayElapsed = float.Parse(saveInfo[2], CultureInfo.InvariantCulture);
					advVidAds.watchDelayEncryptedDate = saveInfo[3];
					advVidAds.IsCompleted = (int.Parse(saveInfo[4]) == 2) ? true : false;
					advVidAds.IsReadyToWatch = (int.Parse(saveInfo[5]) == 2) ? true : false;
					advVidAds.dailyEncryptedDate = saveInfo[6];
					this.advancedRewardedVideoAdsData.Add(advVidAds);
				}
			}
		}

		this.spinWheelEncryptedDate = serializer.DeserializeString();
		this.spinWheelRechargeElapsed = serializer.DeserializeInt();

		//Settings
		this.currentLanguage = serializer.DeserializeString();
		if (this.currentLanguage == string.Empty)
		{
			this.currentLanguage = "en";
		}

		//Tutorial Flag
		if(loadedGameVersion >= 1.4F)
		{
			int tutorialFlag = serializer.DeserializeInt();
			PlayerPrefs.SetInt("gameTutorial", tutorialFlag);
		}
		

		//CHECK IF THERE IS ALREADY ACTIVE CHARACTER
		if (!string.IsNullOrEmpty(this.usedCharacterID))
		{
			// Runs last so the selection points at the fully loaded character record.
			BelviriaSaveCharacter charData = GetCharacterData(this.usedCharacterID);
			SetSelectedCharacterData(charData);
		}
	}

	/// <summary>
	/// Splits a '='-joined record string. Empty input returns one empty string instead of an empty
	/// array, so callers' loops still run once and skip it with their IsNullOrEmpty check.
	/// </summary>
	private string[] DecodeToStringArray(string data)
	{
		//Empty Data
		if(string.IsNullOrEmpty(data))
		{
			return new string[] { string.Empty };
		}

		//Contain Delimiter String
		if(data.Contains("="))
		{
			return data.Split(new char[] { '=' });
		}

		//Normal Single Data String
		return new string[] { data };
	}

	/// <summary>
	/// Prefs-based load. When the "fantasyStory" key exists, each section is read from its own keys
	/// into the arrays built by Init, and older per-index layouts are migrated on the way. Without
	/// that key the defaults are written out instead, and developer mode may then layer test data
	/// on top.
	/// </summary>
	public void LoadPlayerData()
	{
		Debug.Log("Loading Player Data..");

		if (BelviriaSavePref.HasKey("fantasyStory"))
		{
			Debug.Log("Player Data Found !");

			if (BelviriaSavePref.HasKey("fantasyStoryVer"))
			{
				// The stored version is read before it is overwritten with the running version
				// just below.
				this.loadedGameVersion = BelviriaSavePref.LoadFloat("fantasyStoryVer");
			}

				//Current game version
				BelviriaSavePref.Save("fantasyStoryVer", BelviriaGameData.GAME_VERSION, true);

			//Player Data
			this.level = BelviriaSavePref.LoadInt("level");
			// level and exp are read without HasKey checks.
			this.exp = BelviriaSavePref.LoadInt("exp");
			if (BelviriaSavePref.HasKey("playerName"))
			{
				this.playerName = BelviriaSavePref.LoadString("playerName");
			}
			this.golds = BelviriaSavePref.LoadFloat("golds");
			this.diamonds = BelviriaSavePref.LoadFloat("diamonds");
			this.goods = BelviriaSavePref.LoadFloat("goods");
			this.premiumUser = BelviriaSavePref.LoadBool("premiumUser");
			this.totalBuyPremium = BelviriaSavePref.LoadInt("totalBuyPremium");
			this.totalGoldSpend = BelviriaSavePref.LoadInt("totalGoldSpend");
			this.totalDiamondSpend = BelviriaSavePref.LoadInt("totalDiamondSpend");
			this.alreadyRated = BelviriaSavePref.LoadBool("alreadyRated");

			//Items
			this.inventorySaveData = new List<InventorySaveData>();
			// Items are rebuilt from scratch here, unlike the byte loader, which appends to the
			// existing list.
			int itemCount = 0;
			//DEPRECATED
			if (BelviriaSavePref.HasKey("item_count"))
			{
				// Migrates the older layout of item_count plus item0, item1, and so on. Each
				// record is added to the list and its key deleted, then SaveAllItems writes the
				// merged list under the array key that is read next.
				Debug.Log("OLD ITEM SAVE DATA FOUND !!");

				itemCount = BelviriaSavePref.LoadInt("item_count");
				if (itemCount > 0)
				{
					for (int b = 0; b < itemCount; b++)
					{
						if (BelviriaSavePref.HasKey("item" + b))
						{
							string[] stringSplits = BelviriaSavePref.LoadString("item" + b).Split(new char[] { ',' });

							BelviriaSavePlayer.InventorySaveData invData = new BelviriaSavePlayer.InventorySaveData();
							invData.id = stringSplits[0];
							invData.item = SOGameDatabase.core.GetItemData(stringSplits[1]);
							invData.quantity = int.Parse(stringSplits[2]);
							invData.upgradeLevel = int.Parse(stringSplits[3]);
							invData.gradeTier = (HGC.GradeTier)Enum.Parse(typeof(HGC.GradeTier), stringSplits[4]);
							string bonusDataStr = stringSplits[5];
							if (bonusDataStr != "null")
							{
								string[] bonusDataStrSplits = null;
								if (bonusDataStr.Contains("~"))
								{
									bonusDataStrSplits = bonusDataStr.Split(new char[] { '~' });
								}
								else
								{
									bonusDataStrSplits = new string[1] { bonusDataStr };
								}

								invData.bonusData = new List<BelviriaAttributesBonusData>();
								int strSplitCount = bonusDataStrSplits.Length;
								for (int c = 0; c < strSplitCount; c++)
								{
									string[] subBonusData = bonusDataStrSplits[c].Split(new char[] { '^' });
									BelviriaAttributesBonusData attBonusData = new BelviriaAttributesBonusData();
									attBonusData.attributes = (HGC.UnitAttributes)Enum.Parse(typeof(HGC.UnitAttributes), subBonusData[0]);
									attBonusData.addType = (HGC.AdditionalType)Enum.Parse(typeof(HGC.AdditionalType), subBonusData[1]);
									attBonusData.fromAttribute = (HGC.UnitAttributes)Enum.Parse(typeof(HGC.UnitAttributes), subBonusData[2]);
									// This older layout's bonus value is parsed with the current
									// culture, while the newer array layout uses the invariant
									// culture.
									attBonusData.value = float.Parse(subBonusData[3]);

									invData.bonusData.Add(attBonusData);
								}
							}
							invData.usedByUnitID = stringSplits[6];
							this.inventorySaveData.Add(invData);

							BelviriaSavePref.DeleteKey("item" + b);
						}
					}
				}
				BelviriaSavePref.DeleteKey("item_count");
				SaveAllItems();
			}

			// Records that the migration above just added are also present in this array, and the
			// id check below keeps them from being added twice.
			string[] dataStrings = BelviriaObscurePlayerPrefsX.GetStringArray("InventoryItemsX");
			itemCount = dataStrings.Length;
			if (itemCount > 0)
			{
				string saveData;
				string[] saveDataSplits;
				for (int b = 0; b < itemCount; b++)
				{
					saveData = dataStrings[b];
					if (!string.IsNullOrEmpty(saveData))
					{
						saveDataSplits = saveData.Split(new char[] { ',' });
						if (!IsIDItemAlreadyExist(saveDataSplits[0]))
						{
							BelviriaSavePlayer.InventorySaveData invData = new BelviriaSavePlayer.InventorySaveData();
							invData.id = saveDataSplits[0];
							invData.item = SOGameDatabase.core.GetItemData(saveDataSplits[1]);
							// A catalog id that no longer resolves is logged but still loaded,
							// with a null item.
							if (invData.item == null)
							{
								Debug.Log("ITEM NOT FOUND : " + saveDataSplits[1]);
							}
							invData.quantity = int.Parse(saveDataSplits[2]);
							invData.upgradeLevel = int.Parse(saveDataSplits[3]);
							invData.gradeTier = (HGC.GradeTier)Enum.Parse(typeof(HGC.GradeTier), saveDataSplits[4]);
							string bonusDataStr = saveDataSplits[5];
							if (bonusDataStr != "null")
							{
								string[] bonusDataStrSplits = null;
								if (bonusDataStr.Contains("~"))
								{
									bonusDataStrSplits = bonusDataStr.Split(new char[] { '~' });
								}
								else
								{
									bonusDataStrSplits = new string[1] { bonusDataStr };
								}

								invData.bonusData = new List<BelviriaAttributesBonusData>();
								int strSplitCount = bonusDataStrSplits.Length;
								for (int c = 0; c < strSplitCount; c++)
								{
									string[] subBonusData = bonusDataStrSplits[c].Split(new char[] { '^' });
									BelviriaAttributesBonusData attBonusData = new BelviriaAttributesBonusData();
									attBonusData.attributes = (HGC.UnitAttributes)Enum.Parse(typeof(HGC.UnitAttributes), subBonusData[0]);
									attBonusData.addType = (HGC.AdditionalType)Enum.Parse(typeof(HGC.AdditionalType), subBonusData[1]);
									attBonusData.fromAttribute = (HGC.UnitAttributes)Enum.Parse(typeof(HGC.UnitAttributes), subBonusData[2]);
									attBonusData.value = float.Parse(subBonusData[3], CultureInfo.InvariantCulture);

									invData.bonusData.Add(attBonusData);
								}
							}
							invData.usedByUnitID = saveDataSplits[6];
							this.inventorySaveData.Add(invData);
						}
					}
				}
			}


			//NEW PLAYER CHARACTER SAVE DATA
			int unitCount = SOGameDatabase.core.allUnitData.Length;
			for (int a = 0; a < unitCount; a++)
			{
				string id = SOGameDatabase.core.allUnitData[a].id;
				if (BelviriaSavePref.HasKey("hero_" + id))
				{
					// Characters are keyed "hero_" plus the catalog id. A unit with no key keeps
					// its defaults.
					string[] charString = BelviriaSavePref.LoadString("hero_" + id).Split(new char[] { ',' });
					characterDatas[a].owned = (int.Parse(charString[0]) == 1) ? true : false;
					characterDatas[a].level = int.Parse(charString[1]);
					characterDatas[a].exp = int.Parse(charString[2]);
					if (charString.Length > 3)
					{
						characterDatas[a].star = int.Parse(charString[3]);
					}
					characterDatas[a].discovered = (int.Parse(charString[4]) == 1) ? true : false;
					string[] equipmentString = charString[5].Split(new char[] { '-' });
					characterDatas[a].equipments[0].data = GetInventorySaveData(equipmentString[0]);
					characterDatas[a].equipments[1].data = GetInventorySaveData(equipmentString[1]);
					if (equipmentString[0] != "null" && characterDatas[a].equipments[0].data == null)
					{
						characterDatas[a].equipments[0].data = GetUnitEquipmentSaveData(characterDatas[a].charID, 0);
					}
					if (equipmentString[1] != "null" && characterDatas[a].equipments[1].data == null)
					{
						characterDatas[a].equipments[1].data = GetUnitEquipmentSaveData(characterDatas[a].charID, 1);
					}

					if (!string.IsNullOrEmpty(charString[6]))
					{
						string[] skill2048Strings = null;
						if(charString[6].Contains("-"))
						{
							skill2048Strings = charString[6].Split(new char[] { '-' });
						}
						else
						{
							skill2048Strings = new string[1] { charString[6] };
						}
						
						int skillCount = skill2048Strings.Length;
						if(skillCount > 0)
						{
							for (int b = 0; b < skillCount; b++)
							{
								string[] skillSplits = skill2048Strings[b].Split(new char[] {'^'});
								skillSplits[0] = SOGameDatabase.core.allUnitData[a].skill2048s[b].id;
								BelviriaSaveCharacter.Skills2048 char2048 = characterDatas[a].GetCharacterSkill2048Data(skillSplits[0]);
								char2048.level = int.Parse(skillSplits[1]);
							}
						}
					}


					//Get Rebirth Character ID
					characterDatas[a].rebirthCharID = charString[7];

				}
			}
			// Applied through SetSelectedCharacterData at the end of loading.
			this.usedCharacterID = BelviriaSavePref.LoadString("usedCharacterID");

			//LEVEL DATA

			//Selected Map
			if(BelviriaSavePref.HasKey("curSelectedDifficulty"))
			{
				// Each selection key is optional; a missing key leaves the SetInitialData default.
				this.currentSelectedDifficulty = (HGC.LevelDifficulty)Enum.Parse(typeof(HGC.LevelDifficulty), BelviriaSavePref.LoadString("curSelectedDifficulty"));
			}
			if (BelviriaSavePref.HasKey("curSelectedChapter"))
			{
				this.curSelectedChapter = BelviriaSavePref.LoadString("curSelectedChapter");
			}
			if (BelviriaSavePref.HasKey("lastProgressChapter"))
			{
				this.lastProgressChapter = BelviriaSavePref.LoadString("lastProgressChapter");
			}
			if (BelviriaSavePref.HasKey("lastProgressLevel"))
			{
				this.lastProgressLevel = BelviriaSavePref.LoadString("lastProgressLevel");
			}
			if(BelviriaSavePref.HasKey("lastSelectedDifficulty"))
			{
				this.lastSelectedDifficulty = (HGC.LevelDifficulty)Enum.Parse(typeof(HGC.LevelDifficulty), BelviriaSavePref.LoadString("lastSelectedDifficulty"));
			}


			//Get Total In Seconds from last play
			int lDay = BelviriaSavePref.LoadInt("lastDay");
			int lMonth = BelviriaSavePref.LoadInt("lastMonth");
			int lYear = BelviriaSavePref.LoadInt("lastYear");
			int lHour = BelviriaSavePref.LoadInt("lastHour");
			int lMinute = BelviriaSavePref.LoadInt("lastMinute");
			int lSecond = BelviriaSavePref.LoadInt("lastSecond");
			System.DateTime lastDate = new System.DateTime(lYear, lMonth, lDay, lHour, lMinute, lSecond);
			System.DateTime currentDate = System.DateTime.Now;
			// Seconds since the wall-clock time written by SaveDateTime.
			totalSecondsFromLastPlay = (float)currentDate.Subtract(lastDate).TotalSeconds;
			// Energy has its own keys and replays recharge the same way as the byte loader.
			LoadEnergy();

			//Buildings
			int buildingCount = 0;
			//DEPRECATED
			if (BelviriaSavePref.HasKey("building_count"))
			{
				// Same migration pattern as the items: the per-index building keys are copied in,
				// deleted, and rewritten under "BuildingsX".
				Debug.Log("OLD BUILDING SAVE DATA FOUND !!");

				buildingCount = BelviriaSavePref.LoadInt("building_count");
				if (buildingCount > 0)
				{
					for (int b = 0; b < buildingCount; b++)
					{
						if (BelviriaSavePref.HasKey("building" + b))
						{
							string[] stringSplits = BelviriaSavePref.LoadString("building" + b).Split(new char[] { ',' });

							BelviriaSavePlayer.BuildingSaveData buildingData = new BelviriaSavePlayer.BuildingSaveData();
							buildingData.id = stringSplits[0];
							buildingData.buildingID = stringSplits[1];
							buildingData.level = int.Parse(stringSplits[2]);
							buildingData.scaleX = int.Parse(stringSplits[3]);
							buildingData.tileX = int.Parse(stringSplits[4]);
							buildingData.tileY = int.Parse(stringSplits[5]);
							buildingData.payoutElapsed = float.Parse(stringSplits[6]);
							buildingData.param = (stringSplits[7] != "null") ? stringSplits[7] : string.Empty;
							buildingData.encryptedDate = stringSplits[8];
							buildingData.upgradeElapsed = float.Parse(stringSplits[9]);
							buildingData.upgradeEncryptedDate = stringSplits[10];
							buildingData.IsUpgrading = (int.Parse(stringSplits[11]) == 2) ? true : false;
							buildingData.IsNewBuilding = (int.Parse(stringSplits[12]) == 2) ? true : false;
							this.buildingSaveData.Add(buildingData);

							BelviriaSavePref.DeleteKey("building" + b);
						}
					}
				}
				BelviriaSavePref.DeleteKey("building_count");
				SaveAllBuildings();
			}

			string[] buildingStrings = BelviriaObscurePlayerPrefsX.GetStringArray("BuildingsX");
			buildingCount = buildingStrings.Length;
			if (buildingCount > 0)
			{
				string saveData;
				string[] saveDataSplits;
				for (int b = 0; b < buildingCount; b++)
				{
					saveData = buildingStrings[b];
					if (!string.IsNullOrEmpty(saveData))
					{
						saveDataSplits = saveData.Split(new char[] { ',' });

						// The id check drops records the migration already added.
						if (!IsIDBuildingAlreadyExist(saveDataSplits[0]))
						{
							BelviriaSavePlayer.BuildingSaveData buildingData = new BelviriaSavePlayer.BuildingSaveData();
							buildingData.id = saveDataSplits[0];
							buildingData.buildingID = saveDataSplits[1];
							buildingData.level = int.Parse(saveDataSplits[2]);
							buildingData.scaleX = int.Parse(saveDataSplits[3]);
							buildingData.tileX = int.Parse(saveDataSplits[4]);
							buildingData.tileY = int.Parse(saveDataSplits[5]);
							buildingData.payoutElapsed = float.Parse(saveDataSplits[6]);
							buildingData.param = (saveDataSplits[7] != "null") ? saveDataSplits[7] : string.Empty;
							buildingData.encryptedDate = saveDataSplits[8];
							buildingData.upgradeElapsed = float.Parse(saveDataSplits[9]);
							buildingData.upgradeEncryptedDate = saveDataSplits[10];
							buildingData.IsUpgrading = (int.Parse(saveDataSplits[11]) == 2) ? true : false;
							buildingData.IsNewBuilding = (int.Parse(saveDataSplits[12]) == 2) ? true : false;
							this.buildingSaveData.Add(buildingData);
						}
					}
				}
			}



			//Building Authority
			unitCount = this.buildingAuthoritySaveData.Length;
			for (int a = 0; a < unitCount; a++)
			{
				BelviriaSavePlayer.BuildingAuthotirySaveData buildingAutData = this.buildingAuthoritySaveData[a];
				if (BelviriaSavePref.HasKey("building_" + buildingAutData.buildingID))
				{
					string[] buildingString = BelviriaSavePref.LoadString("building_" + buildingAutData.buildingID).Split(new char[] { ',' });
					buildingAutData.discovered = (int.Parse(buildingString[0]) == 2) ? true : false;
					buildingAutData.owned = (int.Parse(buildingString[1]) == 2) ? true : false;
					buildingAutData.placed = (int.Parse(buildingString[2]) == 2) ? true : false;
					buildingAutData.quantity = (int.Parse(buildingString[3]));
				}
			}

			//Level
			int worldCount = BelviriaGameData.allWorldData.Length;
			for (int a = 0; a < worldCount; a++)
			{
				//World Info
				string worldLabel = "world" + BelviriaGameData.allWorldData[a].worldID;
				if (BelviriaSavePref.HasKey(worldLabel))
				{
					int lockFinishInfo = BelviriaSavePref.LoadInt(worldLabel);
					string resultString = lockFinishInfo.ToString();
					int result = int.Parse(resultString[0].ToString());
					// The int is read back digit by digit: 12 gives locked false and finished
					// true.
					bool IsLocked = (int.Parse(resultString[0].ToString()) == 2) ? true : false;
					bool IsFinished = (int.Parse(resultString[1].ToString()) == 2) ? true : false;
					worldSaveData[a].locked = IsLocked;
					worldSaveData[a].finished = IsFinished;

					int chapterCount = BelviriaGameData.allWorldData[a].chapterData.Length;
					for (int b = 0; b < chapterCount; b++)
					{
						string chapterLabel = "chapter" + BelviriaGameData.allWorldData[a].chapterData[b].chapterID;
						if (BelviriaSavePref.HasKey(chapterLabel))
						{
							lockFinishInfo = BelviriaSavePref.LoadInt(chapterLabel);
							resultString = lockFinishInfo.ToString();

							IsLocked = (int.Parse(resultString[0].ToString()) == 2) ? true : false;
							IsFinished = (int.Parse(resultString[1].ToString()) == 2) ? true : false;

							worldSaveData[a].chapterSaveData[b].locked = IsLocked;
							worldSaveData[a].chapterSaveData[b].finished = IsFinished;

							int levelCount = BelviriaGameData.allWorldData[a].chapterData[b].levelData.Length;
							for (int c = 0; c < levelCount; c++)
							{
								string levelLabel = chapterLabel + "_" + BelviriaGameData.allWorldData[a].chapterData[b].levelData[c].levelID;
								if (BelviriaSavePref.HasKey(levelLabel))
								{
									string[] saveStrings = BelviriaSavePref.LoadString(levelLabel).Split(new char[] { '~' });
									bool levelLocked = (int.Parse(saveStrings[0]) == 2) ? true : false;
									bool levelFinished = (int.Parse(saveStrings[1]) == 2) ? true : false;
									bool levelHint = (int.Parse(saveStrings[2]) == 2) ? true : false;
									int score = int.Parse(saveStrings[3]);
									int star = int.Parse(saveStrings[4]);

									//Apply Data
									worldSaveData[a].chapterSaveData[b].levelSaveData[c].locked = levelLocked;
									worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished = levelFinished;
									worldSaveData[a].chapterSaveData[b].levelSaveData[c].usingHint = levelHint;
									worldSaveData[a].chapterSaveData[b].levelSaveData[c].score = score;
									worldSaveData[a].chapterSaveData[b].levelSaveData[c].star = star;
								}
							}
						}
					}
				}
			}

			//Unlock Next Difficulty
			BelviriaSavePlayer.LevelSaveData levelSaveData = GetLevelSaveData(HGC.LevelDifficulty.EASY, "10", "20");
			if (levelSaveData.finished)
			{
				UnlockChapter(HGC.LevelDifficulty.MEDIUM, "1001");
				UnlockLevel(HGC.LevelDifficulty.MEDIUM, "1001", "1");
			}
			BelviriaSavePlayer.LevelSaveData levelSaveData2 = GetLevelSaveData(HGC.LevelDifficulty.MEDIUM, "1010", "20");
			if (levelSaveData2.finished)
			{
				UnlockChapter(HGC.LevelDifficulty.HARD, "10001");
				UnlockLevel(HGC.LevelDifficulty.HARD, "10001", "1");
			}

			//Achievement
			unitCount = SOGameDatabase.core.allAchievementData.Length;
			for (int a = 0; a < unitCount; a++)
			{
				string achLabel = "achievement_" + SOGameDatabase.core.allAchievementData[a].id;
				if (BelviriaSavePref.HasKey(achLabel))
				{
					// Same six-part '-' record and daily reset as the byte loader.
					string[] dataString = BelviriaSavePref.LoadString(achLabel).Split(new char[] { '-' });
					achievementSaveData[a].incLevel = int.Parse(dataString[0]);
					string ach = dataString[1][0].ToString();
					bool accepted = (int.Parse(dataString[1][0].ToString()) == 2) ? true : false;
					bool showed = (int.Parse(dataString[1][1].ToString()) == 2) ? true : false;
					bool claimed = (int.Parse(dataString[1][2].ToString()) == 2) ? true : false;
					bool completed = (int.Parse(dataString[3]) == 2) ? true : false;
					achievementSaveData[a].accepted = accepted;
					achievementSaveData[a].showed = showed;
					achievementSaveData[a].rewardClaimed = claimed;
					achievementSaveData[a].progress = int.Parse(dataString[2]);
					achievementSaveData[a].encryptedDate = dataString[4];
					achievementSaveData[a].targetProgress = int.Parse(dataString[5]);
					achievementSaveData[a].completed = completed;

					if (SOGameDatabase.core.allAchievementData[a].season == HGC.AchievementSeason.Daily)
					{
						float totalSeconds = BelviriaMath.GetTotalSecondsFromEncryptedDate(achievementSaveData[a].encryptedDate);
						if (totalSeconds >= 86400f)
						{
							achievementSaveData[a].rewardClaimed = false;
							achievementSaveData[a].incLevel = 0;
							achievementSaveData[a].progress = 0;
							achievementSaveData[a].targetProgress = 0;
							achievementSaveData[a].completed = false;
							achievementSaveData[a].incLevel = 0;
							achievementSaveData[a].showed = SOGameDatabase.core.allAchievementData[a].autoVisible;
							achievementSaveData[a].accepted = (SOGameDatabase.core.allAchievementData[a].type == HGC.AchievementType.Quest) ? false : true;
							achievementSaveData[a].encryptedDate = BelviriaMath.GetEncodedCurrentTime();
						}
					}

				}
			}

			//Mailbox
			int mailCount = 0;
			//DEPRECATED
			if (BelviriaSavePref.HasKey("mailbox_count"))
			{
				// Mailbox migration from per-index keys to "MailboxesX"; each migrated mail's
				// expiry is reduced by the time since its stamp.
				Debug.Log("OLD MAILBOX SAVE DATA FOUND !!");

				mailCount = BelviriaSavePref.LoadInt("mailbox_count");
				if (mailCount > 0)
				{
					for (int b = 0; b < mailCount; b++)
					{
						if (BelviriaSavePref.HasKey("mailbox_" + b))
						{
							string[] stringSplits = BelviriaSavePref.LoadString("mailbox_" + b).Split(new char[] { ',' });

							BelviriaSavePlayer.MailBoxSaveData mailboxData = new BelviriaSavePlayer.MailBoxSaveData();
							mailboxData.id = stringSplits[0];
							mailboxData.read = (int.Parse(stringSplits[1]) == 2) ? true : false;

							//Item Reward
							mailboxData.itemRewardData = SOGameDatabase.core.GetItemData(stringSplits[2]);
							mailboxData.itemRewardCount = int.Parse(stringSplits[3]);
							mailboxData.source = (HGC.RewardSource)Enum.Parse(typeof(HGC.RewardSource), stringSplits[4]);
							mailboxData.expireElapsed = float.Parse(stringSplits[5]);
							mailboxData.sourceId = stringSplits[6];
							mailboxData.rewardClaimed = (int.Parse(stringSplits[7]) == 2) ? true : false;
							mailboxData.encryptedDate = stringSplits[8];
							float totalElapsed = mailboxData.expireElapsed - BelviriaMath.GetTotalSecondsFromEncryptedDate(mailboxData.encryptedDate);
							mailboxData.expireElapsed = totalElapsed;
							mailboxData.encryptedDate = BelviriaMath.GetEncodedCurrentTime();
							this.mailboxSaveData.Add(mailboxData);

							BelviriaSavePref.DeleteKey("mailbox_" + b);
						}
					}
				}
				BelviriaSavePref.DeleteKey("mailbox_count");
				SaveAllMailBox();
			}
			// Newer mail records have their expiry reduced by the time since their stamp and are
			// then restamped now.
			string[] mailboxStrings = BelviriaObscurePlayerPrefsX.GetStringArray("MailboxesX");
			mailCount = mailboxStrings.Length;
			if (mailCount > 0)
			{
				string saveData;
				string[] saveDataSplits;
				for (int b = 0; b < mailCount; b++)
				{
					saveData = mailboxStrings[b];
					if (!string.IsNullOrEmpty(saveData))
					{
						saveDataSplits = saveData.Split(new char[] { ',' });

						if (!IsIDMailboxAlreadyExist(saveDataSplits[0]))
						{
							BelviriaSavePlayer.MailBoxSaveData mailboxData = new BelviriaSavePlayer.MailBoxSaveData();
							mailboxData.id = saveDataSplits[0];
							mailboxData.read = (int.Parse(saveDataSplits[1]) == 2) ? true : false;

							//Item Reward
							mailboxData.itemRewardData = SOGameDatabase.core.GetItemData(saveDataSplits[2]);
							mailboxData.itemRewardCount = int.Parse(saveDataSplits[3]);
							mailboxData.source = (HGC.RewardSource)Enum.Parse(typeof(HGC.RewardSource), saveDataSplits[4]);
							mailboxData.expireElapsed = float.Parse(saveDataSplits[5], CultureInfo.InvariantCulture);
							mailboxData.sourceId = saveDataSplits[6];
							mailboxData.rewardClaimed = (int.Parse(saveDataSplits[7]) == 2) ? true : false;
							mailboxData.encryptedDate = saveDataSplits[8];

							float totalElapsed = mailboxData.expireElapsed - BelviriaMath.GetTotalSecondsFromEncryptedDate(mailboxData.encryptedDate);
							mailboxData.expireElapsed = totalElapsed;
							mailboxData.encryptedDate = BelviriaMath.GetEncodedCurrentTime();

							this.mailboxSaveData.Add(mailboxData);
						}
					}
				}
			}


			//VIP
			this.vipUser = BelviriaSavePref.LoadInt("vipUser");
			this.vipEncryptedDate = BelviriaSavePref.LoadString("vipEncryptedDate");

			//Daily VIP Reward Added
			if (BelviriaSavePref.HasKey("vipDailyEncryptedDate"))
			{
				// Older profiles without the daily VIP key get the current in-memory values
				// written out, which are the SetInitialData defaults.
				this.vipDailyEncryptedDate = BelviriaSavePref.LoadString("vipDailyEncryptedDate");
				this.vipCooldownElapsed = BelviriaSavePref.LoadInt("vipCooldownElapsed");
			}
			else
			{
				BelviriaSavePref.Save("vipDailyEncryptedDate", this.vipDailyEncryptedDate);
				BelviriaSavePref.Save("vipCooldownElapsed", Mathf.RoundToInt(this.vipCooldownElapsed));
			}


			// Same tier expiry and daily mailbox reward logic as the byte loader.
			if (vipUser > 0)
			{
				SOPremiumShopData premShopData = null;
				float vipTotal = BelviriaMath.GetTotalSecondsFromEncryptedDate(vipEncryptedDate);
				bool IsVIPValid = true;
				if (vipUser == 1)
				{
					if (vipTotal >= BelviriaGameData.VIP_REGULER_TIME)
					{
						vipUser = -1;
						vipEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
						vipDailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

						BelviriaSavePref.Save("vipUser", vipUser);
						BelviriaSavePref.Save("vipEncryptedDate", vipEncryptedDate);
						BelviriaSavePref.Save("vipDailyEncryptedDate", vipDailyEncryptedDate);
						BelviriaSavePref.Save("vipCooldownElapsed", 0);

						IsVIPValid = false;
					}
					premShopData = SOGameDatabase.core.GetPremiumShopDataByVIPType(HGC.VIPType.VIP);
				}
				else if (vipUser == 2)
				{
					if (vipTotal >= BelviriaGameData.VIP_SUPER_TIME)
					{
						vipUser = -1;
						vipEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
						vipDailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

						BelviriaSavePref.Save("vipUser", vipUser);
						BelviriaSavePref.Save("vipEncryptedDate", vipEncryptedDate);
						BelviriaSavePref.Save("vipDailyEncryptedDate", vipDailyEncryptedDate);
						BelviriaSavePref.Save("vipCooldownElapsed", 0);

						IsVIPValid = false;
					}
					premShopData = SOGameDatabase.core.GetPremiumShopDataByVIPType(HGC.VIPType.SVIP);
				}


				//Add New Day Claimable VIP Reward to Mailbox
				if ((IsVIPValid) && (premShopData != null))
				{
					float totalDailyTime = BelviriaMath.GetTotalSecondsFromEncryptedDate(vipDailyEncryptedDate);
					if (totalDailyTime >= 86400f)
					{
						int days = Mathf.FloorToInt(totalDailyTime / 86400f);
						if (days == 0)
						{
							days = 1;
						}
						vipDailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
						BelviriaSavePref.Save("vipDailyEncryptedDate", vipDailyEncryptedDate);

						int totalReward = premShopData.dailyRewards.Length;
						if (totalReward > 0)
						{
							for (int c = 0; c < totalReward; c++)
							{
								HGC.RewardSource vipSource = HGC.RewardSource.VIP;
								if (premShopData.vipType == HGC.VIPType.SVIP)
								{
									vipSource = HGC.RewardSource.SVIP;
								}
								AddNewMailbox("mailbox" + BelviriaMath.GetUniqueRandomPrefix(), premShopData.dailyRewards[c].item, premShopData.dailyRewards[c].quantity * days, vipSource, BelviriaMath.GetEncodedCurrentTime());
							}
						}
						Save();
					}
				}
			}


			//Crafting
			int craftCount = 0;
			//DEPRECATED
			if (BelviriaSavePref.HasKey("craftingList_count"))
			{
				// Crafting migration from per-index keys to "CraftingListX".
				Debug.Log("OLD CRAFTING SAVE DATA FOUND !!");

				craftCount = BelviriaSavePref.LoadInt("craftingList_count");
				if (craftCount > 0)
				{
					for (int b = 0; b < craftCount; b++)
					{
						if (BelviriaSavePref.HasKey("craftingList_" + b))
						{
							string[] stringSplits = BelviriaSavePref.LoadString("craftingList_" + b).Split(new char[] { ',' });

							BelviriaSavePlayer.CraftSaveData craftData;
							craftData.itemID = stringSplits[0];
							craftData.quantity = int.Parse(stringSplits[1]);
							craftData.craftElapsed = float.Parse(stringSplits[2]);
							craftData.dateInfo = stringSplits[3];
							this.craftSaveData.Add(craftData);

							BelviriaSavePref.DeleteKey("craftingList_" + b);
						}
					}
				}
				BelviriaSavePref.DeleteKey("craftingList_count");
				SaveCraftList();
			}

			string[] craftStrings = BelviriaObscurePlayerPrefsX.GetStringArray("CraftingListX");
			craftCount = craftStrings.Length;
			if (craftCount > 0)
			{
				string saveData;
				string[] saveDataSplits;
				for (int b = 0; b < craftCount; b++)
				{
					saveData = craftStrings[b];
					if (!string.IsNullOrEmpty(saveData))
					{
						saveDataSplits = saveData.Split(new char[] { ',' });
						if (!IsIDCraftingAlreadyExist(saveDataSplits[0]))
						{
							BelviriaSavePlayer.CraftSaveData craftData;
							craftData.itemID = saveDataSplits[0];
							craftData.quantity = int.Parse(saveDataSplits[1]);
							craftData.craftElapsed = float.Parse(saveDataSplits[2], CultureInfo.InvariantCulture);
							craftData.dateInfo = saveDataSplits[3];
							this.craftSaveData.Add(craftData);
						}
					}
				}
			}



			//Daily Rewards
			if (BelviriaSavePref.HasKey("IsDailyRewardInited"))
			{
				// Daily reward state is read only once it has been set up; otherwise the
				// SetInitialData values stay.
				this.IsDailyRewardInited = BelviriaSavePref.LoadBool("IsDailyRewardInited");
				this.daysAttended = BelviriaSavePref.LoadInt("daysAttended");
				this.lastRewardDay = BelviriaSavePref.LoadInt("lastRewardDay");
				this.lastRewardMonth = BelviriaSavePref.LoadInt("lastRewardMonth");
				this.lastRewardYear = BelviriaSavePref.LoadInt("lastRewardYear");
				this.lastRewardHour = BelviriaSavePref.LoadInt("lastRewardHour");
				this.lastRewardMinutes = BelviriaSavePref.LoadInt("lastRewardMinutes");
				this.lastRewardSeconds = BelviriaSavePref.LoadInt("lastRewardSeconds");
				// The new-day flag needs at least one full 24-hour span since the last reward.
				this.currentSessionTimeSpan = this.GetNextRewardTimeSpan();
				if (this.currentSessionTimeSpan.Days >= 1)
				{
					this.IsNewDayDetected = true;
				}
				else
				{
					this.IsNewDayDetected = false;
				}

				int totalDays = this.dailyRewardData.Length;
				for (int a = 0; a < totalDays; a++)
				{
					// Claim flags are read from keys named by each slot's id.
					this.dailyRewardData[a].claimed = BelviriaSavePref.LoadBool((dailyRewardData[a].id));
				}
			}

			//Total Login Hours (1 day = 86400 seconds)
			if (BelviriaSavePref.HasKey("totalPlayTime"))
			{
				// Stored as an int by SaveTotalTime.
				this.totalPlayTime = BelviriaSavePref.LoadInt("totalPlayTime");
			}
			else
			{
				// Profiles without a stored play time are given one day per attended day, so
				// daysAttended 3 gives 259200 seconds; the estimate is saved right away.
				this.totalPlayTime = this.daysAttended * 86400f;
				BelviriaSavePref.Save("totalPlayTime", (int)this.totalPlayTime);
			}

			//Black Market
			LoadBlackMarketData();

			//Advanced Rewarded Video Ads
			LoadAdvancedRewardedVideoAdsData();

			//Spin Wheel
			LoadSpinWheelData();

			//Settings
			this.currentLanguage = BelviriaSavePref.LoadString("currentLanguage");
			// An empty stored language falls back to "en".
			if (this.currentLanguage == string.Empty)
			{
				this.currentLanguage = "en";
			}

			//CHECK IF THERE IS ALREADY ACTIVE CHARACTER
			if(!string.IsNullOrEmpty(this.usedCharacterID))
			{
				BelviriaSaveCharacter charData = GetCharacterData(this.usedCharacterID);
				SetSelectedCharacterData(charData);
			}
		}
		else
		{
			// With no saved profile, the defaults from Init are written, which also creates the
			// "fantasyStory" marker for later loads.
			SavePlayerData();
		}


		// In developer mode the first run grants the test profile once and records that with the
		// "IsFakeDataInited" key. Later runs only reapply the chapter unlocks and save.
		if (BelviriaGameConfig.DeveloperMode)
		{
			if (!BelviriaSavePref.HasKey("IsFakeDataInited"))
			{
				BelviriaSavePref.Save("IsFakeDataInited", 1);

				Debug.Log("Loading Fake Data : " + BelviriaGameConfig.DeveloperMode);

				this.SetFakeBaseData();
			}
			else
			{
				this.SetFakeChapterData();
				this.SavePlayerData();
				this.Save();
			}
		}

		if (BelviriaGameData.showLogs)
		{
			Debug.Log("Load Player Data Complete!!");
		}
	}

	/// <summary>
	/// Writes the spin-wheel state without calling Save() itself.
	/// </summary>
	public void SaveSpinWheelData()
	{
		BelviriaSavePref.Save("spinWheelEncryptedDate", this.spinWheelEncryptedDate);
		BelviriaSavePref.Save("spinWheelRechargeElapsed", Mathf.RoundToInt(this.spinWheelRechargeElapsed));
	}

	/// <summary>
	/// Writes the four VIP keys, with the cooldown rounded to whole seconds.
	/// </summary>
	public void SaveVIPInfo()
	{
		BelviriaSavePref.Save("vipUser", vipUser);
		BelviriaSavePref.Save("vipEncryptedDate", vipEncryptedDate);
		BelviriaSavePref.Save("vipDailyEncryptedDate", vipDailyEncryptedDate);
		BelviriaSavePref.Save("vipCooldownElapsed", Mathf.RoundToInt(vipCooldownElapsed));
	}

	/// <summary>
	/// Writes the "discovered,owned,placed,quantity" record, flags as 2 for true and 1 for false,
	/// for every authority record whose buildingID matches.
	/// </summary>
	public void SaveBuildingAuthority(string id)
	{
		int total = this.buildingAuthoritySaveData.Length;
		for(int a = 0; a < total; a++)
		{
			BelviriaSavePlayer.BuildingAuthotirySaveData buildingData = buildingAuthoritySaveData[a];
			if(buildingData.buildingID == id)
			{
				int discoverState = (buildingData.discovered) ? 2 : 1;
				int ownState = (buildingData.owned) ? 2 : 1;
				int placedState = (buildingData.placed) ? 2 : 1;
				int quantity = (buildingData.quantity);
				string saveInfo = discoverState + "," + ownState + "," + placedState + "," + quantity;
				BelviriaSavePref.Save("building_" + buildingData.buildingID, saveInfo);
			}
		}
	}

	/// <summary>
	/// Same record as SaveBuildingAuthority, written for every catalog building.
	/// </summary>
	public void SaveAllBuildingsAuthority()
	{
		int total = this.buildingAuthoritySaveData.Length;
		for (int a = 0; a < total; a++)
		{
			BelviriaSavePlayer.BuildingAuthotirySaveData buildingData = buildingAuthoritySaveData[a];
			int discoverState = (buildingData.discovered) ? 2 : 1;
			int ownState = (buildingData.owned) ? 2 : 1;
			int placedState = (buildingData.placed) ? 2 : 1;
			int quantity = (buildingData.quantity);
			string saveInfo = discoverState + "," + ownState + "," + placedState + "," + quantity;
			BelviriaSavePref.Save("building_" + buildingData.buildingID, saveInfo);
		}
	}

	/// <summary>
	/// Writes the market id, stamp and rounded timer. The stock string is written only when stock
	/// exists, so LoadBlackMarketData's empty-string test is what brings back catalog stock.
	/// </summary>
	public void SaveBlackMarketData()
	{
		BelviriaSavePref.Save("lastBlackMarketID", this.lastBlackMarketID);
		BelviriaSavePref.Save("blackMarketEncryptedDate", this.blackMarketEncryptedDate);
		BelviriaSavePref.Save("blackMarketReRollElapsed", Mathf.RoundToInt(this.blackMarketReRollElapsed));

		if (this.blackMarketStoreData != null)
		{
			string bmData = string.Empty;
			int count = this.blackMarketStoreData.Length;
			for (int a = 0; a < count; a++)
			{
				bmData += this.blackMarketStoreData[a].item.id + "~" + this.blackMarketStoreData[a].quantity;

				//Add the split operator
				if (a != count - 1)
				{
					bmData += ",";
				}
			}
			BelviriaSavePref.Save("blackMarketStoreData", bmData);
		}
	}

	/// <summary>
	/// Records a re-roll or market change: stores the id, stamps now and keeps the given remaining
	/// time.
	/// </summary>
	public void SaveBlackMarketData(string blackMarketID, float elapsed)
	{
		this.lastBlackMarketID = blackMarketID;
		this.blackMarketEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
		this.blackMarketReRollElapsed = elapsed;
		SaveBlackMarketData();
	}

	/// <summary>
	/// Copies item and quantity from the catalog market into new stock entries. A market with no
	/// shop items leaves the previous stock unchanged.
	/// </summary>
	public void InitializeBlackMarketItemData(SOBlackMarketData blackMarketData)
	{
		int itemCount = blackMarketData.shopItemData.Length;
		if (itemCount > 0)
		{
			this.blackMarketStoreData = new BelviriaMaterialData[itemCount];
			for (int a = 0; a < itemCount; a++)
			{
				this.blackMarketStoreData[a] = new BelviriaMaterialData();
				this.blackMarketStoreData[a].item = blackMarketData.shopItemData[a].item;
				this.blackMarketStoreData[a].quantity = blackMarketData.shopItemData[a].quantity;
			}
		}
	}

	/// <summary>
	/// Lowers every stock entry with a matching item id and floors each at 0.
	/// </summary>
	public void BuyBlackMarketItem(string itemID, int quantity = 1)
	{
		int itemCount = this.blackMarketStoreData.Length;
		for (int a = 0; a < itemCount; a++)
		{
			if (blackMarketStoreData[a].item.id == itemID)
			{
				this.blackMarketStoreData[a].quantity -= quantity;
				if (this.blackMarketStoreData[a].quantity < 0)
				{
					this.blackMarketStoreData[a].quantity = 0;
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 for an item not in stock.
	/// </summary>
	public int GetCurrentBlackMarketItemDataQuantity(string itemID)
	{
		int itemCount = this.blackMarketStoreData.Length;
		for (int a = 0; a < itemCount; a++)
		{
			if (blackMarketStoreData[a].item.id == itemID)
			{
				return this.blackMarketStoreData[a].quantity;
			}
		}
		return 0;
	}

	/// <summary>
	/// Flushes to storage when paused with true; a resume with false does nothing.
	/// </summary>
	void OnApplicationPause(bool cond)
	{
		if(cond)
		{
			Save();
		}
	}

	void OnApplicationQuit()
	{
		Save();
	}

	/// <summary>
	/// Finds the first inventory record used by the given character whose item is a weapon (type 0)
	/// or armor (type 1). Records with the inventory id "null" or a null item are skipped, and null
	/// is returned when nothing matches.
	/// </summary>
	BelviriaSavePlayer.InventorySaveData GetUnitEquipmentSaveData(string characterID, int type)
	{
		int maxInventory = this.inventorySaveData.Count;
		for(int a = 0; a < maxInventory; a++)
		{
			if(inventorySaveData[a].id != "null" && inventorySaveData[a].usedByUnitID == characterID)
			{
				SOItemData itemData = this.inventorySaveData[a].item;
				if(itemData != null)
				{
					if(type == 0)
					{
						if(itemData.equipmentCategory == HGC.EquipmentCategory.Weapon)
						{
							return this.inventorySaveData[a];
						}
					} else if(type == 1)
					{
						if (itemData.equipmentCategory == HGC.EquipmentCategory.Armor)
						{
							return this.inventorySaveData[a];
						}
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// The IsID...AlreadyExist helpers do linear scans that the loaders use to skip records already
	/// in memory.
	/// </summary>
	bool IsIDBuildingAlreadyExist(string id)
	{
		int count = this.buildingSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.buildingSaveData[a].id == id)
			{
				return true;
			}
		}

		return false;
	}

	bool IsIDItemAlreadyExist(string id)
	{
		int count = this.inventorySaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.inventorySaveData[a].id == id)
			{
				return true;
			}
		}

		return false;
	}

	bool IsIDMailboxAlreadyExist(string id)
	{
		int count = this.mailboxSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.mailboxSaveData[a].id == id)
			{
				return true;
			}
		}

		return false;
	}

	bool IsIDCraftingAlreadyExist(string id)
	{
		int count = this.craftSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.craftSaveData[a].itemID == id)
			{
				return true;
			}
		}

		return false;
	}

	bool IsIDAdvanceVideoAdsAlreadyExist(string id)
	{
		int count = this.advancedRewardedVideoAdsData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.advancedRewardedVideoAdsData[a].id == id)
			{
				return true;
			}
		}

		return false;
	}

	#region Energy & Coins
	/// <summary>
	/// Adds energy, capped at 999. Reaching capacity stops the recharge timer (elapsed 0), and
	/// going below capacity with a stopped timer starts a fresh full period. The shared display is
	/// re-initialized only when the timer state changed.
	/// </summary>
	public void GetEnergy(int count)
	{
		bool IsSavePlayerID = false;

		this.energy += count;
		if(this.energy > 999)
		{
			this.energy = 999;
		}

		if (this.energy >= this.energyMaxCapacity)
		{
			this.energyRechargeElapsed = 0f;
			this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
			IsSavePlayerID = true;
		}
		else
		{
			Debug.Log(this.energy + " - " + this.energyRechargeElapsed);
			if (this.energyRechargeElapsed == 0)
			{
				this.energyRechargeElapsed = BelviriaGameData.ENERGY_RECHARGE_TIME;
				this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
				IsSavePlayerID = true;
			}
		}

		// SaveEnergy stamps now and keeps the timer value chosen above.
		this.SaveEnergy();
		if(BelviriaEnergyTimeSync.core != null)
		{
			BelviriaEnergyTimeSync.core.UpdateEnergyDisplay();
		}

		if (IsSavePlayerID)
		{
			if (BelviriaEnergyTimeSync.core != null)
			{
				BelviriaEnergyTimeSync.core.Initialize();
			}
		}
	}

	/// <summary>
	/// Spends energy. Leaving a full bar starts a fresh recharge period from now, since a full bar
	/// keeps no running timer.
	/// </summary>
	public void UseEnergy(int count = 1)
	{
		bool IsSavePlayerID = false;
		if (this.energy == this.energyMaxCapacity)
		{
			this.energyRechargeElapsed = BelviriaGameData.ENERGY_RECHARGE_TIME;
			this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
			IsSavePlayerID = true;
		}
		this.energy -= count;
		this.SaveEnergy();
		if (BelviriaEnergyTimeSync.core != null)
		{
			BelviriaEnergyTimeSync.core.UpdateEnergyDisplay();
			if(IsSavePlayerID)
			{
				BelviriaEnergyTimeSync.core.Initialize();
			}
		}
	}

	/// <summary>
	/// Persists with the current remaining timer.
	/// </summary>
	public void SaveEnergy()
	{
		SaveEnergy(this.energyRechargeElapsed);
	}

	/// <summary>
	/// Raises the cap and persists, then re-initializes the energy display when it exists.
	/// </summary>
	public void AddEnergyMaxCapacity(int amount)
	{
		this.energyMaxCapacity += amount;
		SaveEnergy();
		//Just in case
		if(BelviriaEnergyTimeSync.core != null)
		{
			BelviriaEnergyTimeSync.core.Initialize();
		}
	}

	/// <summary>
	/// Stamps now with the given remaining time, so the next load measures elapsed time from this
	/// call. The max flag is 2 when energy is at or above capacity and 1 otherwise.
	/// </summary>
	public void SaveEnergy(float lastElapsed)
	{
		BelviriaSavePref.Save("energy", this.energy);
		this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
		this.energyRechargeElapsed = lastElapsed;
		BelviriaSavePref.Save("energyEncryptedDate", this.energyEncryptedDate);
		BelviriaSavePref.Save("energyRechargeElapsed", Mathf.RoundToInt(this.energyRechargeElapsed));
		BelviriaSavePref.Save("energyMaxCapacity", this.energyMaxCapacity);
		BelviriaSavePref.Save("energyWasMax", (energy < energyMaxCapacity) ? 1 : 2);
	}

	/// <summary>
	/// Reads energy keys and replays recharge since the stamp in the same way as the byte loader.
	/// Example: 120 remaining with 400 seconds passed and a 300 recharge time gives -280, then 20,
	/// so 1 energy is added and 20 seconds remain. Capacity keeps its current value when its key is
	/// absent.
	/// </summary>
	public void LoadEnergy()
	{
		this.energy = BelviriaSavePref.LoadInt("energy");
		this.energyEncryptedDate = BelviriaSavePref.LoadString("energyEncryptedDate");
		this.energyRechargeElapsed = BelviriaSavePref.LoadInt("energyRechargeElapsed");
		this.energyWasMax = (BelviriaSavePref.LoadInt("energyWasMax") == 2) ? true : false;
		if (BelviriaSavePref.HasKey("energyMaxCapacity"))
		{
			this.energyMaxCapacity = BelviriaSavePref.LoadInt("energyMaxCapacity");
		}



		if (this.energyWasMax)
		{
			this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
			this.energyRechargeElapsed = BelviriaGameData.ENERGY_RECHARGE_TIME;
		}
		else
		{
			float lastReserve = this.energyRechargeElapsed - BelviriaMath.GetTotalSecondsFromEncryptedDate(energyEncryptedDate);
			int totalAmount = 0;
			while (lastReserve < 0)
			{
				totalAmount++;
				lastReserve += BelviriaGameData.ENERGY_RECHARGE_TIME;
			}

			this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
			this.energyRechargeElapsed = lastReserve;

			if (this.energy < energyMaxCapacity)
			{
				this.energy = this.energy + totalAmount;
				if (energy >= energyMaxCapacity)
				{
					this.energy = energyMaxCapacity;
				}
			}
		}
	}
	#endregion

	#region Spin Wheel
	/// <summary>
	/// Records the remaining spin-wheel time, stamps now and writes both keys.
	/// </summary>
	public void SaveSpinWheelData(float elapsed)
	{
		spinWheelEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
		spinWheelRechargeElapsed = elapsed;

		BelviriaSavePref.Save("spinWheelEncryptedDate", spinWheelEncryptedDate);
		BelviriaSavePref.Save("spinWheelRechargeElapsed", Mathf.RoundToInt(spinWheelRechargeElapsed));
	}

	/// <summary>
	/// Leaves the SetInitialData values in place when no spin-wheel key exists.
	/// </summary>
	public void LoadSpinWheelData()
	{
		if(BelviriaSavePref.HasKey("spinWheelEncryptedDate"))
		{
			spinWheelEncryptedDate = BelviriaSavePref.LoadString("spinWheelEncryptedDate");
			spinWheelRechargeElapsed = BelviriaSavePref.LoadInt("spinWheelRechargeElapsed");
		}
	}
	#endregion

	/// <summary>
	/// Market id, stamp and timer are read only together with a non-empty stock string. Otherwise
	/// the stock is rebuilt from whatever lastBlackMarketID already holds, which for a new profile
	/// is the first catalog market.
	/// </summary>
	public void LoadBlackMarketData()
	{
		string mDataString = BelviriaSavePref.LoadString("blackMarketStoreData");
		if(!string.IsNullOrEmpty(mDataString))
		{
			this.lastBlackMarketID = BelviriaSavePref.LoadString("lastBlackMarketID");
			this.blackMarketEncryptedDate = BelviriaSavePref.LoadString("blackMarketEncryptedDate");
			this.blackMarketReRollElapsed = (float)BelviriaSavePref.LoadInt("blackMarketReRollElapsed");

			string[] mDataStrings = null;
			if (mDataString.Contains(","))
			{
				mDataStrings = mDataString.Split(new char[] { ',' });
			}
			else
			{
				mDataStrings = new string[1] { mDataString };
			}

			int count = mDataStrings.Length;
			blackMarketStoreData = new BelviriaMaterialData[count];
			for (int a = 0; a < count; a++)
			{
				string[] bmStrings = mDataStrings[a].Split(new char[] { '~' });
				this.blackMarketStoreData[a] = new BelviriaMaterialData();
				this.blackMarketStoreData[a].item = SOGameDatabase.core.GetItemData(bmStrings[0]);
				this.blackMarketStoreData[a].quantity = int.Parse(bmStrings[1]);
			}
		}
		else
		{
			//Initialize Starting BM data
			InitializeBlackMarketItemData(SOGameDatabase.core.GetBlackMarketData(this.lastBlackMarketID));
		}
	}

	/// <summary>
	/// Checks one formation's slots for the given character id, skipping empty slots.
	/// </summary>
	public bool IsCharacterInParty(string id, int formationIndex = 0)
	{
		int total = this.heroSlotSaveData[formationIndex].unit.Length;
		for(int a = 0; a < total; a++)
		{
			if(this.heroSlotSaveData[formationIndex].unit[a] != null && this.heroSlotSaveData[formationIndex].unit[a].charID == id)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Writes each character under "hero_" plus its catalog id, in the eight-field layout, and then
	/// the selected character's id under "usedCharacterID".
	/// </summary>
	public void SaveCharacters()
	{
		int unitCount = SOGameDatabase.core.allUnitData.Length;
		for (int a = 0; a < unitCount; a++)
		{
			string id = SOGameDatabase.core.allUnitData[a].id;
			int isOwned = (characterDatas[a].owned) ? 1 : 0;
			int isDiscovered = (characterDatas[a].discovered) ? 1 : 0;
			string equipment0String = (characterDatas[a].equipments[0].data != null) ? characterDatas[a].equipments[0].data.id : "null";
			string equipment1String = (characterDatas[a].equipments[1].data != null) ? characterDatas[a].equipments[1].data.id : "null";
			string equipmentString = equipment0String + "-" +
											 equipment1String;

			string skill2048Str = string.Empty;
			int skillCount = characterDatas[a].skills2048.Length;
			if (skillCount > 0)
			{
				for(int b = 0; b < skillCount; b++)
				{
					skill2048Str +=
						characterDatas[a].skills2048[b].data.id + "^" + characterDatas[a].skills2048[b].level;

					//Add the split operator
					if (b != skillCount - 1)
					{
						skill2048Str += "-";
					}
				}
			}

			string charData =
				isOwned + "," +
				characterDatas[a].level + "," +
				characterDatas[a].exp + "," +
				characterDatas[a].star + "," +
				isDiscovered + "," +
				equipmentString + "," +
				skill2048Str + "," +
				characterDatas[a].rebirthCharID;

			//Write to Preferences
			BelviriaSavePref.Save("hero_" + id, charData);
		}

		//Set Player last character ID
		BelviriaSavePref.Save("usedCharacterID", GetSelectedCharacterData().charID);
	}

	/// <summary>
	/// Writes one character's record under "hero_" plus its id and leaves "usedCharacterID"
	/// untouched.
	/// </summary>
	public void SaveCharacter(string id)
	{
		int unitCount = SOGameDatabase.core.allUnitData.Length;
		for (int a = 0; a < unitCount; a++)
		{
			if (SOGameDatabase.core.allUnitData[a].id == id)
			{
				int isOwned = (characterDatas[a].owned) ? 1 : 0;
				int isDiscovered = (characterDatas[a].discovered) ? 1 : 0;
				string equipment0String = (characterDatas[a].equipments[0].data != null) ? characterDatas[a].equipments[0].data.item.id : "null";
				string equipment1String = (characterDatas[a].equipments[1].data != null) ? characterDatas[a].equipments[1].data.item.id : "null";
				string equipmentString = equipment0String + "-" +
												 equipment1String;

				string skill2048Str = string.Empty;
				int skillCount = characterDatas[a].skills2048.Length;
				if(skillCount > 0)
				{
					for (int b = 0; b < skillCount; b++)
					{
						skill2048Str +=
							characterDatas[a].skills2048[b].data.id + "^" + characterDatas[a].skills2048[b].level;

						//Add the split operator
						if (b != skillCount - 1)
						{
							skill2048Str += "-";
						}
					}
				}

				string charData =
					isOwned + "," +
					characterDatas[a].level + "," +
					characterDatas[a].exp + "," +
					characterDatas[a].star + "," +
					isDiscovered + "," +
					equipmentString + "," +
					skill2048Str + "," +
					characterDatas[a].rebirthCharID;

				//Write to Preferences
				BelviriaSavePref.Save("hero_" + id, charData);
			}
		}
	}

	/// <summary>
	/// Writes each world, chapter and level under keys built from catalog ids, followed by the
	/// selection and last-progress fields. The prefs loader reads these same keys back.
	/// </summary>
	public void SaveWorldData()
	{
		int worldCount = BelviriaGameData.allWorldData.Length;
		for (int a = 0; a < worldCount; a++)
		{
			//World Info
			string worldLabel = "world" + BelviriaGameData.allWorldData[a].worldID;
			int worldLocked = (!worldSaveData[a].locked) ? 1 : 2;
			int worldFinished = (!worldSaveData[a].finished) ? 1 : 2;
			string worldInfo = worldLocked + string.Empty + worldFinished, info;
			// The two 1/2 digits form one int, so an unlocked, unfinished world is stored as 11.
			int worldInfoResult = int.Parse(worldInfo);
			BelviriaSavePref.Save(worldLabel, worldInfoResult);

			int chapterCount = BelviriaGameData.allWorldData[a].chapterData.Length;

			for (int b = 0; b < chapterCount; b++)
			{
				//Chapter Info
				string chapterLabel = "chapter" + BelviriaGameData.allWorldData[a].chapterData[b].chapterID;
				int chapterLocked = (!worldSaveData[a].chapterSaveData[b].locked) ? 1 : 2;
				int chapterFinished = (!worldSaveData[a].chapterSaveData[b].finished) ? 1 : 2;
				string chapterInfo = chapterLocked + string.Empty + chapterFinished;
				int chapterInfoResult = int.Parse(chapterInfo);
				BelviriaSavePref.Save(chapterLabel, chapterInfoResult);

				//Level Info
				int levelCount = BelviriaGameData.allWorldData[a].chapterData[b].levelData.Length;
				for (int c = 0; c < levelCount; c++)
				{
					//Level Info
					string levelLabel = chapterLabel + "_" + BelviriaGameData.allWorldData[a].chapterData[b].levelData[c].levelID;
					int levelLocked = (!worldSaveData[a].chapterSaveData[b].levelSaveData[c].locked) ? 1 : 2;
					int levelFinished = (!worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished) ? 1 : 2;
					int levelHint = (!worldSaveData[a].chapterSaveData[b].levelSaveData[c].usingHint) ? 1 : 2;
					int score = (worldSaveData[a].chapterSaveData[b].levelSaveData[c].score);
					int stars = (worldSaveData[a].chapterSaveData[b].levelSaveData[c].star);
					string saveInfo = levelLocked + "~" + levelFinished + "~" + levelHint + "~" + score + "~" + stars;
					BelviriaSavePref.Save(levelLabel, saveInfo);
				}
			}
		}
		BelviriaSavePref.Save("curSelectedChapter", curSelectedChapter);
		BelviriaSavePref.Save("curSelectedDifficulty", currentSelectedDifficulty.ToString());
		BelviriaSavePref.Save("lastProgressChapter", lastProgressChapter);
		BelviriaSavePref.Save("lastProgressLevel", lastProgressLevel);
		BelviriaSavePref.Save("lastSelectedDifficulty", lastSelectedDifficulty.ToString());
	}

	/// <summary>
	/// Writes each achievement under "achievement_" plus its id, in the same six-part '-' record
	/// the loaders parse.
	/// </summary>
	public void SaveAchievements()
	{
		int charCount = SOGameDatabase.core.allAchievementData.Length;
		for (int a = 0; a < charCount; a++)
		{
			string label = "achievement_" + SOGameDatabase.core.allAchievementData[a].id;
			int accepted = (!achievementSaveData[a].accepted) ? 1 : 2;
			int showed = (!achievementSaveData[a].showed) ? 1 : 2;
			int claimed = (!achievementSaveData[a].rewardClaimed) ? 1 : 2;
			int completed = (!achievementSaveData[a].completed) ? 1 : 2;
			int progress = (achievementSaveData[a].progress);
			int target = (achievementSaveData[a].targetProgress);
			string saveInfo = achievementSaveData[a].incLevel + "-" + accepted + showed + claimed + "-" + progress + "-" + completed + "-" + achievementSaveData[a].encryptedDate + "-" + target;
			BelviriaSavePref.Save(label, saveInfo);
		}
	}

	/// <summary>
	/// Same record as SaveAchievements, for the one matching achievement; it stops at the first
	/// match.
	/// </summary>
	public void SaveAchievement(string id)
	{
		int charCount = SOGameDatabase.core.allAchievementData.Length;
		for (int a = 0; a < charCount; a++)
		{
			if(SOGameDatabase.core.allAchievementData[a].id == id)
			{
				string label = "achievement_" + SOGameDatabase.core.allAchievementData[a].id;
				int accepted = (!achievementSaveData[a].accepted) ? 1 : 2;
				int showed = (!achievementSaveData[a].showed) ? 1 : 2;
				int claimed = (!achievementSaveData[a].rewardClaimed) ? 1 : 2;
				int completed = (!achievementSaveData[a].completed) ? 1 : 2;
				int progress = (achievementSaveData[a].progress);
				int target = (achievementSaveData[a].targetProgress);
				string saveInfo = achievementSaveData[a].incLevel + "-" + accepted + showed + claimed + "-" + progress + "-" + completed + "-" + achievementSaveData[a].encryptedDate + "-" + target;
				BelviriaSavePref.Save(label, saveInfo);
				break;
			}
		}
	}

	/// <summary>
	/// Flushes pending ObscuredPrefs writes to storage.
	/// </summary>
	public void Save()
	{
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
	}

	#region Daily Save
	/// <summary>
	/// Writes the daily state keys and one claim flag per slot, keyed by the slot's id.
	/// </summary>
	public void SaveDailyRewards()
	{
		BelviriaSavePref.Save("IsDailyRewardInited", IsDailyRewardInited);
		BelviriaSavePref.Save("daysAttended", this.daysAttended);
		BelviriaSavePref.Save("lastRewardDay", lastRewardDay);
		BelviriaSavePref.Save("lastRewardMonth", lastRewardMonth);
		BelviriaSavePref.Save("lastRewardYear", lastRewardYear);
		BelviriaSavePref.Save("lastRewardHour", lastRewardHour);
		BelviriaSavePref.Save("lastRewardMinutes", lastRewardMinutes);
		BelviriaSavePref.Save("lastRewardSeconds", lastRewardSeconds);
		int totalDays = this.dailyRewardData.Length;
		for (int a = 0; a < totalDays; a++)
		{
			BelviriaSavePref.Save(dailyRewardData[a].id, dailyRewardData[a].claimed);
		}
	}
	#endregion

	#region Settings Stuff
	/// <summary>
	/// Sets and persists the language code.
	/// </summary>
	public void SaveLanguage(string id)
	{
		this.currentLanguage = id;
		SaveLanguage();
	}

	public void SaveLanguage()
	{
		BelviriaSavePref.Save("currentLanguage", currentLanguage);
	}
	#endregion

	#region Character Data
	public void SaveCharacterData(BelviriaSaveCharacter baseData)
	{

	}

	public void LoadCharacterData(BelviriaSaveCharacter charData, int index = 0)
	{

	}

	public void LoadCharacterData(BelviriaSaveCharacter charData, string id)
	{

	}

	public void CopyCharacterSaveData(BelviriaSaveCharacter from, BelviriaSaveCharacter to)
	{
		to.charID = from.charID;
	}

	/// <summary>
	/// Marks matching unowned characters as owned and discovered, then triggers the server
	/// auto-save when that singleton exists.
	/// </summary>
	public void GetNewCharacter(string id)
	{
		int charCount = this.characterDatas.Length;
		for(int a = 0; a < charCount; a++)
		{
			if(characterDatas[a].charID != null && characterDatas[a].charID == id && !characterDatas[a].owned)
			{
				characterDatas[a].owned = true;
				DiscoverNewCharacter(id);
			}
		}

		if(BelviriaAutoSavePlayerDataToServer.core != null)
        {
			BelviriaAutoSavePlayerDataToServer.core.AutoSavePlayerDataToServer();
		}
	}

	/// <summary>
	/// Sets discovered on matching entries that are not yet discovered.
	/// </summary>
	public void DiscoverNewCharacter(string id)
	{
		int charCount = this.characterDatas.Length;
		for (int a = 0; a < charCount; a++)
		{
			if (characterDatas[a].charID != null && characterDatas[a].charID == id && !characterDatas[a].discovered)
			{
				characterDatas[a].discovered = true;
			}
		}
	}

	/// <summary>
	/// Records the rebirth target on the source character and marks the target as owned and
	/// discovered. If the source is the active character, the selection moves to the target.
	/// GetCharacterData(to) must find an entry.
	/// </summary>
	public void RebirthCharacter(string id, string to)
	{
		int charCount = this.characterDatas.Length;
		for (int a = 0; a < charCount; a++)
		{
			if (characterDatas[a].charID != null && characterDatas[a].charID == id)
			{
				characterDatas[a].rebirthCharID = to;

				//Change all the rebirth status to owned / discovered
				BelviriaSaveCharacter rebirthCharacterData = GetCharacterData(to);
				rebirthCharacterData.discovered = true;
				rebirthCharacterData.owned = true;

				//Check active unit
				if(this.usedCharacterID == id)
				{
					SetSelectedCharacter(to);
				}
			}
		}
	}

	/// <summary>
	/// Counts owned entries that have a non-empty charID.
	/// </summary>
	public int GetTotalCollectedCharacter()
	{
		int total = 0;
		int charCount = characterDatas.Length;
		for(int a = 0; a < charCount; a++)
		{
			if (!string.IsNullOrEmpty(this.characterDatas[a].charID) && characterDatas[a].owned)
			{
				total++;
			}
		}
		return total;
	}

	int GetTotalDiscoveredCharacter()
	{
		int total = 0;
		int charCount = characterDatas.Length;
		for (int a = 0; a < charCount; a++)
		{
			if (!string.IsNullOrEmpty(this.characterDatas[a].charID) && characterDatas[a].discovered)
			{
				total++;
			}
		}
		return total;
	}

	/// <summary>
	/// Scans the whole array, so the last entry with a matching id wins. Returns null when none
	/// match.
	/// </summary>
	public BelviriaSaveCharacter GetCharacterData(string charID)
	{
		BelviriaSaveCharacter result = null;
		int charCount = this.characterDatas.Length;
		for (int a = 0; a < charCount; a++)
		{
			BelviriaSaveCharacter charData = this.characterDatas[a];
			if (charData != null && charData.charID == charID)
			{
				result = charData;
			}
		}

		if (result == null)
		{
			return null;
		}

		return result;
	}

	/// <summary>
	/// Places the record into the first null slot and sets its charIndex to that slot. If there is
	/// no null slot, nothing happens.
	/// </summary>
	public void AddNewCharacterSaveData(BelviriaSaveCharacter newData)
	{
		int charCount = this.characterDatas.Length;
		for (int a = 0; a < charCount; a++)
		{
			if (this.characterDatas[a] == null)
			{
				this.characterDatas[a] = newData;
				this.characterDatas[a].charIndex = a;
				return;
			}
		}
	}

	/// <summary>
	/// An unknown id leaves the selection unchanged.
	/// </summary>
	public void SetSelectedCharacter(string id)
	{
		BelviriaSaveCharacter charData = GetCharacterData(id);
		if(charData != null)
		{
			SetSelectedCharacterData(charData);
		}
	}

	/// <summary>
	/// Keeps the selected record and usedCharacterID in step; charData must be non-null.
	/// </summary>
	public void SetSelectedCharacterData(BelviriaSaveCharacter charData)
	{
		this.curCharacterData = charData;
		this.usedCharacterID = charData.charID;
	}

	public BelviriaSaveCharacter GetSelectedCharacterData()
	{
		return this.curCharacterData;
	}

	/// <summary>
	/// Picks uniformly among owned characters (the int Random.Range upper bound is excluded) and
	/// returns an empty string when none are owned.
	/// </summary>
	public string GetRandomSkinOwnedCharacter()
	{
		List<string> idString = new List<string>();
		int charCount = this.characterDatas.Length;
		for (int a = 0; a < charCount; a++)
		{
			if (characterDatas[a].owned)
			{
				idString.Add(characterDatas[a].charID);
			}
		}

		if (idString.Count > 0)
		{
			return idString[UnityEngine.Random.Range(0, idString.Count)];
		}

		return string.Empty;
	}
	#endregion

	#region Item Datas
	/// <summary>
	/// Currencies and energy are read from their fields. Any other item sums quantity over every
	/// inventory record with that catalog id, and unknown ids give 0.
	/// </summary>
	public int GetSavedItemQuantity(string id)
	{
		int result = 0;
		SOItemData itemData = SOGameDatabase.core.GetItemData(id);
		if (itemData != null)
		{
			if (itemData.subCategory == HGC.ItemSubCategory.Golds)
			{
				// The ObscuredFloat goes to float and then to int, which drops the fractional
				// part.
				result = (int)(float)this.golds;
			}
			else if (itemData.subCategory == HGC.ItemSubCategory.Diamonds)
			{
				result = (int)(float)this.diamonds;
			}
			else if (itemData.subCategory == HGC.ItemSubCategory.Energy)
			{
				result = this.energy;
			}
			else
			{
				int invCount = this.inventorySaveData.Count;
				for (int a = 0; a < invCount; a++)
				{
					if (this.inventorySaveData[a] != null && this.inventorySaveData[a].item != null && this.inventorySaveData[a].item.id == id)
					{
						result += this.inventorySaveData[a].quantity;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The text "null" (an empty equipment slot) returns null without searching.
	/// </summary>
	public BelviriaSavePlayer.InventorySaveData GetInventorySaveData(string id)
	{
		if(id == "null")
		{
			return null;
		}

		int saveCount = this.inventorySaveData.Count;
		for (int a = 0; a < saveCount; a++)
		{
			if (inventorySaveData[a] != null && inventorySaveData[a].id == id)
			{
				return inventorySaveData[a];
			}
		}
		return null;
	}

	/// <summary>
	/// Currency items change and save their field right away, and energy goes through GetEnergy.
	/// Inventory items only change the list, so SaveAllItems must run afterwards to persist them.
	/// </summary>
	public void GetNewItemData(string itemID, int quantity = 1)
	{
		SOItemData itemData = SOGameDatabase.core.GetItemData(itemID);
		if (itemData != null)
		{
			if (itemData.subCategory == HGC.ItemSubCategory.Golds)
			{
				golds += quantity;
				SaveGold();
			}
			else if (itemData.subCategory == HGC.ItemSubCategory.Diamonds)
			{
				diamonds += quantity;
				SaveDiamond();
			}
			else if (itemData.subCategory == HGC.ItemSubCategory.Energy)
			{
				GetEnergy(quantity);
			}
			else if (itemData.category == HGC.ItemCategory.Equipment)
			{
				for (int a = 0; a < quantity; a++)
				{
					BelviriaSavePlayer.InventorySaveData invData = new BelviriaSavePlayer.InventorySaveData();
					// Each piece of equipment gets its own record, with an id made of "item" plus
					// a random prefix.
					invData.id = "item" + BelviriaMath.GetUniqueRandomPrefix();
					invData.item = itemData;
					invData.upgradeLevel = 0;
					invData.quantity = 1;
					invData.gradeTier = itemData.grade;

					// A grade whose int value is n >= 2 gets n-1 bonus rolls, one from each of
					// potentialData.grades[1] to [n-1]. Grade 3 therefore rolls from grades[1] and
					// grades[2].
					int gradeTierInIntCount = (int)invData.gradeTier;
					if(gradeTierInIntCount >= 2)
					{
						//Generate Random Attributes based on Level
						SOEquipmentPotentialAttributesData potentialData = SOGameDatabase.core.GetEquipmentPotentialAttributesData(invData.item.subCategory);
						if(potentialData != null)
						{
							// Each roll copies a random catalog bonus and scales its value by one
							// of these five factors, so a base 10 becomes 6 to 14.
							float[] randMultiplier = new float[] { 0.6F, 0.8F, 1.0F, 1.2F, 1.4F };
							for(int b = 1; b < gradeTierInIntCount; b++)
							{
								SOEquipmentPotentialAttributesData.Grade gradeData = potentialData.grades[b];
								float mulVal = randMultiplier[UnityEngine.Random.Range(0, randMultiplier.Length)];
								BelviriaAttributesBonusData originalData = gradeData.randAttributeData[UnityEngine.Random.Range(0, gradeData.randAttributeData.Length)];
								BelviriaAttributesBonusData newAttData = new BelviriaAttributesBonusData();
								newAttData.attributes = originalData.attributes;
								newAttData.addType = originalData.addType;
								newAttData.fromAttribute = originalData.fromAttribute;
								newAttData.value = originalData.value * mulVal;

								invData.bonusData.Add(newAttData);
							}
						}
					}

					this.inventorySaveData.Add(invData);
				}
				// Advances the equipment collection achievement by the number of pieces granted.
				ProgressAchievement("acv_collect_equip", quantity);
			}
			else
			{
				BelviriaSavePlayer.InventorySaveData newInvData = null;
				int saveCount = this.inventorySaveData.Count;
				for (int a = 0; a < saveCount; a++)
				{
					// No break here, so a stackable item merges into the last matching record
					// found.
					if (this.inventorySaveData[a] != null && this.inventorySaveData[a].item != null && this.inventorySaveData[a].item.id == itemID)
					{
						newInvData = this.inventorySaveData[a];
					}
				}

				if (itemData.stackable)
				{
					if (newInvData != null)
					{
						newInvData.quantity += quantity;
					}
					else
					{
						BelviriaSavePlayer.InventorySaveData invData = new BelviriaSavePlayer.InventorySaveData();
						invData.id = "item" + BelviriaMath.GetUniqueRandomPrefix();
						invData.item = itemData;
						invData.quantity = quantity;
						this.inventorySaveData.Add(invData);
					}
				}
				else
				{
					for (int a = 0; a < quantity; a++)
					{
						BelviriaSavePlayer.InventorySaveData invData = new BelviriaSavePlayer.InventorySaveData();
						invData.id = "item" + BelviriaMath.GetUniqueRandomPrefix();
						invData.item = itemData;
						invData.quantity = 1;
						this.inventorySaveData.Add(invData);
					}
				}

				//Quest Update
				ProgressAchievement("acv_collect_" + itemID, quantity);
			}
		}
	}

	/// <summary>
	/// Currencies and energy are spent from their fields. Inventory items are removed from the
	/// newest records backwards until the requested amount is used up.
	/// </summary>
	public void UseItemData(string itemID, int quantity = 1)
	{
		SOItemData itemData = SOGameDatabase.core.GetItemData(itemID);
		if (itemData != null)
		{
			if (itemData.subCategory == HGC.ItemSubCategory.Golds)
			{
				golds -= quantity;
				SaveGold();
			}
			else if (itemData.subCategory == HGC.ItemSubCategory.Diamonds)
			{
				diamonds -= quantity;
				SaveDiamond();
			}
			else if (itemData.subCategory == HGC.ItemSubCategory.Energy)
			{
				UseEnergy(quantity);
			}
			else
			{
				int useVal = quantity;
				int count = this.inventorySaveData.Count;
				// Walking backwards keeps the indices still to visit valid after RemoveItem takes
				// a record out of the list.
				for (int a = count - 1; a >= 0; a--)
				{
					if (this.inventorySaveData[a] != null && this.inventorySaveData[a].item != null && this.inventorySaveData[a].item.id == itemID && useVal > 0)
					{
						if (itemData.stackable)
						{
							this.inventorySaveData[a].quantity -= useVal;
							if (this.inventorySaveData[a].quantity <= 0)
							{
								// The overdraw carries on to the next stack. Using 5 from a stack
								// of 3 leaves -2, so useVal becomes 2, the empty record is removed
								// and 2 more are taken from the next matching record.
								useVal = -this.inventorySaveData[a].quantity;
								this.inventorySaveData[a].quantity = 0;
								RemoveItem(this.inventorySaveData[a].id);
							}
							else
							{
								useVal = 0;
							}
						}
						else
						{
							// Each non-stackable record counts as one unit.
							this.inventorySaveData[a].quantity = 0;
							RemoveItem(this.inventorySaveData[a].id);
							useVal -= 1;
						}

						if (useVal == 0) { break; }
					}
				}
			}
		}
	}

	/// <summary>
	/// Lowers one specific record. At zero or below the record is removed, which also saves;
	/// otherwise the list is saved directly.
	/// </summary>
	public void UseItemDataByInventorySaveData(BelviriaSavePlayer.InventorySaveData invSavData, int quantity = 1)
	{
		invSavData.quantity -= quantity;
		if (invSavData.quantity <= 0)
		{
			invSavData.quantity = 0;
			RemoveItem(invSavData.id);
		}
		else
		{
			SaveAllItems();
		}
	}

	/// <summary>
	/// Writes the whole inventory to "InventoryItemsX" and flushes. An empty list is written as a
	/// single empty string, which the loaders skip. The server auto-save runs afterwards when its
	/// singleton exists.
	/// </summary>
	public void SaveAllItems()
	{
		int saveCount = this.inventorySaveData.Count;
		string[] stringArray;
		if (saveCount > 0)
		{
			BelviriaSavePlayer.InventorySaveData invData;
			string bonusDataString;
			stringArray = new string[saveCount];
			for (int a = 0; a < saveCount; a++)
			{
				invData = this.inventorySaveData[a];
				bonusDataString = "null";

				int datCount = invData.bonusData.Count;
				if (datCount > 0)
				{
					bonusDataString = string.Empty;
					for (int b = 0; b < datCount; b++)
					{
						BelviriaAttributesBonusData bonusAttData = this.inventorySaveData[a].bonusData[b];
						bonusDataString += bonusAttData.attributes.ToString() + "^" + bonusAttData.addType.ToString() + "^" + bonusAttData.fromAttribute.ToString() + "^" + bonusAttData.value.ToString(CultureInfo.InvariantCulture);

						//Add Delimiter
						if (b != datCount - 1)
						{
							bonusDataString += "~";
						}
					}
				}

				//Save Data Format: id + itemid + quantity + usedByUnitId
				stringArray[a] = invData.id +
									  "," + invData.item.id +
									  "," + invData.quantity.ToString() +
									  "," + invData.upgradeLevel.ToString() +
									  "," + invData.gradeTier.ToString() +
									  "," + bonusDataString +
									  "," + invData.usedByUnitID;
			}

			BelviriaObscurePlayerPrefsX.SetStringArray("InventoryItemsX", stringArray);
		}
		else
		{
			BelviriaObscurePlayerPrefsX.SetStringArray("InventoryItemsX", new string[1] { string.Empty });
		}
		Save();

		if (BelviriaAutoSavePlayerDataToServer.core != null)
		{
			BelviriaAutoSavePlayerDataToServer.core.AutoSavePlayerDataToServer();
		}
	}

	/// <summary>
	/// Removes the first record with the id and always rewrites the list, even when no record
	/// matched.
	/// </summary>
	public void RemoveItem(string id)
	{
		int saveCount = this.inventorySaveData.Count;
		for (int a = 0; a < saveCount; a++)
		{
			if (this.inventorySaveData[a].id == id)
			{
				this.inventorySaveData.RemoveAt(a);
				break;
			}
		}

		SaveAllItems();
	}

	public void RemoveAllItems()
	{
		this.inventorySaveData.Clear();
		SaveAllItems();
	}
	#endregion

	/// <summary>
	/// Saves the local clock parts that the next prefs load uses for totalSecondsFromLastPlay.
	/// </summary>
	public void SaveDateTime()
	{
		BelviriaSavePref.Save("lastDay", System.DateTime.Now.Day);
		BelviriaSavePref.Save("lastMonth", System.DateTime.Now.Month);
		BelviriaSavePref.Save("lastYear", System.DateTime.Now.Year);
		BelviriaSavePref.Save("lastHour", System.DateTime.Now.Hour);
		BelviriaSavePref.Save("lastMinute", System.DateTime.Now.Minute);
		BelviriaSavePref.Save("lastSecond", System.DateTime.Now.Second);

		BelviriaSavePref.Save("fantasyStoryVer", BelviriaGameData.GAME_VERSION, true);
	}

	public void SaveCustomAnalytics()
	{
		BelviriaSavePref.Save("premiumUser", premiumUser);
		BelviriaSavePref.Save("vipUser", vipUser);
		BelviriaSavePref.Save("vipEncryptedDate", vipEncryptedDate);
		BelviriaSavePref.Save("vipDailyEncryptedDate", vipDailyEncryptedDate);
		BelviriaSavePref.Save("vipCooldownElapsed", Mathf.RoundToInt(vipCooldownElapsed));
		BelviriaSavePref.Save("totalBuyPremium", totalBuyPremium);
		BelviriaSavePref.Save("totalGoldSpend", totalGoldSpend);
		BelviriaSavePref.Save("totalDiamondSpend", totalDiamondSpend);
		BelviriaSavePref.Save("alreadyRated", alreadyRated);
		BelviriaSavePref.Save("fantasyStoryVer", BelviriaGameData.GAME_VERSION, true);
	}

	/// <summary>
	/// Starts the tier now, with both stamps at the current time and the cooldown at the tier's
	/// full duration, then persists.
	/// </summary>
	public void SetVIP(HGC.VIPType vipType)
	{
		this.vipUser = (int)vipType;
		this.vipEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
		this.vipDailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
		if(vipType == HGC.VIPType.VIP)
		{
			this.vipCooldownElapsed = BelviriaGameData.VIP_REGULER_TIME;
		}
		else if (vipType == HGC.VIPType.SVIP)
		{
			this.vipCooldownElapsed = BelviriaGameData.VIP_SUPER_TIME;
		}
		SaveCustomAnalytics();
	}

	/// <summary>
	/// Casts vipUser straight to the enum, so -1 gives whatever member, if any, has that value.
	/// </summary>
	public HGC.VIPType IsVIP
	{
		get
		{
			return (HGC.VIPType)this.vipUser;
		}
	}

	public void SaveLevelAndEXP()
	{
		BelviriaSavePref.Save("level", level);
		BelviriaSavePref.Save("exp", exp);
	}

	public void SavePlayerName()
	{
		if(!string.IsNullOrEmpty(this.playerName))
		{
			BelviriaSavePref.Save("playerName", playerName);
		}
	}

	/// <summary>
	/// Reports the gold total as the target value of the gold achievement before saving, so its
	/// target tracks the largest total seen.
	/// </summary>
	public void SaveGold()
	{
		ProgressAchievement("acv_collect_gold", 1, (int)golds);
		BelviriaSavePref.Save("golds", golds, true);
	}

	public void SaveDiamond()
	{
		BelviriaSavePref.Save("diamonds", diamonds, true);
	}

	public void SaveGoods()
	{
		BelviriaSavePref.Save("goods", goods, true);
	}

	/// <summary>
	/// Discovering a building also marks it owned.
	/// </summary>
	public void DiscoverNewBuilding(string buildingID)
	{
		int total = buildingAuthoritySaveData.Length;
		for (int a = 0; a < total; a++)
		{
			if (buildingAuthoritySaveData[a].buildingID == buildingID)
			{
				buildingAuthoritySaveData[a].discovered = true;
				OwnedNewBuilding(buildingID);
				break;
			}
		}
	}

	public void OwnedNewBuilding(string buildingID)
	{
		int total = buildingAuthoritySaveData.Length;
		for (int a = 0; a < total; a++)
		{
			if (buildingAuthoritySaveData[a].buildingID == buildingID)
			{
				buildingAuthoritySaveData[a].owned = true;
				break;
			}
		}
	}

	/// <summary>
	/// Marks the catalog building placed and counts one more placement.
	/// </summary>
	public void PlacedNewBuilding(string buildingID)
	{
		int total = buildingAuthoritySaveData.Length;
		for (int a = 0; a < total; a++)
		{
			if (buildingAuthoritySaveData[a].buildingID == buildingID)
			{
				buildingAuthoritySaveData[a].placed = true;
				buildingAuthoritySaveData[a].quantity += 1;
				break;
			}
		}
	}

	/// <summary>
	/// Returns the live record, so changes to it apply without writing back.
	/// </summary>
	public BelviriaSavePlayer.BuildingAuthotirySaveData GetSavedBuildingAuthority(string buildingID)
	{
		int total = buildingAuthoritySaveData.Length;
		for (int a = 0; a < total; a++)
		{
			if (buildingAuthoritySaveData[a].buildingID == buildingID)
			{
				return buildingAuthoritySaveData[a];
			}
		}

		return null;
	}

	/// <summary>
	/// Adds a new instance with a random id and stamps from the building's time syncs. It is not
	/// persisted until SaveAllBuildings runs.
	/// </summary>
	public BelviriaSavePlayer.BuildingSaveData AddNewBuilding(BelviriaBuilding building, float restockTime, float upgradeTime, bool isUpgrading, bool isNewBuilding)
	{
		BelviriaSavePlayer.BuildingSaveData newData = new BelviriaSavePlayer.BuildingSaveData();
		newData.id = "building" + BelviriaMath.GetUniqueRandomPrefix();
		newData.buildingID = building.buildingData.id;
		newData.level = building.level;
		newData.scaleX = building.scaleX;
		newData.tileX = building.tileX;
		newData.tileY = building.tileY;
		newData.payoutElapsed = restockTime;
		newData.encryptedDate = building.timeSync.GetEncodedCurrentTime();
		newData.upgradeElapsed = upgradeTime;
		newData.upgradeEncryptedDate = building.upgradeTimeSync.GetEncodedCurrentTime();
		newData.IsUpgrading = isUpgrading;
		newData.IsNewBuilding = isNewBuilding;
		newData.param = string.Empty;
		this.buildingSaveData.Add(newData);
		return newData;
	}

	/// <summary>
	/// Removes the instance whose id matches building.saveID and rewrites the building list.
	/// </summary>
	public void RemoveBuilding(BelviriaBuilding building)
	{
		int count = this.buildingSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.buildingSaveData[a].id == building.saveID)
			{
				this.buildingSaveData.RemoveAt(a);
				break;
			}
		}
		SaveAllBuildings();
	}

	/// <summary>
	/// Copies the building's current state into its record by saveID; for farms param takes the
	/// seedID. Returns null when no record matches, and does not save.
	/// </summary>
	public BelviriaSavePlayer.BuildingSaveData UpdateBuilding(BelviriaBuilding building, float restockTimeElapsed, float upgradeTime, bool isUpgrading = false, bool IsNewBuilding = false)
	{
		int count = this.buildingSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.buildingSaveData[a].id == building.saveID)
			{
				BelviriaSavePlayer.BuildingSaveData sData = this.buildingSaveData[a];
				sData.buildingID = building.buildingData.id;
				sData.level = building.level;
				sData.scaleX = building.scaleX;
				sData.tileX = building.tileX;
				sData.tileY = building.tileY;
				sData.payoutElapsed = restockTimeElapsed;
				sData.encryptedDate = building.timeSync.GetEncodedCurrentTime();
				sData.upgradeElapsed = upgradeTime;
				sData.upgradeEncryptedDate = building.upgradeTimeSync.GetEncodedCurrentTime();
				sData.IsUpgrading = isUpgrading;
				sData.IsNewBuilding = IsNewBuilding;
				SOBuildingData buildingData = building.buildingData;
				if (buildingData != null)
				{
					if (buildingData.buildingType == HGC.BuildingType.Farm)
					{
						BelviriaBuildingFarm buildingFarm = building as BelviriaBuildingFarm;
						sData.param = buildingFarm.seedID;
					}
					else
					{
						sData.param = string.Empty;
					}
				}
				this.buildingSaveData[a] = sData;

				return sData;
			}
		}
		return null;
	}

	public BelviriaSavePlayer.BuildingSaveData GetSavedBuildingData(BelviriaBuilding building)
	{
		int count = this.buildingSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.buildingSaveData[a].id == building.saveID)
			{
				return this.buildingSaveData[a];
			}
		}
		return null;
	}

	#region Mailbox
	/// <summary>
	/// Writes the whole mailbox to "MailboxesX" in the nine-field record and flushes. An empty list
	/// is written as one empty string.
	/// </summary>
	public void SaveAllMailBox()
	{
		int mailCount = this.mailboxSaveData.Count;
		if (mailCount > 0)
		{
			BelviriaSavePlayer.MailBoxSaveData mailData;
			string[] stringArray = new string[mailCount];
			for (int a = 0; a < mailCount; a++)
			{
				mailData = this.mailboxSaveData[a];
				string saveInfo = mailData.id +
									  "," + ((!mailData.read) ? 1 : 2) +
									  "," + mailData.itemRewardData.id +
									  "," + mailData.itemRewardCount +
									  "," + mailData.source.ToString() +
									  "," + mailData.expireElapsed.ToString(CultureInfo.InvariantCulture) +
									  "," + mailData.sourceId +
									  "," + ((!mailData.rewardClaimed) ? 1 : 2) +
									  "," + mailData.encryptedDate;
				stringArray[a] = saveInfo;
			}

			BelviriaObscurePlayerPrefsX.SetStringArray("MailboxesX", stringArray);
			Save();
		}
		else
		{
			BelviriaObscurePlayerPrefsX.SetStringArray("MailboxesX", new string[1] { string.Empty });
			Save();
		}
	}

	/// <summary>
	/// Updates one mail's read, expiry, claimed and stamp fields and rewrites the whole mailbox.
	/// </summary>
	public void SaveMailBox(string id, bool read, float expiredElapsed, bool rewardClaimed, string encryptDate)
	{
		int mailCount = this.mailboxSaveData.Count;
		for (int a = 0; a < mailCount; a++)
		{
			BelviriaSavePlayer.MailBoxSaveData mailData = this.mailboxSaveData[a];
			if (mailData.id == id)
			{
				mailData.read = read;
				mailData.expireElapsed = expiredElapsed;
				mailData.rewardClaimed = rewardClaimed;
				mailData.encryptedDate = encryptDate;
				string saveInfo = mailData.id +
									 "," + ((!mailData.read) ? 1 : 2) +
									 "," + mailData.itemRewardData.id +
									 "," + mailData.itemRewardCount +
									 "," + mailData.source.ToString() +
									 "," + mailData.expireElapsed.ToString(CultureInfo.InvariantCulture) +
									 "," + mailData.sourceId +
									 "," + ((!mailData.rewardClaimed) ? 1 : 2) +
									 "," + mailData.encryptedDate;
				this.mailboxSaveData[a] = mailData;

				SaveAllMailBox();
				break;
			}

		}
	}
	#endregion

	#region Crafting
	/// <summary>
	/// Writes the crafting list to "CraftingListX" and flushes; an empty list becomes one empty
	/// string.
	/// </summary>
	public void SaveCraftList()
	{
		int count = this.craftSaveData.Count;
		if (count > 0)
		{
			BelviriaSavePlayer.CraftSaveData craftData;
			string[] stringArray = new string[count];
			for (int a = 0; a < count; a++)
			{
				craftData = this.craftSaveData[a];

				//Save Data Format: itemID + quantity
				stringArray[a] = craftData.itemID + "," +
									  craftData.quantity + "," +
									  craftData.craftElapsed.ToString(CultureInfo.InvariantCulture) + "," +
									  craftData.dateInfo;
			}

			BelviriaObscurePlayerPrefsX.SetStringArray("CraftingListX", stringArray);
			Save();
		}
		else
		{
			BelviriaObscurePlayerPrefsX.SetStringArray("CraftingListX", new string[1] { string.Empty });
			Save();
		}
	}
	#endregion

	/// <summary>
	/// Writes all building instances to "BuildingsX" in the thirteen-field layout and flushes. Both
	/// date fields are stamped with the time of saving, and the timers are rounded.
	/// </summary>
	public void SaveAllBuildings()
	{
		int buildingCount = this.buildingSaveData.Count;
		if (buildingCount > 0)
		{
			BelviriaSavePlayer.BuildingSaveData buildingData;
			string paramString;
			string encryptedDate;
			string upgradeEncryptedDate;
			string[] stringArray = new string[buildingCount];
			for (int a = 0; a < buildingCount; a++)
			{
				buildingData = this.buildingSaveData[a];
				paramString = this.buildingSaveData[a].param;
				encryptedDate = BelviriaMath.GetEncodedCurrentTime();
				upgradeEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

				if (string.IsNullOrEmpty(paramString))
				{
					paramString = "null";
				}

				//Save Data Format: id + buildingID + level + scaleX + tileX + tileY + payoutTime + param + encryptedDate + upgradeTime + upgradeEncryptedDate + IsUpgrading + IsNewBuilding
				stringArray[a] = this.buildingSaveData[a].id + "," +
									  this.buildingSaveData[a].buildingID + "," +
									  this.buildingSaveData[a].level + "," +
									  this.buildingSaveData[a].scaleX + "," +
									  this.buildingSaveData[a].tileX + "," +
									  this.buildingSaveData[a].tileY + "," +
									  Mathf.RoundToInt(this.buildingSaveData[a].payoutElapsed) + "," +
									  paramString + "," +
									  encryptedDate + "," +
									  Mathf.RoundToInt(this.buildingSaveData[a].upgradeElapsed) + "," +
									  upgradeEncryptedDate + "," +
									  ((this.buildingSaveData[a].IsUpgrading) ? 2 : 1) + "," +
									  ((this.buildingSaveData[a].IsNewBuilding) ? 2 : 1);
			}


			BelviriaObscurePlayerPrefsX.SetStringArray("BuildingsX", stringArray);
			Save();
		}
		else
		{
			BelviriaObscurePlayerPrefsX.SetStringArray("BuildingsX", new string[1] { string.Empty });
			Save();
		}
	}

	/// <summary>
	/// Counts placed instances of one catalog building.
	/// </summary>
	public int GetTotalOwnedBuilding(string buildingID)
	{
		int totalQuantity = 0;
		int total = this.buildingSaveData.Count;
		for(int a = 0; a < total; a++)
		{
			if(this.buildingSaveData[a] != null && this.buildingSaveData[a].buildingID == buildingID)
			{
				totalQuantity += 1;
			}
		}
		return totalQuantity;
	}


	/// <summary>
	/// Sums each instance's population for its level from the catalog data.
	/// </summary>
	public int GetTotalVillagePopulation()
	{
		int totalPopulation = 0;
		int total = this.buildingSaveData.Count;
		for (int a = 0; a < total; a++)
		{
			if (this.buildingSaveData[a] != null)
			{
				SOBuildingData buildingData = SOGameDatabase.core.GetBuildingData(this.buildingSaveData[a].buildingID);
				totalPopulation += buildingData.GetTotalPopulation(this.buildingSaveData[a].level);
			}
		}
		return totalPopulation;
	}

	#region Mailbox
	/// <summary>
	/// New mail starts unread and unclaimed with the full expiry time; each call rewrites the
	/// mailbox.
	/// </summary>
	public void AddNewMailbox(string id, SOItemData itemRewardData, int itemRewardCount, HGC.RewardSource rewardSource, string encryptedDate, string sourceId = "")
	{
		BelviriaSavePlayer.MailBoxSaveData newData = new BelviriaSavePlayer.MailBoxSaveData();
		newData.id = id;
		newData.read = false;
		newData.expireElapsed = BelviriaGameData.MAILBOX_EXPIRY_TIME;

		newData.itemRewardData = itemRewardData;
		newData.itemRewardCount = itemRewardCount;
		newData.source = rewardSource;
		newData.sourceId = sourceId;

		newData.rewardClaimed = false;
		newData.encryptedDate = encryptedDate;
		this.mailboxSaveData.Add(newData);
		SaveAllMailBox();
	}

	/// <summary>
	/// Returns a new empty object, not null, when the id is absent.
	/// </summary>
	public BelviriaSavePlayer.MailBoxSaveData GetMailBox(string mailboxId)
	{
		int count = this.mailboxSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.mailboxSaveData[a].id == mailboxId)
			{
				return this.mailboxSaveData[a];
			}
		}
		return new BelviriaSavePlayer.MailBoxSaveData();
	}

	public void ReadMailBox(string mailboxId)
	{
		int count = this.mailboxSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.mailboxSaveData[a].id == mailboxId)
			{
				BelviriaSavePlayer.MailBoxSaveData mData = this.mailboxSaveData[a];
				mData.read = true;
				this.mailboxSaveData[a] = mData;
				SaveAllMailBox();
				break;
			}
		}
	}

	/// <summary>
	/// Sets the claimed flag and then removes the mail, so the flag is never written to storage.
	/// </summary>
	public void ClaimMailBoxReward(string mailboxId)
	{
		int count = this.mailboxSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.mailboxSaveData[a].id == mailboxId)
			{
				BelviriaSavePlayer.MailBoxSaveData mData = this.mailboxSaveData[a];
				mData.rewardClaimed = true;
				this.mailboxSaveData[a] = mData;
				RemoveMailBox(mailboxId);
				break;
			}
		}
	}

	public void RemoveMailBox(string mailboxId)
	{
		int count = this.mailboxSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.mailboxSaveData[a].id == mailboxId)
			{
				this.mailboxSaveData.RemoveAt(a);
				SaveAllMailBox();
				break;
			}
		}
	}

	/// <summary>
	/// A reward counts as claimable only with an item set, not yet claimed, and expiry above zero.
	/// </summary>
	public bool IsMailboxHasUnclaimedReward(string mailboxId)
	{
		int count = this.mailboxSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.mailboxSaveData[a].id == mailboxId)
			{
				if(mailboxSaveData[a].itemRewardData != null && !this.mailboxSaveData[a].rewardClaimed && this.mailboxSaveData[a].expireElapsed > 0)
				{
					return true;
				}

				return false;
			}
		}

		return false;
	}

	public bool IsAnyMailThatHasUnclaimedReward()
	{
		int count = this.mailboxSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.mailboxSaveData[a].itemRewardData != null && !this.mailboxSaveData[a].rewardClaimed && this.mailboxSaveData[a].expireElapsed > 0)
			{
				return true;
			}
		}

		return false;
	}

	public int TotalMailThatHasUnclaimedReward()
	{
		int count = this.mailboxSaveData.Count;
		int total = 0;
		for (int a = 0; a < count; a++)
		{
			if (this.mailboxSaveData[a].itemRewardData != null && !this.mailboxSaveData[a].rewardClaimed && this.mailboxSaveData[a].expireElapsed > 0)
			{
				total++;
			}
		}

		return total;
	}

	public void RemoveAllMailBox()
	{
		this.mailboxSaveData.Clear();
		SaveAllMailBox();
	}

	public bool IsThereAnyUnreadMailBox()
	{
		int mailCount = this.mailboxSaveData.Count;
		for (int a = 0; a < mailCount; a++)
		{
			BelviriaSavePlayer.MailBoxSaveData mailData = this.mailboxSaveData[a];
			if (!mailData.read)
			{
				return true;
			}
		}

		return false;
	}
	#endregion

	#region Crafting
	/// <summary>
	/// Adds the record without saving; SaveCraftList persists it.
	/// </summary>
	public void AddNewCraftData(BelviriaSavePlayer.CraftSaveData craftData)
	{
		this.craftSaveData.Add(craftData);
	}

	/// <summary>
	/// Returns a default struct with a null itemID when nothing matches.
	/// </summary>
	public BelviriaSavePlayer.CraftSaveData GetCraftListData(string itemID)
	{
		int count = this.craftSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			BelviriaSavePlayer.CraftSaveData craftData = this.craftSaveData[a];
			if (craftData.itemID == itemID)
			{
				return this.craftSaveData[a];
			}
		}
		return default(BelviriaSavePlayer.CraftSaveData);
	}

	/// <summary>
	/// Removes the first matching record without saving.
	/// </summary>
	public void RemoveCraftListData(string itemID)
	{
		int count = this.craftSaveData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.craftSaveData[a].itemID == itemID)
			{
				this.craftSaveData.RemoveAt(a);
				break;
			}
		}
	}

	public void RemoveAllCraftData()
	{
		this.craftSaveData.Clear();
	}
	#endregion

	#region Level Data
	/// <summary>
	/// Worlds are matched by id equal to the difficulty's int value plus one, so a difficulty with
	/// value 0 matches world "1". A default struct comes back when none match.
	/// </summary>
	public WorldSaveData GetWorldSaveData(HGC.LevelDifficulty levelDifficulty)
	{
		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				return worldSaveData[a];
			}
		}

		return default(WorldSaveData);
	}

	public ChapterSaveData GetChapterSaveData(HGC.LevelDifficulty levelDifficulty, string chapterID)
	{
		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						return worldSaveData[a].chapterSaveData[b];
					}
				}
			}
		}

		return default(ChapterSaveData);
	}

	public LevelSaveData GetLevelSaveData(HGC.LevelDifficulty levelDifficulty, string chapterID, string levelID)
	{
		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
						for (int c = 0; c < levelCount; c++)
						{
							if (this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].id == levelID)
							{
								return this.worldSaveData[a].chapterSaveData[b].levelSaveData[c];
							}
						}
					}
				}
			}
		}

		return default(LevelSaveData);
	}

	/// <summary>
	/// Starts at 3 and returns the lowest star count in the chapter. An unknown difficulty or
	/// chapter returns 3.
	/// </summary>
	public int GetSmallestStarChapterLevel(HGC.LevelDifficulty levelDifficulty, string chapterID)
	{
		int count = this.worldSaveData.Length;
		int result = 3;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
						for (int c = 0; c < levelCount; c++)
						{
							if (this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].star < result)
							{
								result = this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].star;
							}
						}
						break;
					}
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Sums stars over every level of every world.
	/// </summary>
	public int GetTotalStarInWorld()
	{
		int count = this.worldSaveData.Length;
		int total = 0;
		for (int a = 0; a < count; a++)
		{
			int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
			for (int b = 0; b < chapterCount; b++)
			{
				int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
				for (int c = 0; c < levelCount; c++)
				{
					total += this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].star;
				}
			}
		}

		return total;
	}

	public int GetTotalStarInWorldChapter(HGC.LevelDifficulty levelDifficulty, string chapterID)
	{
		int count = this.worldSaveData.Length;
		int total = 0;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (this.worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
						for (int c = 0; c < levelCount; c++)
						{
							total += this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].star;
						}
						break;
					}
				}
				break;
			}
		}

		return total;
	}

	public int GetTotalScoresInWorld()
	{
		int count = this.worldSaveData.Length;
		int total = 0;
		for (int a = 0; a < count; a++)
		{
			int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
			for (int b = 0; b < chapterCount; b++)
			{
				int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
				for (int c = 0; c < levelCount; c++)
				{
					total += this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].score;
				}
			}
		}

		return total;
	}

	public int GetTotalScoresInWorldChapter(HGC.LevelDifficulty levelDifficulty, string chapterID)
	{
		int count = this.worldSaveData.Length;
		int total = 0;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (this.worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
						for (int c = 0; c < levelCount; c++)
						{
							total += this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].score;
						}
						break;
					}
				}
				break;
			}
		}

		return total;
	}

	/// <summary>
	/// Returns false at the first level below the required stars. An unknown difficulty or chapter
	/// returns true.
	/// </summary>
	public bool IsAllLevelHasRequirementStars(HGC.LevelDifficulty levelDifficulty, string chapterID, int star)
	{
		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
						for (int c = 0; c < levelCount; c++)
						{
							if (this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].star < star)
							{
								return false;
							}
						}
						break;
					}
				}
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// The Unlock and Finish methods change memory only; SaveWorldData or a byte save persists
	/// them.
	/// </summary>
	public void UnlockWorld(HGC.LevelDifficulty levelDifficulty)
	{
		Debug.Log("Unlocking World : " + levelDifficulty);

		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				worldSaveData[a].locked = false;
				break;
			}
		}
	}

	public void UnlockChapter(HGC.LevelDifficulty levelDifficulty, string chapterID)
	{
		Debug.Log("Unlocking Chapter : " + levelDifficulty + " - " + chapterID);

		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						worldSaveData[a].chapterSaveData[b].locked = false;
						break;
					}
				}
				break;
			}
		}
	}

	public void UnlockLevel(HGC.LevelDifficulty levelDifficulty, string chapterID, string levelID)
	{
		Debug.Log("Unlocking Level : " + levelDifficulty + " - " + chapterID + " - " + levelID);

		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
						for (int c = 0; c < levelCount; c++)
						{
							if (this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].id == levelID)
							{
								worldSaveData[a].chapterSaveData[b].levelSaveData[c].locked = false;
								break;
							}
						}
					}
				}
				break;
			}
		}
	}

	public void FinishWorld(HGC.LevelDifficulty levelDifficulty)
	{
		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				worldSaveData[a].finished = true;
				break;
			}
		}
	}

	public void FinishChapter(HGC.LevelDifficulty levelDifficulty, string chapterID)
	{
		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						worldSaveData[a].chapterSaveData[b].finished = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Marks the level finished and keeps the higher of the old and new star and score values. Only
	/// the star gain is reported to the eight star achievements, so replaying a level for 3 stars
	/// after 1 adds 2. Finishing chapter "1" level "10" for the first time broadcasts the two menu
	/// notices. Totals go to both leaderboards and the server auto-save runs.
	/// </summary>
	public void FinishLevel(HGC.LevelDifficulty levelDifficulty, string chapterID, string levelID, int score, int star)
	{
		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
						for (int c = 0; c < levelCount; c++)
						{
							if (this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].id == levelID)
							{
								if (!worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished)
								{
									worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished = true;

									if (chapterID == "1" && levelID == "10")
									{
										if(BelviriaNotificationBroadcastMgr.core != null)
										{
											BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Building Menu Unlocked!");
											BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Edit Menu Unlocked!");
										}
									}
								}

								if (star > this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].star)
								{
									int differ = star - this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].star;
									this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].star = star;

									//Add Achievement
									if (BelviriaServiceCenter.core != null)
									{
										BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_EARN_STAR_01", differ);
										BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_EARN_STAR_02", differ);
										BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_EARN_STAR_03", differ);
										BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_EARN_STAR_04", differ);
										BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_EARN_STAR_05", differ);
										BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_EARN_STAR_06", differ);
										BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_EARN_STAR_07", differ);
										BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_EARN_STAR_08", differ);
									}
								}

								//Score
								if (score > this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].score)
								{
									this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].score = score;
								}

								//Leaderboard
								if (BelviriaServiceCenter.core != null)
								{
									BelviriaServiceCenter.core.SubmitScore(GetTotalScoresInWorld(), "LEADERBOARD_ID_TOTAL_SCORE");
									BelviriaServiceCenter.core.SubmitScore(GetTotalStarInWorld(), "LEADERBOARD_ID_TOTAL_STAR");
								}
							}
						}
					}
				}
			}
		}

		if(BelviriaAutoSavePlayerDataToServer.core != null)
        {
			BelviriaAutoSavePlayerDataToServer.core.AutoSavePlayerDataToServer();
		}
	}

	/// <summary>
	/// Marks hint use on every matching level; nothing is saved.
	/// </summary>
	public void UsingHintAtLevel(HGC.LevelDifficulty levelDifficulty, string chapterID, string levelID)
	{
		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
						for (int c = 0; c < levelCount; c++)
						{
							if (this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].id == levelID)
							{
								worldSaveData[a].chapterSaveData[b].levelSaveData[c].usingHint = true;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Counts finished levels across all worlds.
	/// </summary>
	public int GetTotalCompletedLevel()
	{
		int count = this.worldSaveData.Length;
		int total = 0;
		for (int a = 0; a < count; a++)
		{
			int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
			for (int b = 0; b < chapterCount; b++)
			{
				int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
				for (int c = 0; c < levelCount; c++)
				{
					if (this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished)
					{
						total++;
					}
				}
			}
		}

		return total;
	}

	/// <summary>
	/// Walks worlds, chapters and levels in order and stops at the first unfinished level, keeping
	/// the last finished one before it. With nothing finished the result is "0-0" in world "1".
	/// Visual mode turns the world id minus one back into a difficulty for the color and label.
	/// </summary>
	public string GetFurthesChapterLevelProgress(bool visualMode)
	{
		//Level Progress Tracker
		int count = this.worldSaveData.Length;
		string worldResult = "1";
		string chapResult = "0";
		string levelResult = "0";
		bool IsFirstExploredLevelFound = false;
		for (int a = 0; a < count; a++)
		{
			int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
			for (int b = 0; b < chapterCount; b++)
			{
				int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
				for (int c = 0; c < levelCount; c++)
				{
					if (!this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished)
					{
						IsFirstExploredLevelFound = true;
					}
					else
					{
						worldResult = worldSaveData[a].id;
						chapResult = this.worldSaveData[a].chapterSaveData[b].id;
						levelResult = worldSaveData[a].chapterSaveData[b].levelSaveData[c].id;
					}

					if (IsFirstExploredLevelFound)
					{
						break;
					}
				}
				if (IsFirstExploredLevelFound)
				{
					break;
				}
			}
			if (IsFirstExploredLevelFound)
			{
				break;
			}
		}

		if (visualMode)
		{
			Color diffColor = SOGameDatabase.core.GetDifficultyData((HGC.LevelDifficulty)(int.Parse(worldResult) - 1)).color;
			string colorString = BelviriaMath.ColorToRGBHex(diffColor);
			return BelviriaGameData.GetOptimizedChapterIDDisplay(chapResult) + "-" + levelResult + " <color=" + colorString + ">(" + (HGC.LevelDifficulty)(int.Parse(worldResult) - 1) + ")</color>";
		}
		else
		{
			return chapResult + "-" + levelResult;
		}
	}

	/// <summary>
	/// Counts finished levels in one chapter.
	/// </summary>
	public int GetCompletedLevelInChapter(HGC.LevelDifficulty levelDifficulty, string chapterID)
	{
		int count = this.worldSaveData.Length;
		int total = 0;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
						for (int c = 0; c < levelCount; c++)
						{
							if (this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].finished)
							{
								total++;
							}
						}
					}
				}
			}
		}
		return total;
	}

	/// <summary>
	/// Returns 0 when the difficulty or chapter is unknown.
	/// </summary>
	public int GetChapterLevelLength(HGC.LevelDifficulty levelDifficulty, string chapterID)
	{
		int count = this.worldSaveData.Length;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						return worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
					}
				}
			}
		}
		return 0;
	}

	public int GetChapterLevelStars(HGC.LevelDifficulty levelDifficulty, string chapterID)
	{
		int count = this.worldSaveData.Length;
		int total = 0;
		for (int a = 0; a < count; a++)
		{
			if (worldSaveData[a].id == ((int)levelDifficulty + 1).ToString())
			{
				int chapterCount = this.worldSaveData[a].chapterSaveData.Length;
				for (int b = 0; b < chapterCount; b++)
				{
					if (worldSaveData[a].chapterSaveData[b].id == chapterID)
					{
						int levelCount = this.worldSaveData[a].chapterSaveData[b].levelSaveData.Length;
						for (int c = 0; c < levelCount; c++)
						{
							total += this.worldSaveData[a].chapterSaveData[b].levelSaveData[c].star;
						}
					}
				}
			}
		}
		return total;
	}
	#endregion

	#region Achievements & quest

	/// <summary>
	/// True when any achievement is completed but its reward is not claimed.
	/// </summary>
	public bool IsAnyAchievementThatHasCompletedWithUnclaimedReward()
	{
		int total = achievementSaveData.Length;
		for (int a = 0; a < total; a++)
		{
			SOAchievementData achievementData = SOGameDatabase.core.GetAchievementData(achievementSaveData[a].id);
			if (this.achievementSaveData[a].completed)
			{
				if (!this.achievementSaveData[a].rewardClaimed)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// The All season counts every achievement, otherwise only those of the given season.
	/// </summary>
	public int TotalAchievementThatHasCompletedWithUnclaimedReward(HGC.AchievementSeason season = HGC.AchievementSeason.All)
	{
		int total = achievementSaveData.Length;
		int totalCount = 0;
		for (int a = 0; a < total; a++)
		{
			SOAchievementData achievementData = SOGameDatabase.core.GetAchievementData(achievementSaveData[a].id);
			if (achievementData.season == season || season == HGC.AchievementSeason.All)
			{
				if (this.achievementSaveData[a].completed)
				{
					if (!this.achievementSaveData[a].rewardClaimed)
					{
						totalCount++;
					}
				}
			}
		}

		return totalCount;
	}

	/// <summary>
	/// Returns a copy of the record, or a default struct when the id is unknown.
	/// </summary>
	public BelviriaSavePlayer.AchievementSaveData GetAchievementSaveData(string id)
	{
		int total = achievementSaveData.Length;
		for (int a = 0; a < total; a++)
		{
			if (achievementSaveData[a].id == id)
			{
				return achievementSaveData[a];
			}
		}

		return default(AchievementSaveData);
	}

	/// <summary>
	/// Indexes the catalog by the save record's position, so both arrays must share their order.
	/// The current incLevel picks the incremental step.
	/// </summary>
	public int GetAchievementTarget(string id)
	{
		int total = achievementSaveData.Length;
		for (int a = 0; a < total; a++)
		{
			if (achievementSaveData[a].id == id)
			{
				SOAchievementData achievementData = SOGameDatabase.core.allAchievementData[a];
				return achievementData.incrementalData[achievementSaveData[a].incLevel].target;
			}
		}

		return 0;
	}

	public int GetAchievementIntValue(string id)
	{
		int total = achievementSaveData.Length;
		for (int a = 0; a < total; a++)
		{
			if (achievementSaveData[a].id == id)
			{
				SOAchievementData achievementData = SOGameDatabase.core.allAchievementData[a];
				return achievementData.incrementalData[achievementSaveData[a].incLevel].intValue;
			}
		}

		return 0;
	}

	/// <summary>
	/// Applies progress by the catalog's mode. Incremental adds, CopyValue keeps the higher value,
	/// Decremental subtracts, and IncrementalClamp adds but caps at the step's count.
	/// targetProgress also keeps its highest value. The step completes when both progress &gt;=
	/// count and targetProgress &gt;= target, and the record is saved and flushed right away.
	/// Returns false for an unknown id.
	/// </summary>
	public bool ProgressAchievement(string id, int progress = 1, int targetProgress = 0)
	{
		int total = achievementSaveData.Length;
		for (int a = 0; a < total; a++)
		{
			if (achievementSaveData[a].id == id)
			{
				SOAchievementData achievementData = SOGameDatabase.core.allAchievementData[a];
				if (achievementData.progressMode == HGC.AchievementProgressMode.Incremental)
				{
					achievementSaveData[a].progress += progress;
				}
				else if (achievementData.progressMode == HGC.AchievementProgressMode.CopyValue)
				{
					//Check Max
					if (progress > achievementSaveData[a].progress)
					{
						// CopyValue keeps the maximum, so reporting 3 after 5 leaves 5.
						achievementSaveData[a].progress = progress;
					}
					else
					{
						progress = achievementSaveData[a].progress;
					}
				}
				else if (achievementData.progressMode == HGC.AchievementProgressMode.Decremental)
				{
					achievementSaveData[a].progress -= progress;
				}
				else if (achievementData.progressMode == HGC.AchievementProgressMode.IncrementalClamp)
				{
					achievementSaveData[a].progress += progress;
					//Clamp
					if (achievementSaveData[a].progress > achievementData.incrementalData[achievementSaveData[a].incLevel].count)
					{
						// With a step count of 10, progress 8 plus 5 is clamped to 10.
						achievementSaveData[a].progress = achievementData.incrementalData[achievementSaveData[a].incLevel].count;
					}
				}

				//Check Max
				if (targetProgress > achievementSaveData[a].targetProgress)
				{
					achievementSaveData[a].targetProgress = targetProgress;
				}
				else
				{
					targetProgress = achievementSaveData[a].targetProgress;
				}

				//Check if done 
				if (achievementSaveData[a].progress >= achievementData.incrementalData[achievementSaveData[a].incLevel].count &&
					 achievementSaveData[a].targetProgress >= achievementData.incrementalData[achievementSaveData[a].incLevel].target)
				{
					//Reset Progress
					if (achievementData.completionMode == HGC.AchievementCompletionMode.ProgressReset)
					{
						// ProgressReset zeroes progress on completion while the completed flag
						// stays set.
						achievementSaveData[a].progress = 0;
					}

					if (!achievementSaveData[a].completed)
					{
						//Fire Notification Broadcast
						BelviriaAchievementBroadcastMgr.core.RequestBroadcast(achievementData, achievementSaveData[a].incLevel);
						achievementSaveData[a].completed = true;
					}

					//Update Notification
					if (BelviriaNotifSignAchievement.core != null)
					{
						BelviriaNotifSignAchievement.core.CheckNotification();
					}
					if (BelviriaNotifSignMailbox.core != null)
					{
						BelviriaNotifSignMailbox.core.CheckNotification();
					}
				}

				//Save data immediately
				string label = "achievement_" + id;
				int accepted = (!achievementSaveData[a].accepted) ? 1 : 2;
				int showed = (!achievementSaveData[a].showed) ? 1 : 2;
				int claimed = (!achievementSaveData[a].rewardClaimed) ? 1 : 2;
				int completed = (!achievementSaveData[a].completed) ? 1 : 2;
				progress = achievementSaveData[a].progress;
				string saveInfo = achievementSaveData[a].incLevel + "-" + accepted + showed + claimed + "-" + progress + "-" + completed + "-" + achievementSaveData[a].encryptedDate + "-" + targetProgress;
				BelviriaSavePref.Save(label, saveInfo);
				Save();


				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Changes visibility in memory only.
	/// </summary>
	public void AppealAchievement(string id, bool cond)
	{
		int total = achievementSaveData.Length;
		for (int a = 0; a < total; a++)
		{
			if (achievementSaveData[a].id == id)
			{
				achievementSaveData[a].showed = cond;
				break;
			}
		}
	}

	/// <summary>
	/// Claiming a step that is not the last moves to the next incremental step and clears the
	/// flags. Claiming the last step leaves the achievement completed and claimed. Nothing is saved
	/// here.
	/// </summary>
	public void ClaimAchievementReward(string id)
	{
		int total = achievementSaveData.Length;
		for (int a = 0; a < total; a++)
		{
			if (achievementSaveData[a].id == id)
			{
				SOAchievementData achData = SOGameDatabase.core.GetAchievementData(id);

				//Not Yet Completed 
				if (achievementSaveData[a].incLevel < achData.incrementalData.Length - 1)
				{
					//Move to next incremental data
					achievementSaveData[a].incLevel += 1;
					achievementSaveData[a].rewardClaimed = false;
					achievementSaveData[a].completed = false;
				}
				else
				{
					//Final Claim
					achievementSaveData[a].rewardClaimed = true;
					achievementSaveData[a].completed = true;
				}
				break;
			}
		}
	}
	#endregion

	#region Advanced Video Rewarded Ads
	/// <summary>
	/// Updates every record with the id, or adds a new one whose daily stamp starts now, then
	/// rewrites all ad records. The daily stamp of an existing record is left untouched.
	/// </summary>
	public void SaveAdvancedRewardedVideoAdsData(string id, float watchElapsed, int progressCount, bool IsCompleted, bool IsReadyToWatch)
	{
		int count = advancedRewardedVideoAdsData.Count;
		bool IsAlreadyExist = false;
		int saveIndex = 0;
		for (int a = 0; a < count; a++)
		{
			if (this.advancedRewardedVideoAdsData[a].id == id)
			{
				IsAlreadyExist = true;
				this.advancedRewardedVideoAdsData[a].watchDelayElapsed = watchElapsed;
				this.advancedRewardedVideoAdsData[a].watchDelayEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
				this.advancedRewardedVideoAdsData[a].progressCount = progressCount;
				this.advancedRewardedVideoAdsData[a].IsCompleted = IsCompleted;
				this.advancedRewardedVideoAdsData[a].IsReadyToWatch = IsReadyToWatch;
				saveIndex = a;
			}
		}

		if (!IsAlreadyExist)
		{
			AdvancedRewardedVideoAdsData newData = new AdvancedRewardedVideoAdsData();
			newData.id = id;
			newData.watchDelayElapsed = watchElapsed;
			newData.watchDelayEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
			newData.progressCount = progressCount;
			newData.IsCompleted = IsCompleted;
			newData.IsReadyToWatch = IsReadyToWatch;
			newData.dailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

			saveIndex = advancedRewardedVideoAdsData.Count;
			this.advancedRewardedVideoAdsData.Add(newData);
		}

		SaveAllAdvancedRewardedVideoAdsData();
	}

	/// <summary>
	/// Writes ad records to "AdvancedVideoAdsX" and flushes; an empty list becomes one empty
	/// string.
	/// </summary>
	public void SaveAllAdvancedRewardedVideoAdsData()
	{
		int count = advancedRewardedVideoAdsData.Count;
		if (count > 0)
		{
			BelviriaSavePlayer.AdvancedRewardedVideoAdsData aravData;
			string[] stringArray;
			stringArray = new string[count];
			for (int a = 0; a < count; a++)
			{
				aravData = this.advancedRewardedVideoAdsData[a];
				stringArray[a] = aravData.id + "," + aravData.progressCount + "," + aravData.watchDelayElapsed.ToString(CultureInfo.InvariantCulture) + "," + aravData.watchDelayEncryptedDate + "," + ((!aravData.IsCompleted) ? 1 : 2) + "," + ((!aravData.IsReadyToWatch) ? 1 : 2) + "," + aravData.dailyEncryptedDate;
			}

			BelviriaObscurePlayerPrefsX.SetStringArray("AdvancedVideoAdsX", stringArray);
			Save();
		}
		else
		{
			BelviriaObscurePlayerPrefsX.SetStringArray("AdvancedVideoAdsX", new string[1] { string.Empty });
			Save();
		}
	}

	/// <summary>
	/// Returns the live record or null.
	/// </summary>
	public BelviriaSavePlayer.AdvancedRewardedVideoAdsData GetAdvancedRewardedVideoData(string id)
	{
		int count = this.advancedRewardedVideoAdsData.Count;
		for (int a = 0; a < count; a++)
		{
			if (this.advancedRewardedVideoAdsData[a].id == id)
			{
				return this.advancedRewardedVideoAdsData[a];
			}
		}

		return null;
	}

	/// <summary>
	/// Migrates per-index ad keys into the array key, then reads the array, skipping ids already
	/// present so migrated records are not added twice.
	/// </summary>
	public void LoadAdvancedRewardedVideoAdsData()
	{
		int count = 0;
		if (BelviriaSavePref.HasKey("advancedVideoAds_count"))
		{
			Debug.Log("OLD ADVANCE VIDEO ADS SAVE DATA FOUND !!");

			count = BelviriaSavePref.LoadInt("advancedVideoAds_count");
			for (int a = 0; a < count; a++)
			{
				string arav_Key = "advancedVideoAds_" + a;
				if (BelviriaSavePref.HasKey(arav_Key))
				{
					string[] saveInfo = BelviriaSavePref.LoadString(arav_Key).Split(new char[] { ',' });

					AdvancedRewardedVideoAdsData advVidAds = new AdvancedRewardedVideoAdsData();
					advVidAds.id = saveInfo[0];
					advVidAds.progressCount = int.Parse(saveInfo[1]);
					// The older layout's elapsed value is parsed with the current culture, while
					// the array layout below uses the invariant culture.
					advVidAds.watchDelayElapsed = float.Parse(saveInfo[2]);
					advVidAds.watchDelayEncryptedDate = ((saveInfo[3]));
					advVidAds.IsCompleted = (int.Parse(saveInfo[4]) == 2) ? true : false;
					advVidAds.IsReadyToWatch = (int.Parse(saveInfo[5]) == 2) ? true : false;
					advVidAds.dailyEncryptedDate = saveInfo[6];
					this.advancedRewardedVideoAdsData.Add(advVidAds);
					BelviriaSavePref.DeleteKey(arav_Key);
				}
			}
			BelviriaSavePref.DeleteKey("advancedVideoAds_count");
			SaveAllAdvancedRewardedVideoAdsData();
		}

		string[] stringSplits = BelviriaObscurePlayerPrefsX.GetStringArray("AdvancedVideoAdsX");
		count = stringSplits.Length;
		for (int a = 0; a < count; a++)
		{
			string aravStr = stringSplits[a];
			if (!string.IsNullOrEmpty(aravStr))
			{
				string[] saveInfo = aravStr.Split(new char[] { ',' });
				if (!IsIDAdvanceVideoAdsAlreadyExist(saveInfo[0]))
				{
					AdvancedRewardedVideoAdsData advVidAds = new AdvancedRewardedVideoAdsData();
					advVidAds.id = saveInfo[0];
					advVidAds.progressCount = int.Parse(saveInfo[1]);
					advVidAds.watchDelayElapsed = float.Parse(saveInfo[2], CultureInfo.InvariantCulture);
					advVidAds.watchDelayEncryptedDate = ((saveInfo[3]));
					advVidAds.IsCompleted = (int.Parse(saveInfo[4]) == 2) ? true : false;
					advVidAds.IsReadyToWatch = (int.Parse(saveInfo[5]) == 2) ? true : false;
					advVidAds.dailyEncryptedDate = saveInfo[6];
					this.advancedRewardedVideoAdsData.Add(advVidAds);
				}
			}
		}
	}
	#endregion

	#region Daily
	/// <summary>
	/// Rebuilds the last reward time from its six fields and returns how long ago it was.
	/// </summary>
	public TimeSpan GetNextRewardTimeSpan()
	{
		System.DateTime lastDate = new System.DateTime(this.lastRewardYear, this.lastRewardMonth, this.lastRewardDay, this.lastRewardHour, this.lastRewardMinutes, this.lastRewardSeconds);
		System.DateTime currentDate = System.DateTime.Now;
		return currentDate.Subtract(lastDate);
	}
	#endregion

	#region Login & Logout Tracker
	/// <summary>
	/// Adds the seconds since loginTime and saves the total as an int, then restarts loginTime so
	/// the next call counts only new time.
	/// </summary>
	public void SaveTotalTime()
	{
		DateTime time = System.DateTime.Now;
		float totalSeconds = (float)time.Subtract(loginTime).TotalSeconds;
		this.totalPlayTime += totalSeconds;
		BelviriaSavePref.Save("totalPlayTime", (int)this.totalPlayTime);

		this.loginTime = System.DateTime.Now;
	}
	#endregion

	#region FB Data Save
	/// <summary>
	/// Gathers summary strings and totals and posts them through BelviriaMysqlConnector. The finish
	/// handler is subscribed just before the post. The inventory field is sent empty.
	/// </summary>
	public void PostSharedDataToServer()
	{
		string gameVer = BelviriaGameData.GAME_VERSION.ToString();
		string gameVerCode = BelviriaGameData.GAME_VERSION_CODE;
		string level = this.level.ToString();
		string usedCharacter = this.usedCharacterID;
		string villageData = EncodeAllBuildingDataIntoString();
		string heroData = EncodeAllCharacterDataIntoString();
		string levelData = EncodeAllLevelDataIntoString();
		string furthestLevel = GetFurthesChapterLevelProgress(true);
		string totalScore = GetTotalScoresInWorld().ToString(), totalStar = GetTotalStarInWorld().ToString();
		string inventory = string.Empty;
		string golds = this.golds.ToString();
		string diamonds = this.diamonds.ToString();
		string energy = this.energy.ToString();
		BelviriaMysqlConnector.core.OnPostPlayerSharedDataFinish += OnPostSharedDataToServerFinish;
		BelviriaMysqlConnector.core.PostPlayerSharedDataToServer(gameVer, gameVerCode, level, usedCharacter, villageData, heroData, levelData, furthestLevel, totalScore, totalStar, inventory, golds, diamonds, energy);
	}

	/// <summary>
	/// Unsubscribes first so the handler runs once per post.
	/// </summary>
	void OnPostSharedDataToServerFinish(BelviriaXML xmlDoc)
	{
		BelviriaMysqlConnector.core.OnPostPlayerSharedDataFinish -= OnPostSharedDataToServerFinish;

		if (xmlDoc != null)
		{
			BelviriaXMLNode nodeData = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
			if (nodeData != null)
			{
				string error = nodeData.GetAttributes("error");
				if (error == "0")
				{
					string data = nodeData.GetAttributes("data");
				}
				else if (error == "-2")
				{
				}
			}
		}
	}

	/// <summary>
	/// Subscribes the finish handler and then requests shared data for the given ids.
	/// </summary>
	public void GetSharedDataFromServer(string sID, string facebookID)
	{
		BelviriaMysqlConnector.core.OnGetPlayerSharedDataFinish += OnGetSharedDataFromServerFinish;
		BelviriaMysqlConnector.core.GetPlayerSharedDataFromServer(sID, facebookID);
	}

	/// <summary>
	/// Unsubscribes first. On error "0" with isValid 1 it parses the fields and only logs them;
	/// nothing is applied to this profile.
	/// </summary>
	void OnGetSharedDataFromServerFinish(BelviriaXML xmlDoc)
	{
		BelviriaMysqlConnector.core.OnGetPlayerSharedDataFinish -= OnGetSharedDataFromServerFinish;

		if (xmlDoc != null)
		{
			BelviriaXMLNode nodeData = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
			if (nodeData != null)
			{
				string error = nodeData.GetAttributes("error");
				if (error == "0")
				{
					//Extract
					int isValid = int.Parse(nodeData.GetAttributes("isValid"));
					Debug.Log("Get Player Shared Data Succeded !! Is Valid : " + ((isValid == 1) ? "YES" : "NO"));
					if (isValid == 1)
					{
						float gameVer = float.Parse(nodeData.GetAttributes("gameVer"));
						string gameVerCode = nodeData.GetAttributes("gameVerCode");
						int level = int.Parse(nodeData.GetAttributes("level"));
						string usedCharacter = nodeData.GetAttributes("used_character");
						string villageData = nodeData.GetAttributes("village_data");
						string heroData = nodeData.GetAttributes("heroes_data");
						string levelData = nodeData.GetAttributes("level_data");
						string furthestLevel = nodeData.GetAttributes("furthest_level");
						int totalScore = int.Parse(nodeData.GetAttributes("total_score"));
						int totalStar = int.Parse(nodeData.GetAttributes("total_star"));
						string inventory = nodeData.GetAttributes("inventory");
						int golds = int.Parse(nodeData.GetAttributes("golds"));
						int diamonds = int.Parse(nodeData.GetAttributes("diamonds"));
						int energy = int.Parse(nodeData.GetAttributes("energy"));
						Debug.Log("=========== PLAYER DATA ===========");
						Debug.Log(gameVer);
						Debug.Log(gameVerCode);
						Debug.Log(level);
						Debug.Log(usedCharacter);
						Debug.Log(villageData);
						Debug.Log(heroData);
						Debug.Log(levelData);
						Debug.Log(furthestLevel);
						Debug.Log(totalScore);
						Debug.Log(totalStar);
						Debug.Log(inventory);
						Debug.Log(golds);
						Debug.Log(diamonds);
						Debug.Log(energy);
						Debug.Log("====================================");
					}
				}
				else if (error == "-2")
				{
					Debug.Log("Get Player Shared Data FAILED !! " + error);
				}
				else
				{
					Debug.Log("Get Player Shared Data FAILED !! " + error);
				}
			}
		}
		else
		{
			Debug.Log("Post Player Shared Data FAILED !! NO INTERNET CONNECTION!");
		}
	}
	#endregion
}
