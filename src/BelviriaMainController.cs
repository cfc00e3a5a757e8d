/*
 * Runs the town scene. Start restores audio, builds the walkable grid, rebuilds saved buildings
 * and tops up villagers. Update turns touches into building taps and drags, and LateUpdate turns
 * them into camera panning and pinch zoom; both stay idle while a BelviriaMenu is open, and
 * touchData tracks up to two fingers by fingerId. ActivateBuildingSelector puts a building in the
 * selector and UpdateDraggedBuildingSelector snaps and validates it. OnPlaceDraggedBuilding writes
 * its footprint to the grids and the save before DeactivateBuildingSelector ends the session, and
 * menu handlers refuse to open while currentDraggedBuilding is set. Edit mode reuses the selector
 * to move or sell placed buildings.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;
using TMPro;
using UnityEngine.Advertisements;
using DG.Tweening.Plugins.Options;
using Vectrosity;
using UnityEngine.Purchasing;
using MoreMountains;
using MoreMountains.MMInterface;
using CodeStage.AntiCheat.ObscuredTypes;
using HGC;

using Random = UnityEngine.Random;

public class BelviriaMainController : MonoBehaviour
{
	/// <summary>
	/// Tile origin of one decoration placed during the current edit session, stored in placement
	/// order. FindAndPlaceDraggedBuilding compares the last two entries to keep a row of
	/// decorations growing in the same direction, and OnEditExitBtnTriggered clears the list.
	/// </summary>
	private struct DecorationPlacementHistory
	{
		public int tileX;

		public int tileY;

		public DecorationPlacementHistory(int tileX, int tileY)
		{
			this.tileX = tileX;
			this.tileY = tileY;
		}
	}

	/// <summary>
	/// Per-finger touch state, indexed by fingerId 0 or 1. startTouchPos is a world point taken
	/// through fixedCamera when a press began, and curTouchPos is the raw screen position from the
	/// latest frame. IsCheckDraggingCamera means pressed but not yet moved far enough to pan.
	/// IsDraggingCamera means panning, and IsDraggingDraggedBuilding means the finger is moving the
	/// building in the placement selector.
	/// </summary>
	private struct TouchData
	{
		public Vector3 startTouchPos, curTouchPos;

		public bool IsDraggingCamera, IsCheckDraggingCamera, IsDraggingDraggedBuilding;
	}

	/// <summary>
	/// Static handle set in Awake so other scripts can reach the scene's controller; a later
	/// instance's Awake would overwrite it.
	/// </summary>
	public static BelviriaMainController core;

	[Header("Manager")]
	public BelviriaIsometricMgr isoMgr;

	public BelviriaIsometricSelector isoSelector;

	public BelviriaMapGrid mapGrid;

	[Header("Menus")]
	public BelviriaSubOptions subOptionsMenu;

	public BelviriaButtonUnlockTooltip blackMarketToolTip;

	public BelviriaButtonUnlockTooltip craftToolTip;

	public BelviriaButtonUnlockTooltip tradeToolTip;

	public GameObject placeholderBtnTF;

	public GameObject showAllPlaceholderBtn;

	[Header("Main References")]
	public Image levelBar;

	public TextMeshProUGUI levelText;

	public TextMeshProUGUI goldText;

	public TextMeshProUGUI diamondText;

	public TextMeshProUGUI energyText;

	public GameObject mainMenu;

	public GameObject editorMenu;

	public GameObject mainMenuTopBar;

	public BelviriaEditorInfoSelection editorBuildingInfoSelection;

	/// <summary>
	/// Pool named "Game", fetched in Start; villagers and the sell effect are spawned from it.
	/// </summary>
	private SpawnPool gamePool;

	/// <summary>
	/// Touch positions are converted through this camera rather than gameCamera. gameCamera moves
	/// while panning, so measuring the finger against it would shift the drag start point every
	/// frame, whereas this code never moves this camera.
	/// </summary>
	public Camera fixedCamera;

	/// <summary>
	/// Moved by panning and zoomed by pinching in LateUpdate; also used for building raycasts and
	/// to turn screen points into placement positions.
	/// </summary>
	public Camera gameCamera;

	public CanvasGroup openIAPButtonsCG;

	public Image unitCharacterGraphics;

	public BelviriaObjectUIShowAndHide mainTopPanelUI;

	public BelviriaObjectUIShowAndHide[] animationUIs;

	/// <summary>
	/// The building currently held in the placement selector: either a newly bought instance or a
	/// placed one picked up in edit mode. While it is non-null, CanOpenMenu returns false and
	/// ShowMainMenuUI does nothing.
	/// </summary>
	[Header("Interactive Stuff")]
	private BelviriaBuilding currentDraggedBuilding;

	/// <summary>
	/// Data of the held building. UpdateDraggedBuildingSelector and OnPlaceDraggedBuilding read its
	/// dimension, and OnRemoveDraggedBuilding sets it so the sell confirmation can read the price.
	/// </summary>
	private SOBuildingData currentBuildingData;

	/// <summary>
	/// Tile under the selector from the last UpdateDraggedBuildingSelector call, with x as the
	/// column and y as the row. OnPlaceDraggedBuilding stores it as the building's tile.
	/// </summary>
	private Vector2 currentDraggedTileCoordinate;

	/// <summary>
	/// Floating name and level label spawned for the held building; DeactivateBuildingSelector
	/// destroys it.
	/// </summary>
	private BelviriaBuildingEditorInfo currentBuildingEditorInfo;

	public BelviriaDynamicCanvasScaler[] inactiveMenuCanvasScaler;

	/// <summary>
	/// In edit mode, a tap on a building picks it up for moving instead of collecting or opening
	/// menus. Placing then updates the building's existing save entry instead of buying a new one.
	/// </summary>
	public bool IsEditingModeActivated;

	/// <summary>
	/// Snapshot of position, facing and scale taken when a placed building is picked up;
	/// CurrentDraggedBuildingBackToOriginalPlace restores all three on cancel.
	/// </summary>
	private Vector3 lastBuildingEditPosition;

	private int lastBuildingEditScaleX;

	private Vector3 lastBuildingEditLocalScale;

	[Header("Buttons")]
	public Transform blackMarketBtn;

	public Transform editTownBtn;

	public Transform mailboxBtn;

	public Transform achievementBtn;

	public Transform dailyRewardsBtn;

	/// <summary>
	/// Placed buildings of the scene. saveID links each entry to its save record, and
	/// UpdateBuildingList, GetBuilding and RemoveBuilding match on it.
	/// </summary>
	[Header("Game Data")]
	public List<BelviriaBuilding> activeBuildings;

	public List<BelviriaUnit> activeVillagers;

	private List<DecorationPlacementHistory> decorationPlacementHistory = new List<DecorationPlacementHistory>();

	/// <summary>
	/// Guards LoadBuildingInfoFromDatabase so saved buildings are instantiated once; Start clears
	/// it just before the call.
	/// </summary>
	private bool buildingInfoLoaded;

	/// <summary>
	/// The camera Rect fields are read as position limits, not as rectangles: x is the minimum x, y
	/// the minimum y, width the maximum x and height the maximum y. The min rect applies at
	/// minOrtoSize and the max rect at maxOrtoSize.
	/// </summary>
	[Header("Camera Setting")]
	public Rect minCameraBoundary;

	public Rect maxCameraBoundary;

	/// <summary>
	/// Limits for the current zoom, blended by UpdateCameraBoundary and used to clamp panning.
	/// </summary>
	private Rect curCameraBoundary;

	/// <summary>
	/// Camera position at the moment the current pan began; each pan target is an offset from it.
	/// </summary>
	private Vector3 startDragCameraPos;

	/// <summary>
	/// Distance, as |dx| + |dy| in fixedCamera world units, that a finger must move from its press
	/// point before a pan starts; shorter moves still count as taps.
	/// </summary>
	private float cameraStartDragDistance = 0.25f;

	/// <summary>
	/// Per-axis factor between finger movement and camera movement while panning.
	/// </summary>
	public Vector2 cameraDragThreshold = Vector2.one;

	/// <summary>
	/// Orthographic size limits for pinch zoom. UpdateCameraBoundary also maps the current size
	/// between them to a 0..1 blend.
	/// </summary>
	public float minOrtoSize = 2f;

	public float maxOrtoSize = 4f;

	/// <summary>
	/// Change in orthographic size per world unit change in the distance between the two fingers.
	/// </summary>
	public float cameraPinchThreshold = 1F;

	public bool IsPinchingCamera;

	/// <summary>
	/// Finger distance and orthographic size that the pinch formula starts from. They are reset
	/// when the second finger presses and again whenever the zoom hits a limit.
	/// </summary>
	private float pinchStartDistance;

	private float pinchStartOrtoSize;

	/// <summary>
	/// Only the first two touches are read, and only fingers with id 0 or 1, because touchData has
	/// two slots indexed by fingerId.
	/// </summary>
	[Header("Touch Data")]
	private const int MAX_TOUCH = 2;

	private TouchData[] touchData;

	/// <summary>
	/// Update sets IsTouchTouchingUI for each touch it reads, first copying the old value here. A
	/// touch counts as over UI when either flag is true, and LateUpdate reads both flags to stop
	/// camera gestures on those frames.
	/// </summary>
	private bool IsPreviousTouchTouchingUI;

	private bool IsTouchTouchingUI;

	/// <summary>
	/// Set by a press; cleared by a camera pan, a pinch, a UI touch or a release. A release that
	/// finds it still set is handled as a tap on the building under the finger.
	/// </summary>
	private bool IsExecuteBuildingTouchSelection;

	/// <summary>
	/// Overwritten in AddVillagers with the target villager count.
	/// </summary>
	[Header("Villager")]
	public int totalVillager = 30;

	public int expToLevel = 2;

	/// <summary>
	/// When set, FadeoutFinish starts MoneyIncrementalTest, which writes its values into goldText.
	/// </summary>
	public bool bigNumberIncrementalTest;

	public bool playBGM = true;

	/// <summary>
	/// Sets the static handle and allocates the two touch slots before any Start or Update can use
	/// them.
	/// </summary>
	private void Awake()
	{
		core = this;

		touchData = new TouchData[MAX_TOUCH];
		for (int i = 0; i < MAX_TOUCH; i++)
		{
			touchData[i] = new TouchData();
			touchData[i].startTouchPos = Vector3.zero;
			touchData[i].curTouchPos = Vector3.zero;
		}
	}

	/// <summary>
	/// Order matters here. isoMgr.Init runs before the grid and building steps that read isoMgr.
	/// activeBuildings is recreated and buildingInfoLoaded cleared right before loading, so saved
	/// buildings go into an empty list. gamePool is fetched before AddVillagers because its patrol
	/// callbacks spawn villagers from that pool.
	/// </summary>
	private void Start()
	{
		// Saved volumes override the sources' settings only when a key exists.
		if (PlayerPrefs.HasKey("bgmValue"))
		{
			BelviriaResource.core.bgmSource.volume = PlayerPrefs.GetFloat("bgmValue");
		}

		if (PlayerPrefs.HasKey("sfxValue"))
		{
			float newVol = PlayerPrefs.GetFloat("sfxValue");
			BelviriaResource.core.sfxSource.volume = newVol;
			// Maps the sfx volume 0..1 to a mixer value of -80..0: a volume of 1 gives 0, 0.5
			// gives -40 and 0 gives -80.
			BelviriaResource.core.masterMixer.SetFloat("FungusVolume", (1 - newVol) * -80);
		}

		if (playBGM)
		{
			Invoke("PlayBGM", .25f);
		}

		UpdateMenuCanvasScaler();

		isoMgr.Init();

		InitMapGrid();

		RefreshPlayerInfo();

		buildingInfoLoaded = false;

		activeBuildings = new List<BelviriaBuilding>();

		LoadBuildingInfoFromDatabase();

		gamePool = PoolManager.Pools["Game"];

		UpdateCameraBoundary();

		AddVillagers();

		// The cover is forced opaque white now, and FadeOutScreen fades it out one second later.
		if (BelviriaSceneCover.core != null)
		{
			BelviriaSceneCover.core.coverImage.enabled = true;
			BelviriaSceneCover.core.coverImage.color = Color.white;
		}
		Invoke("FadeOutScreen", 1f);

		ShowMainMenuUI();

		if (BelviriaGameData.fromMapSelection)
		{
			BelviriaGameData.fromMapSelection = false;
		}

		// The daily reward check waits 1.5 s, after the fade has started; CheckAvailableEvent and
		// CheckAvailableButtons run right away.
		BelviriaServiceBilling.core.Activate(null);
		Invoke("CheckDailyReward", 1.5f);

		CheckAvailableEvent();
		CheckAvailableButtons();
	}

	public void CheckOtherMenuPopup()
	{

	}

	/// <summary>
	/// Adds 5000 to the "gold" item of the selected save and redraws the top bar.
	/// </summary>
	public void GetGold()
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		savePlayerData.GetNewItemData("gold", 5000);
		RefreshPlayerInfo();
	}

	/// <summary>
	/// Each completed tutorial event in the pairs below starts the next one. Tutorial01 starts only
	/// when Tutorial02 is not completed and the EASY level "1"/"1" is not finished.
	/// </summary>
	public void CheckAvailableEvent()
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial15"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial16");
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial20"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial21");
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial27"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial28");
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("TutorialGacha01"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialGacha02");
		}

		if (!BelviriaMenuEvents.core.IsEventCompleted("Tutorial02"))
		{
			BelviriaSavePlayer.LevelSaveData levelData = savePlayerData.GetLevelSaveData(HGC.LevelDifficulty.EASY, "1", "1");
			if (!levelData.finished)
			{
				BelviriaMenuEvents.core.ExecuteEvent("Tutorial01");
			}
		}
	}

	public void CheckAvailableButtons()
	{
	}

	/// <summary>
	/// Adds one energy to the selected save and saves it; UseEnergy below does the reverse.
	/// </summary>
	public void GetEnergy()
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		savePlayerData.GetEnergy(1);
		savePlayerData.Save();
	}

	public void UseEnergy()
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		savePlayerData.UseEnergy(1);
		savePlayerData.Save();
	}

	/// <summary>
	/// Initialises daily reward data the first time it runs. It then opens the reward menu
	/// automatically only when the button is unlocked, Tutorial26 is done, no event is playing and
	/// the session flag is not yet set. The flag is set before the new-day test, so a later call
	/// returns early even if nothing was opened. The menu opens on a new day or while rewards are
	/// unclaimed.
	/// </summary>
	private void CheckDailyReward()
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		if (!playerData.IsDailyRewardInitalize())
		{
			Debug.Log("Initing Daily Rewards !");
			playerData.InitializeDailyRewards();
		}

		if (dailyRewardsBtn.GetComponent<BelviriaButtonUnlockTooltip>().IsLocked == true)
		{
			return;
		}

		if (!BelviriaMenuEvents.core.IsEventCompleted("Tutorial26"))
		{
			return;
		}

		if (BelviriaMenuEvents.core.IsPlaying())
		{
			return;
		}

		if (BelviriaGameData.dailyRewardsHasBeenShowedUp)
		{
			return;
		}

		BelviriaGameData.dailyRewardsHasBeenShowedUp = true;

		bool isOpenDailyRewards = false;
		if (playerData.IsNewDayDetected || playerData.IsThereAnyUnclaimedRewards())
		{
			isOpenDailyRewards = true;
		}

		if (isOpenDailyRewards == true)
		{
			BelviriaNotifSignDailyReward.core.CheckNotification();
			GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuDailyReward);
			if (menuObj != null)
			{
				BelviriaGameDailyRewards menuScript = menuObj.GetComponent<BelviriaGameDailyRewards>();
				menuScript.IsLoadFromResource = true;
				menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuDailyReward;
				menuScript.Activate();

				if (BelviriaServiceAnalytics.core != null)
				{
					BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
				}
			}
		}
	}

	/// <summary>
	/// Feeds goldText ever-growing values through ShortNotation. Every 0.01 s, money gains a random
	/// 100..99999 (the int Range excludes its max), is multiplied by mul and is shown. mul grows by
	/// about 0.001 per step and drops back to 1 once it reaches 1.5.
	/// </summary>
	private IEnumerator MoneyIncrementalTest()
	{
		double money = 0;
		double mul = 1;
		while (money < double.MaxValue)
		{
			money += Random.Range(100, 100000);
			money *= mul;
			goldText.ShortNotation(money);

			yield return new WaitForSeconds(0.01f);
			mul += 0.0010000000474974513;
			if (mul >= 1.5f)
			{
				mul = 1;
			}
		}
	}

	private void UpdateMenuCanvasScaler()
	{
		int lengthCanvasScaler = inactiveMenuCanvasScaler.Length;
		for (int i = 0; i < lengthCanvasScaler; i++)
		{
		}
	}

	/// <summary>
	/// Fades the cover over 0.5 s; FadeoutFinish runs when the fade ends.
	/// </summary>
	private void FadeOutScreen()
	{
		if (BelviriaSceneCover.core != null)
		{
			BelviriaSceneCover.core.FadeOut(.5f, FadeoutFinish);
		}
	}

	private void FadeoutFinish()
	{
		if (bigNumberIncrementalTest)
		{
			StartCoroutine(MoneyIncrementalTest());
		}
	}

	/// <summary>
	/// Sets the level back to 1 and saves level and exp; exp itself is left unchanged.
	/// </summary>
	public void ResetLevel()
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		savePlayerData.level = 1;
		savePlayerData.SaveLevelAndEXP();
		RefreshPlayerInfo();

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Raises the level by one, capped at the number of village upgrade entries: with 10 entries, a
	/// player at level 10 stays at 10.
	/// </summary>
	public void LevelUp()
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		savePlayerData.level++;

		int maxLevel = SOGameDatabase.core.villageData.upgradeData.Count;
		if (savePlayerData.level > maxLevel)
		{
			savePlayerData.level = maxLevel;
		}

		savePlayerData.SaveLevelAndEXP();
		RefreshPlayerInfo();

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Redraws the top bar from the selected save. The bar fill is exp divided by the exp needed
	/// for the next level, so 50 exp against 200 needed gives 0.25. Gold and diamonds are written
	/// as plain numbers and then reformatted in place by ConvertToMoneyFormat. The portrait comes
	/// from the unit data of usedCharacterID.
	/// </summary>
	public void RefreshPlayerInfo()
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		int maxLevel = SOGameDatabase.core.villageData.upgradeData.Count;

		levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL", false) + " " + savePlayerData.level;
		levelBar.fillAmount = (float)savePlayerData.exp / (float)BelviriaGameData.GetEXPToLevelPlayer(savePlayerData.level + 1);

		goldText.text = savePlayerData.golds.ToString();
		goldText.ConvertToMoneyFormat();

		diamondText.text = savePlayerData.diamonds.ToString();
		diamondText.ConvertToMoneyFormat();

		BelviriaEnergyTimeSync.core.UpdateEnergyDisplay();

		SOUnitData unitData = SOGameDatabase.core.GetUnitData(savePlayerData.usedCharacterID);
		unitCharacterGraphics.sprite = unitData.cardSprite;
		unitCharacterGraphics.SetNativeSize();
	}

	/// <summary>
	/// Rebuilds placed buildings from the save, once per scene. For each save record with known
	/// building data, it instantiates the prefab of the matching upgrade stage and restores id,
	/// level, tile and facing. It then positions the building on the iso map, marks its footprint
	/// in both grids and starts its timers. Records whose building id is not in the database are
	/// skipped.
	/// </summary>
	public void LoadBuildingInfoFromDatabase()
	{
		if (!buildingInfoLoaded)
		{
			buildingInfoLoaded = true;

			BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
			int count = savePlayerData.buildingSaveData.Count;

			bool reachedUpgradeLevel3 = false;
			bool reachedUpgradeLevel6 = false;

			for (int i = 0; i < count; i++)
			{
				BelviriaSavePlayer.BuildingSaveData saveData = savePlayerData.buildingSaveData[i];
				SOBuildingData buildingData = SOGameDatabase.core.GetBuildingData(saveData.buildingID);

				if (buildingData != null)
				{
					// The stage index is level - 1, with buildings flagged IsNewBuilding shown at
					// stage 0. Negative values are raised to 0 and values past the last stage are
					// lowered to it: level 4 with 3 stages gives index 2.
					int upgradeIndex = saveData.level - 1;
					if (saveData.IsNewBuilding)
					{
						upgradeIndex = 0;
					}
					else
					{
						if (upgradeIndex < 0)
						{
							upgradeIndex = 0;
						}
					}

					if (upgradeIndex >= buildingData.upgradeData.Length)
					{
						upgradeIndex = buildingData.upgradeData.Length - 1;
					}

					// Each achievement is reported at most once per load. Because of the else, a
					// building at index 5 or higher reports only the level-6 achievement.
					if (upgradeIndex >= 5 && reachedUpgradeLevel6 == false)
					{
						reachedUpgradeLevel6 = true;
						if (BelviriaServiceCenter.core != null)
						{
							BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_BUILDING_LEVEL_6");
						}
					}
					else if (upgradeIndex >= 2 && reachedUpgradeLevel3 == false)
					{
						reachedUpgradeLevel3 = true;
						if (BelviriaServiceCenter.core != null)
						{
							BelviriaServiceCenter.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_BUILDING_LEVEL_3");
						}
					}

					BelviriaBuildingUpgradeData buildingInfo = buildingData.upgradeData[upgradeIndex];

					// Data, level, tile and position are set first; the payout and upgrade timers
					// are initialised last, at the end of this block.
					BelviriaBuilding building = Instantiate(buildingInfo.buildingObject);
					if (building != null)
					{
						building.InitializeTimeSync();
						building.IsNewbuilding = saveData.IsNewBuilding;
						building.saveID = saveData.id;
						building.buildingData = buildingData;
						activeBuildings.Add(building);
						building.SetLevel(saveData.level);

						building.tileX = saveData.tileX;
						building.tileY = saveData.tileY;
						building.scaleX = saveData.scaleX;

						// scaleX is 1 or -1 (see OnRotateDraggedBuilding), so this mirrors the
						// prefab's scale for buildings saved facing the other way.
						Vector3 newLS = building.transform.localScale;
						newLS.x *= building.scaleX;
						building.transform.localScale = newLS;

						// The tile origin in flat map coordinates is the tile index times
						// tileSize. For example, tile (3,5) with tileSize 0.5 gives (1.5, 2.5),
						// which CartesianToIso turns into the screen position.
						Vector3 tileCoords = Vector3.zero;

						tileCoords.x = building.tileX * isoMgr.tileSize;
						tileCoords.y = building.tileY * isoMgr.tileSize;

						building.transform.position = BelviriaIsometricTools.CartesianToIso(tileCoords);

						// Marks the footprint so villagers and placement checks see these tiles as
						// taken.
						UpdateBuildingMapGrid(building.tileX, building.tileY, (int)buildingData.dimension.x, (int)buildingData.dimension.y);

						building.InitializePayoutAndUpgradeTimer();
					}
				}
			}
		}
	}

	/// <summary>
	/// Gives mapGrid an all-zero row-by-column array sized like the iso map, together with the tile
	/// size; buildings mark their footprints into it afterwards.
	/// </summary>
	private void InitMapGrid()
	{
		int totalRow = isoMgr.totalRow;
		int totalCol = isoMgr.totalCol;

		int[,] gridData = new int[totalRow, totalCol];
		for (int y = 0; y < totalRow; y++)
		{
			for (int x = 0; x < totalCol; x++)
			{
				gridData[y, x] = 0;
			}
		}

		mapGrid.OverrideGridSettings(gridData, isoMgr.tileSize);
	}

	private void PlayBGM()
	{
		if (BelviriaResource.core != null)
			BelviriaResource.core.PlayBGM(BelviriaResource.core.gameBGM01);
	}

	/// <summary>
	/// Asks the patrol manager for a destination; VillagerPatrolSuccess receives the answer.
	/// </summary>
	public void VillagerRandomPatrol(BelviriaUnit unit)
	{
		BelviriaUnitPatrolRequestMgr.core.RequestUnitPatrol(unit, VillagerPatrolSuccess);
	}

	/// <summary>
	/// Brings the villager count up to the starting count plus the save's village population. It
	/// requests one patrol with a null unit per missing villager, and each such callback spawns one
	/// villager. For example, a start of 5, population 3 and 6 active villagers gives 2 requests; a
	/// negative difference requests none.
	/// </summary>
	private void AddVillagers()
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		totalVillager = BelviriaGameData.STARTING_VILLAGER_COUNT + savePlayerData.GetTotalVillagePopulation();
		Debug.Log("Total Villager : " + totalVillager);

		int addingCount = totalVillager - activeVillagers.Count;
		Debug.Log("Adding Villager : " + addingCount);

		for (int i = 0; i < addingCount; i++)
		{
			BelviriaUnitPatrolRequestMgr.core.RequestUnitPatrol(null, VillagerPatrolSuccess);
		}
	}

	/// <summary>
	/// A null unit means the request came from AddVillagers: a villager with a random owned skin is
	/// spawned at the returned tile and immediately asked for its first patrol. A non-null unit is
	/// an existing villager, which simply walks to the returned tile.
	/// </summary>
	public void VillagerPatrolSuccess(BelviriaUnit unit, Vector2 randIndex)
	{
		if (unit == null)
		{
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
			string charID = playerData.GetRandomSkinOwnedCharacter();
			SOUnitData currentUnitData = SOGameDatabase.core.GetUnitData(charID);

			// The prefab is chosen by the unit data's dataIndex in
			// BelviriaResource.core.villagers.
			BelviriaUnit unitInActiveVillager = gamePool.Spawn(BelviriaResource.core.villagers[currentUnitData.dataIndex].transform).GetComponent<BelviriaUnit>();
			unitInActiveVillager.unitData = currentUnitData;
			// listIndex is the villager's position in activeVillagers, read before the Add below.
			unitInActiveVillager.listIndex = activeVillagers.Count;
			// randIndex.y is passed as the first tile argument and randIndex.x as the second.
			Vector3 villagerWSP = BelviriaIsometricTools.GetPositionFromTileCoords((int)randIndex.y, (int)randIndex.x, isoMgr.tileSize);
			villagerWSP = BelviriaIsometricTools.CartesianToIso(villagerWSP);
			// IEOptimizeAllVillagerPatrol adds this -0.32 y offset back before mapping a villager
			// to a grid node. z follows y so that depth order tracks screen height.
			villagerWSP.y -= 0.32f;
			villagerWSP.z = villagerWSP.y;
			unitInActiveVillager.Spawn();

			unitInActiveVillager.SetSkin(charID);

			unitInActiveVillager.SetInBattleField(false);
			unitInActiveVillager.transform.position = villagerWSP;
			activeVillagers.Add(unitInActiveVillager);

			if (unitInActiveVillager != null)
			{
				VillagerRandomPatrol(unitInActiveVillager);
			}
		}
		else
		{
			BelviriaUnit unitInActiveVillager = unit;

			if (unitInActiveVillager != null)
			{
				unitInActiveVillager.Patrol(randIndex, isoMgr.tileSize);
			}
		}
	}

	/// <summary>
	/// Runs after a building footprint changes and checks one villager per frame. A villager whose
	/// current path crosses an unwalkable node is stopped. A villager standing on an unwalkable
	/// node is stopped, moved over 0.5 s to a walkable tile found by searching outward ring by
	/// ring, and shows a dialog. The villager count is read once at the start.
	/// </summary>
	private IEnumerator IEOptimizeAllVillagerPatrol()
	{
		int ln = activeVillagers.Count;
		for (int i = 0; i < ln; i++)
		{
			BelviriaUnit curUnit = activeVillagers[i];
			
			if (curUnit != null)
			{
				// Undoes the spawn offset and the iso projection so NodeFromWorldPoint receives a
				// flat map position.
				Vector3 currentWSP = curUnit.transform.position;
				currentWSP.y += 0.32f;
				currentWSP = BelviriaIsometricTools.IsoToCartesian(currentWSP);

				BelviriaMapNode currentMapNode = mapGrid.NodeFromWorldPoint(currentWSP);
				Vector3[] vec3 = curUnit.GetCurrentMovementPath();
				if (vec3 != null)
				{
					int vec3Len = vec3.Length;
					if (vec3Len > 0)
					{
						bool isWalking = false;
						for (int j = 0; j < vec3Len; j++)
						{
							Vector3 vecData = vec3[j];
							vecData.y += 0.32f;
							vecData = BelviriaIsometricTools.IsoToCartesian(vecData);
							BelviriaMapNode mapNode = mapGrid.NodeFromWorldPoint(vecData);
							if (!mapNode.walkable)
							{
								isWalking = true;
								break;
							}
						}

						if (isWalking)
						{
							curUnit.FinishRunning();
						}
					}
				}

				if (currentMapNode.walkable == false)
				{
					if (curUnit.curState == HGC.UnitState.walk)
					{
						curUnit.FinishRunning();
					}
					// Searches square rings of radius 1, 2 and so on around the node until one
					// holds a walkable tile; within a ring, the last walkable tile visited wins.
					bool foundNewPosition = false;
					int xnb = 1;
					int ynb = 1;
					int newGX = -1;
					int newGY = -1;
					do
					{
						foundNewPosition = false;
						// Iterate over the neighbouring cells in each direction
						for (int tx = -xnb; tx <= xnb; tx++) // West then East
						{
							for (int ty = -ynb; ty <= ynb; ty++) // North then South
							{
								// A cell is on the ring only when tx or ty equals plus or minus
								// the radius: with radius 1 that is the 8 surrounding cells, with
								// radius 2 the 16 around those.
								if (tx != xnb && ty != ynb && tx != -xnb && ty != -ynb) // This will make sure we are only iterating over the outer cells and not the center ones
								{
									continue;
								}

								if (tx == 0 && ty == 0) // Check if the neighbour is in the center, if so skip it
								{
									continue;
								}

								int checkX = currentMapNode.gridX + tx;
								int checkY = currentMapNode.gridY + ty;

								// Cells must lie inside the grid; this test does not accept index
								// 0 on either axis.
								if (checkX > 0 && checkY > 0 && checkX < mapGrid.gridSizeX && checkY < mapGrid.gridSizeY)
								{
									// This is the position in array
									if (mapGrid.gridData[checkX, checkY].walkable)
									{
										newGX = checkX;
										newGY = checkY;
										foundNewPosition = true;
									}
								}
							}
						}
						xnb++;
						ynb++;
					}
					while (!foundNewPosition);

					Vector3 newPos = BelviriaIsometricTools.GetPositionFromTileCoords(newGX, newGY, isoMgr.tileSize);
					newPos = BelviriaIsometricTools.CartesianToIso(newPos);
					newPos.y -= 0.32f;

					curUnit.transform.DOMove(newPos, 0.5f).SetEase(Ease.OutQuad);
					curUnit.ShowRandomDialog(HGC.RandomTalkMode.BuildingHit);
				}
			}

			yield return null;
		} // for end
	}

	/// <summary>
	/// Starts placing a newly bought building. It instantiates the object, turns on the selector
	/// with the footprint size and shows a floating label and the placement panel. The building
	/// appears at the screen centre or next to the previous placement. Every placed building's
	/// collider is disabled so touch raycasts can only hit the new one. OnPlaceDraggedBuilding
	/// passes the optional last-tile arguments when decorations are placed in a row; -1 means none.
	/// </summary>
	public void ActivateBuildingSelector(string buildingID, int lastTileX = -1, int lastTileY = -1, float lastDimensionX = -1, float lastDimensionY = -1)
	{
		currentBuildingData = SOGameDatabase.core.GetBuildingData(buildingID);
		if (currentBuildingData != null)
		{
			currentDraggedBuilding = Instantiate(BelviriaResource.core.GetBuildingObject(buildingID, currentBuildingData.category, currentBuildingData.subCategory));
			if (currentDraggedBuilding != null)
			{
				isoMgr.ActivateSelector(currentBuildingData.dimension);
			}

			currentDraggedBuilding.buildingData = currentBuildingData;
			currentDraggedBuilding.StartEditorAnimation();

			currentBuildingEditorInfo = Instantiate(BelviriaGameResource.core.buildingEditorInfo);
			if (currentBuildingEditorInfo != null)
			{
				currentBuildingEditorInfo.buildingInfo.text = HinolanguageMgr.core.GetTranslateFromID(currentBuildingData.id, "BUILDING", false);
				// Buildings with a single upgrade stage show no level, and a level of 0 is shown
				// as 1.
				if (currentBuildingData.upgradeData.Length > 1)
				{
					currentBuildingEditorInfo.levelInfo.text = HinolanguageMgr.core.GetTranslateFromID("level", "GLOBAL", false) + " " + ((currentDraggedBuilding.level != 0) ? currentDraggedBuilding.level : 1);
				}
				else
				{
					currentBuildingEditorInfo.levelInfo.text = string.Empty;
				}

				currentBuildingEditorInfo.followTarget.SetTarget(currentDraggedBuilding.renderer.gameObject);
			}
		}

		HideMainMenuUI();

		ShowDraggedMenuUI();

		FindAndPlaceDraggedBuilding(lastTileX, lastTileY, lastDimensionX, lastDimensionY);

		// Placement begins with no finger dragging; the player must press on the building to start
		// moving it.
		StopDragDraggedBuilding();

		DisableAllActiveBuildingCollider();

		ShowAllTileGrid();
	}

	/// <summary>
	/// Picks up a placed building in edit mode, first returning any building already in the
	/// selector to its place. Position and facing are saved for cancel. The building's footprint is
	/// cleared from both grids, and the selector snaps to its current tile.
	/// </summary>
	public void ActivateBuildingSelector(BelviriaBuilding building)
	{
		if (currentDraggedBuilding != null)
		{
			CurrentDraggedBuildingBackToOriginalPlace();
		}

		SOBuildingData buildingData = building.buildingData;
		if (buildingData != null)
		{
			lastBuildingEditPosition = building.transform.position;
			lastBuildingEditScaleX = building.scaleX;
			lastBuildingEditLocalScale = building.transform.localScale;

			currentBuildingData = buildingData;

			currentDraggedBuilding = building;
			currentDraggedBuilding.buildingData = buildingData;

			isoMgr.ActivateSelector(currentBuildingData.dimension);
			currentDraggedBuilding.StartEditorAnimation();

			currentBuildingEditorInfo = Instantiate(BelviriaGameResource.core.buildingEditorInfo);
			if (currentBuildingEditorInfo != null)
			{
				currentBuildingEditorInfo.buildingInfo.text = HinolanguageMgr.core.GetTranslateFromID(currentBuildingData.id, "BUILDING", false);

				if (buildingData.upgradeData.Length > 1)
				{
					currentBuildingEditorInfo.levelInfo.text = HinolanguageMgr.core.GetTranslateFromID("level", "GLOBAL", false) + " " + ((building.level != 0) ? building.level : 1);
				}
				else
				{
					currentBuildingEditorInfo.levelInfo.text = string.Empty;
				}

				currentBuildingEditorInfo.followTarget.SetTarget(currentDraggedBuilding.renderer.gameObject);
			}

			ShowDraggedMenuUI();

			StopDragDraggedBuilding();

			Vector3 tileCoords = BelviriaIsometricTools.GetPositionFromTileCoords(currentDraggedBuilding.tileY, currentDraggedBuilding.tileX, isoMgr.tileSize);
			tileCoords = BelviriaIsometricTools.CartesianToIso(tileCoords);
			// Adds the same footprint offset that UpdateDraggedBuildingSelector subtracts, so the
			// selector lands back on the building's own tile. With tileSize 1, a 3x2 footprint
			// gets x + (3-2)*0.5 = 0.5 and y + (2-1)*0.5 = 0.5; a 2x3 footprint gets x + 0 and y +
			// 1.
			float xMinusY = buildingData.dimension.x - buildingData.dimension.y;
			if (xMinusY < 0)
			{
				xMinusY = 0;
			}

			tileCoords.x += (isoMgr.tileSize * xMinusY * .5f);
			tileCoords.y += (isoMgr.tileSize * (buildingData.dimension.y - 1) * .5f);

			// reset: true writes tile type 0 and walkable over the footprint, so the building does
			// not block its own placement check.
			UpdateBuildingMapGrid(currentDraggedBuilding.tileX, currentDraggedBuilding.tileY, (int)buildingData.dimension.x, (int)buildingData.dimension.y, true);

			UpdateDraggedBuildingSelector(tileCoords);
		}
	}

	private void ShowAllTileGrid()
	{
		isoMgr.ShowMapGrids();
	}

	private void HideAllTileGrid()
	{
		isoMgr.HideMapGrids();
	}

	/// <summary>
	/// Chooses where a new building appears. Without a last tile, it goes under the screen centre.
	/// After a decoration placement, it first tries one footprint further in the direction of the
	/// last two placements. It then tries the row before, the column before, the column after and
	/// the row after, each one footprint from the last tile, and takes the first empty tile inside
	/// the map margin. If none is free, it uses the last tile itself.
	/// </summary>
	private void FindAndPlaceDraggedBuilding(int lastTileX, int lastTileY, float lastDimensionX, float lastDimensionY)
	{
		if (currentDraggedBuilding == null)
		{
			return;
		}

		Vector3 targetPos = Vector3.zero;
		if (lastTileX == -1 || lastTileY == -1 || lastDimensionX == -1 || lastDimensionY == -1)
		{
			targetPos = gameCamera.ScreenToWorldPoint(new Vector3(Screen.width * .5f, Screen.height * .5f));
		}
		else
		{
			int tileX = -1;
			int tileY = -1;
			int decLen = decorationPlacementHistory.Count;
			bool useDecorLastPlacement = false;
            if (decLen > 1)
            {
                DecorationPlacementHistory prevDecor = decorationPlacementHistory[decLen - 2];
                DecorationPlacementHistory curDecor = decorationPlacementHistory[decLen - 1];
                Vector2 decorTile = new Vector2(lastTileX, lastTileY);

                // X movement is checked before y, so only one axis changes. Example: previous
                // (4,6), current (5,6), last tile (5,6) and a 1x1 footprint give the candidate
                // (6,6).
                if (curDecor.tileX < prevDecor.tileX)
                {
                    decorTile.x = lastTileX + (-1f * lastDimensionX);
                }
                else if (curDecor.tileX > prevDecor.tileX)
                {
                    decorTile.x = lastTileX + (1f * lastDimensionX);
                }
                else if (curDecor.tileY < prevDecor.tileY)
                {
                    decorTile.y = lastTileY + (-1f * lastDimensionY);
                }
                else if (curDecor.tileY > prevDecor.tileY)
                {
                    decorTile.y = lastTileY + (1f * lastDimensionY);
                }

                int decY = (int)decorTile.y;
                int decX = (int)decorTile.x;

                // Candidates within tileOffset of a map edge are rejected, and only tile type 0
                // counts as empty (footprint types 1 and 2 both count as taken).
                if (decY >= isoMgr.tileOffset && decY < isoMgr.totalRow - isoMgr.tileOffset && decX >= isoMgr.tileOffset && decX < isoMgr.totalCol - isoMgr.tileOffset)
                {
                    // Checking on the grid
                    if (isoMgr.tiles[decY, decX].tileType == 0)
                    {
                        tileX = decX;
                        tileY = decY;
                        useDecorLastPlacement = true;
                    }
                    else
                    {
                        useDecorLastPlacement = false;
                    }
                }
            }
            if (useDecorLastPlacement == false)
            {
                bool foundTileEmpty = false;
                // The two continue tests leave only the four orthogonal neighbours, visited in the
                // order row-1, column-1, column+1, row+1, each scaled by the footprint size.
                for (int i = -1; i <= 1; i++)
                {
                    for (int j = -1; j <= 1; j++)
                    {
                        if (i == 0 && j == 0)
                        {
                            continue;
                        }

                        if (i != 0 && j != 0)
                        {
                            continue;
                        }

                        int nTileY = (int)(lastTileY + (i * lastDimensionY));
                        int nTileX = (int)(lastTileX + (j * lastDimensionX));

                        if (nTileY >= isoMgr.tileOffset && nTileY < isoMgr.totalRow - isoMgr.tileOffset && nTileX >= isoMgr.tileOffset && nTileX < isoMgr.totalCol - isoMgr.tileOffset)
                        {
                            if (isoMgr.tiles[nTileY, nTileX].tileType == 0)
                            {
                                tileX = nTileX;
                                tileY = nTileY;
                                foundTileEmpty = true;
                                break;
                            }
                        }
                    }

                    if (foundTileEmpty)
                    {
                        break;
                    }
                }
            }
			
			// No free neighbour was found, so the selector is put on the last tile, which is
			// already taken.
			if (tileX == -1 && tileY == -1)
			{
				tileX = lastTileX;
				tileY = lastTileY;
			}

			Vector3 tileCoords = BelviriaIsometricTools.GetPositionFromTileCoords(tileY, tileX, isoMgr.tileSize);
			tileCoords = BelviriaIsometricTools.CartesianToIso(tileCoords);
			targetPos = tileCoords;
			// Same footprint offset as in ActivateBuildingSelector(BelviriaBuilding);
			// UpdateDraggedBuildingSelector removes it again.
			float xMinusY = lastDimensionX - lastDimensionY;
			if (xMinusY < 0)
			{
				xMinusY = 0;
			}

			targetPos.x += (isoMgr.tileSize * xMinusY * .5f);
			targetPos.y += (isoMgr.tileSize * (lastDimensionY - 1) * .5f);
		}

		UpdateDraggedBuildingSelector(targetPos);
	}

	private void StartDragDraggedBuilding(int index = 0)
	{
		if (!touchData[index].IsDraggingDraggedBuilding)
		{
			touchData[index].IsDraggingDraggedBuilding = true;
		}
	}

	private void StopDragDraggedBuilding(int index = 0)
	{
		if (touchData[index].IsDraggingDraggedBuilding)
		{
			touchData[index].IsDraggingDraggedBuilding = false;
		}
	}

	/// <summary>
	/// Stores the camera position at the moment a pan starts; each pan position is computed from
	/// it.
	/// </summary>
	private void StartDragCamera(int index = 0)
	{
		if (!touchData[index].IsDraggingCamera)
		{
			touchData[index].IsDraggingCamera = true;
			startDragCameraPos = gameCamera.transform.position;
		}
	}

	private void StopDragCamera(int index = 0)
	{
		touchData[index].IsDraggingCamera = false;
	}

	/// <summary>
	/// Any-slot checks; UpdateMovement uses IsDraggingCamera to skip tap handling while either
	/// finger is panning.
	/// </summary>
	private bool IsDraggingDraggedBuilding()
	{
		int ln = touchData.Length;
		for (int i = 0; i < ln; i++)
		{
			if (touchData[i].IsDraggingDraggedBuilding)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsDraggingCamera()
	{
		int ln = touchData.Length;
		for (int i = 0; i < ln; i++)
		{
			if (touchData[i].IsDraggingCamera)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsCheckDraggingCamera()
	{
		int ln = touchData.Length;
		for (int i = 0; i < ln; i++)
		{
			if (touchData[i].IsCheckDraggingCamera)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ends a selector session. It destroys currentDraggedBuilding if the field is still set, so
	/// callers that keep the building (placing it or returning it to its spot) set the field to
	/// null first. It also destroys the label, turns off the selector, re-enables building
	/// colliders and hides the placement panel. Outside edit mode it hides the grid too.
	/// </summary>
	public void DeactivateBuildingSelector()
	{
		if (currentBuildingData != null)
		{
			currentBuildingData = null;
		}

		if (currentDraggedBuilding != null)
		{
			Destroy(currentDraggedBuilding.gameObject);
			currentDraggedBuilding = null;
		}

		if(currentBuildingEditorInfo != null)
		{
			Destroy(currentBuildingEditorInfo.gameObject);
			currentBuildingEditorInfo = null;
		}

		isoMgr.DeactivateSelector();
		EnableAllActiveBuildingCollider();
		HideDraggedMenuUI();

		if (!IsEditingModeActivated)
		{
			HideAllTileGrid();
		}
	}

	/// <summary>
	/// While any BelviriaMenu is open, touches do not reach buildings; LateUpdate makes the same
	/// check for the camera.
	/// </summary>
	private void Update()
	{
		if (BelviriaMenu.IsActive)
		{
			return;
		}

		UpdateMovement();
	}

	private void InitializeStartTouchPos(int index = 0)
	{
		touchData[index].startTouchPos = fixedCamera.ScreenToWorldPoint(touchData[index].curTouchPos);
	}

	private void StopMovement(int index, float radians)
	{
		if (radians >= 0.785f && radians < 2.355f)
		{

		}
		else if (radians < 0.785f && radians >= -0.785f)
		{

		}
		else if (radians < -0.785f && radians >= -2.355f)
		{

		}
		else if (radians >= 2.355f || radians < -2.355f)
		{

		}
	}

	/// <summary>
	/// Tests whether segments p1-p2 and p3-p4 cross. alphaNumerator/commonDenominator is the
	/// crossing point's position along p1-p2, and betaNumerator/bottom its position along p3-p4.
	/// Each must lie in 0..1, which is checked without dividing by comparing the numerator to the
	/// denominator according to the denominator's sign. Parallel segments, including overlapping
	/// ones, give a zero denominator and return false. Example: (0,0)-(2,2) and (0,2)-(2,0) give
	/// -4/-8 on both segments, so they cross halfway.
	/// </summary>
	public static bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
	{
		Vector2 a = p2 - p1;
		Vector2 b = p3 - p4;
		Vector2 c = p1 - p3;

		float alphaNumerator = b.y * c.x - b.x * c.y;
		float commonDenominator = a.y * b.x - a.x * b.y;
		float betaNumerator = a.x * c.y - a.y * c.x;
		float bottom = (a.y * b.x) - (a.x * b.y);

		bool doIntersect = true;

		if (commonDenominator == 0.0 || bottom == 0.0)
		{
			doIntersect = false;
		}
		else
		{
			if (commonDenominator > 0)
			{
				if (alphaNumerator < 0 || alphaNumerator > commonDenominator)
				{
					doIntersect = false;
				}
			}
			else if (alphaNumerator > 0 || alphaNumerator < commonDenominator)
			{
				doIntersect = false;
			}

			if (bottom > 0)
			{
				if (betaNumerator < 0 || betaNumerator > bottom)
				{
					doIntersect = false;
				}
			}
			else if (betaNumerator > 0 || betaNumerator < bottom)
			{
				doIntersect = false;
			}
		}

		return doIntersect;
	}

	/// <summary>
	/// Runs the same parametric test, with A and B as the segments' x and y extents and C1, C2 as
	/// p1 - p3. It first returns false unless the two x ranges, then the two y ranges, overlap.
	/// CA2/CB2 is the position along p1-p2 and C3/CB2 the position along p3-p4. intersection is
	/// written only when true is returned, as p1 + (p2 - p1) * CA2 / CB2: for (0,0)-(2,2) and
	/// (0,2)-(2,0), CA2 = -4 and CB2 = -8 give (1,1).
	/// </summary>
	public static bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
	{
		float A1 = p2.x - p1.x;
		float A2 = p3.x - p4.x;
		float B1 = p2.y - p1.y;
		float B2 = p3.y - p4.y;
		float C1, C2, CA2, CB2, C3, C4, C5L, C5R, C6L, C6R;
		// C5L and C5R are the smaller and larger x of p1-p2. A2 > 0 means p3 lies right of p4, so
		// the second segment's x range is p4.x..p3.x.
		if (A1 < 0)
		{
			C5L = p2.x;
			C5R = p1.x;
		}
		else
		{
			C5R = p2.x;
			C5L = p1.x;
		}
		if (A2 > 0)
		{
			if (C5R < p4.x || p3.x < C5L)
			{
				return false;
			}
		}
		else if (C5R < p3.x || p4.x < C5L)
		{
			return false;
		}
		if (B1 < 0)
		{
			C6L = p2.y;
			C6R = p1.y;
		}
		else
		{
			C6R = p2.y;
			C6L = p1.y;
		}
		if (B2 > 0)
		{
			if (C6R < p4.y || p3.y < C6L)
			{
				return false;
			}
		}
		else if (C6R < p3.y || p4.y < C6L)
		{
			return false;
		}
		C1 = p1.x - p3.x;
		C2 = p1.y - p3.y;
		CA2 = B2 * C1 - A2 * C2;
		CB2 = B1 * A2 - A1 * B2;
		if (CB2 > 0)
		{
			if (CA2 < 0 || CA2 > CB2)
			{
				return false;
			}
		}
		else if (CA2 > 0 || CA2 < CB2)
		{
			return false;
		}
		C3 = A1 * C2 - B1 * C1;
		if (CB2 > 0)
		{
			if (C3 < 0 || C3 > CB2)
			{
				return false;
			}
		}
		else if (C3 > 0 || C3 < CB2)
		{
			return false;
		}
		// A zero CB2 means the segments are parallel; returning here keeps the divisions below
		// from dividing by zero.
		if (CB2 == 0)
		{
			return false;
		}
		C4 = CA2 * A1;
		intersection.x = p1.x + (C4) / CB2;
		C4 = CA2 * B1;
		intersection.y = p1.y + (C4) / CB2;
		return true;
	}

	/// <summary>
	/// These wrappers give mouse-style names to Touch checks. Canceled counts as a release, so a
	/// touch interrupted by the system still ends drags and taps.
	/// </summary>
	private bool GetMouseButtonDown(Touch curTouch)
	{
		return (curTouch.phase == TouchPhase.Began);
	}

	private bool GetMouseButtonUp(Touch curTouch)
	{
		return (curTouch.phase == TouchPhase.Ended || curTouch.phase == TouchPhase.Canceled);
	}

	private Vector3 GetTouchPosition(Touch curTouch)
	{
		return (Vector3)curTouch.position;
	}

	private int GetTouchCount()
	{
		return Input.touchCount;
	}

	private int GetFingerID(Touch curTouch)
	{
		return curTouch.fingerId;
	}

	private Touch GetTouch(int index)
	{
		return Input.GetTouch(index);
	}

	/// <summary>
	/// Handles building taps and building dragging; camera gestures are in LateUpdate. Each of the
	/// first two touches whose fingerId is 0 or 1 uses the touchData slot of that id. While the
	/// selector is active, finger 0 presses on the held building to drag it, and in edit mode a tap
	/// on another building switches the selector to that one. Otherwise a tap on a building
	/// collects, opens a menu or, in edit mode, picks the building up.
	/// </summary>
	private void UpdateMovement()
	{
		// Handle native touch events
		int count = GetTouchCount();

		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				if (i >= MAX_TOUCH)
				{
					continue;
				}

				Touch curTouch = GetTouch(i);

				int touchFingerID = GetFingerID(curTouch);
				if (touchFingerID < MAX_TOUCH)
				{
					int index = touchFingerID;

					IsPreviousTouchTouchingUI = IsTouchTouchingUI;

					if (EventSystem.current != null)
					{
						IsTouchTouchingUI = EventSystem.current.IsPointerOverGameObject(index);
					}
					else
					{
						IsTouchTouchingUI = false;
					}

					// Any touch over UI, in this read or the previous one, cancels a pending tap
					// and a building drag, so a button press never reaches the map.
					if (IsPreviousTouchTouchingUI || IsTouchTouchingUI)
					{
						IsExecuteBuildingTouchSelection = false;
						StopDragDraggedBuilding(index);
						continue;
					}

					Vector3 curTouchPos = GetTouchPosition(curTouch);
					touchData[index].curTouchPos = curTouchPos;

					if (currentBuildingData != null && currentDraggedBuilding != null && isoMgr.IsSelectorActive)
					{
						// Only finger 0, as the first touch, moves the held building; a second
						// finger is left to LateUpdate for pinching.
						if (index > 0 || i > 0)
						{
							continue;
						}

						// When dragging building 
						if (GetMouseButtonDown(curTouch) && !touchData[index].IsDraggingDraggedBuilding)
						{
							Vector3 rayPos = gameCamera.ScreenToWorldPoint(curTouchPos);
							// A zero-direction 2D raycast returns the collider at the touch point.
							// The tagged collider sits on a child of the building, so the
							// component is read from its parent.
							RaycastHit2D hit = Physics2D.Raycast(rayPos, Vector2.zero);
							if (hit.collider != null && hit.transform.CompareTag("Object"))
							{
								BelviriaBuilding hitBuilding = hit.transform.parent.GetComponent<BelviriaBuilding>();
								if (hitBuilding != null)
								{
									if (hitBuilding == currentDraggedBuilding)
									{
										StartDragDraggedBuilding(index);
									}
									else
									{
										if (IsEditingModeActivated)
										{
											IsExecuteBuildingTouchSelection = true;
										}
									}
								}
							}
						}

						if (GetMouseButtonUp(curTouch))
						{
							StopDragDraggedBuilding(index);
							if (IsExecuteBuildingTouchSelection)
							{
								IsExecuteBuildingTouchSelection = false;

								Vector3 rayPos = gameCamera.ScreenToWorldPoint(curTouchPos);
								RaycastHit2D hit = Physics2D.Raycast(rayPos, Vector2.zero);
								if (hit.collider != null && hit.transform.CompareTag("Object"))
								{
									BelviriaBuilding hitBuilding = hit.transform.parent.GetComponent<BelviriaBuilding>();
									if (hitBuilding != null)
									{
										ActivateBuildingSelector(hitBuilding);

										if (BelviriaResource.core != null)
											BelviriaResource.core.PlaySelectSFX();
									}
								}
							}
						}

						// While dragging, the held building follows the finger and snaps to tiles
						// in UpdateDraggedBuildingSelector.
						if (touchData[index].IsDraggingDraggedBuilding)
						{
							Vector3 newPos = gameCamera.ScreenToWorldPoint(curTouchPos);
							newPos.z = 0;
							UpdateDraggedBuildingSelector(newPos);
						}
					}
					else if (!IsDraggingCamera())
					{
						// Outside the selector, a press arms a tap. A pan started in LateUpdate
						// disarms it, so releasing after a pan does nothing.
						if (GetMouseButtonDown(curTouch))
						{
							IsExecuteBuildingTouchSelection = true;
						}

						if (GetMouseButtonUp(curTouch) && IsExecuteBuildingTouchSelection)
						{
							IsExecuteBuildingTouchSelection = false;

							Vector3 rayPos = gameCamera.ScreenToWorldPoint(curTouchPos);
							RaycastHit2D hit = Physics2D.Raycast(rayPos, Vector2.zero);
							if (hit.collider != null && hit.transform.CompareTag("Object"))
							{
								BelviriaBuilding hitBuilding = hit.transform.parent.GetComponent<BelviriaBuilding>();
								if (hitBuilding != null)
								{
									bool executingResult = false;
									// In normal mode, decorations ignore taps. Farms collect when
									// ready and otherwise open the seed window, but only if no
									// seed is planted. The building with id "blackmarket" opens
									// its menu. Other buildings open the upgrade menu while not
									// ready or while upgrading, and collect otherwise.
									if (!IsEditingModeActivated)
									{
										SOBuildingData savedSOBuilding = hitBuilding.buildingData;
										if (savedSOBuilding != null && savedSOBuilding.subCategory != ShopSubCategory.Decor)
										{
											if (savedSOBuilding.buildingType == BuildingType.Farm)
											{
												BelviriaBuildingFarm farmBd = hitBuilding as BelviriaBuildingFarm;
												executingResult = true;
												Debug.Log(hitBuilding.IsPayoutReady + " - " + farmBd.seedID);
												if (!hitBuilding.IsPayoutReady)
												{
													if (string.IsNullOrEmpty(farmBd.seedID))
													{
														ActivateFarmSeedWindow(hitBuilding);
													}
													executingResult = true;
												}
												else
												{
													hitBuilding.CollectPayout();
													executingResult = true;

													BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
													savePlayer.ProgressAchievement("acv_daily_crop", 1, 0);
												}
											}
											else if (hitBuilding.buildingData.id == "blackmarket")
											{
												OnBlackMarketTriggered();
											}
											else
											{
												if (!hitBuilding.IsPayoutReady || hitBuilding.IsUpgrading)
												{
													HideMainMenuUI();
													GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuUpgradeBuilding);
													if (menuObj != null)
													{
														BelviriaUpgradeBuildingMenu menuScript = menuObj.GetComponent<BelviriaUpgradeBuildingMenu>();
														menuScript.IsLoadFromResource = true;
														menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuUpgradeBuilding;
														menuScript.Activate(hitBuilding, null);

														if (BelviriaServiceAnalytics.core != null)
														{
															BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
														}
													}
													executingResult = true;
												}
												else
												{
													hitBuilding.CollectPayout();
													executingResult = true;
												}

												DeactiveFarmSeedWindow();
											}
										}
									}
									else
									{
										ActivateBuildingSelector(hitBuilding);
										executingResult = true;
									}

									// The select sound plays only for branches that set
									// executingResult. The "blackmarket" branch leaves it false,
									// and OnBlackMarketTriggered plays its own sound when it
									// opens.
									if (executingResult && BelviriaResource.core != null)
									{
										BelviriaResource.core.PlaySelectSFX();
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Opens the seed list for the given farm unless a building is in the selector; in edit mode
	/// the editor panel is hidden as well.
	/// </summary>
	public void ActivateFarmSeedWindow(BelviriaBuilding selectedFarmBuilding)
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_FarmSeed);
		if (menuObj != null)
		{
			BelviriaFarmSeedListWindow menuScript = menuObj.GetComponent<BelviriaFarmSeedListWindow>();

			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_FarmSeed;
			menuScript.Activate(selectedFarmBuilding);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void DeactiveFarmSeedWindow()
	{
	}

	/// <summary>
	/// Collects a ready payout first, then calls Upgrade on the building.
	/// </summary>
	public void UpgradeBuilding(BelviriaBuilding building)
	{
		if (building.IsPayoutReady)
		{
			building.CollectPayout();
		}
		building.Upgrade();
	}

	/// <summary>
	/// Replaces the first entry with the same saveID by the given instance; nothing is added when
	/// no entry matches.
	/// </summary>
	public void UpdateBuildingList(BelviriaBuilding building)
	{
		int activeBuildingLen = activeBuildings.Count;
		for (int i = 0; i < activeBuildingLen; i++)
		{
			if (activeBuildings[i].saveID == building.saveID)
			{
				activeBuildings[i] = building;
				break;
			}
		}
	}

	/// <summary>
	/// Linear search by saveID; returns null when no placed building has that id.
	/// </summary>
	public BelviriaBuilding GetBuilding(string id)
	{
		int activeBuildingLen = activeBuildings.Count;
		for (int i = 0; i < activeBuildingLen; i++)
		{
			if (activeBuildings[i].saveID == id)
			{
				return activeBuildings[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Handles camera gestures, running after Update so it sees this frame's UI flags and
	/// curTouchPos. Finger 0 pans: a press records its world start point, and once the finger has
	/// moved more than cameraStartDragDistance the pan begins and the pending tap is cancelled. A
	/// second finger's press stops the pan and starts a pinch zoom that lasts until that finger
	/// lifts.
	/// </summary>
	private void LateUpdate()
	{
		if (BelviriaMenu.IsActive)
		{
			return;
		}

		int count = GetTouchCount();

		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				if (i >= MAX_TOUCH)
				{
					continue;
				}

				Touch curTouch = GetTouch(i);
				int touchFingerID = GetFingerID(curTouch);
				if (touchFingerID < MAX_TOUCH)
				{
					int index = touchFingerID;

					// UI touches end this finger's pan checks and any pinch.
					if (IsPreviousTouchTouchingUI || IsTouchTouchingUI)
					{
						touchData[index].IsDraggingCamera = false;
						touchData[index].IsCheckDraggingCamera = false;
						IsPinchingCamera = false;
						continue;
					}

					Vector3 curTouchPos = GetTouchPosition(curTouch);
					touchData[index].curTouchPos = curTouchPos;

					// A finger that is dragging the held building does not move the camera.
					if (!touchData[index].IsDraggingDraggedBuilding)
					{
						// The first slot or first touch pans; the second slot or second touch
						// pinches.
						if (index == 0 || i == 0)
						{
							if (GetMouseButtonDown(curTouch))
							{
								if (!touchData[index].IsCheckDraggingCamera)
								{
									touchData[index].IsCheckDraggingCamera = true;
									touchData[index].startTouchPos = fixedCamera.ScreenToWorldPoint(curTouchPos);
								}
							}
							else if (GetMouseButtonUp(curTouch))
							{
								touchData[index].IsCheckDraggingCamera = false;
								if (touchData[index].IsDraggingCamera)
								{
									StopDragCamera(index);
								}
							}

							Vector3 newPos = fixedCamera.ScreenToWorldPoint(curTouchPos);

							if (touchData[index].IsCheckDraggingCamera)
							{
								// Measures Manhattan distance from the press point: moving from
								// (0,0) to (0.2,-0.1) gives 0.3, past the default 0.25, so the pan
								// starts.
								float deltaX = newPos.x - touchData[index].startTouchPos.x;
								float deltaY = newPos.y - touchData[index].startTouchPos.y;

								deltaX = (deltaX < 0) ? -deltaX : deltaX;
								deltaY = (deltaY < 0) ? -deltaY : deltaY;

								float totalDelta = deltaX + deltaY;

								if (totalDelta > cameraStartDragDistance)
								{
									IsExecuteBuildingTouchSelection = false;
									touchData[index].IsCheckDraggingCamera = false;
									StartDragCamera(index);
									DeactiveFarmSeedWindow();
								}
							}

							if (touchData[index].IsDraggingCamera)
							{
								// The camera moves opposite to the finger, scaled per axis, so the
								// map appears to follow the finger. For example, a finger move of
								// +0.5 in x with factor 1 puts the camera at start x - 0.5; z
								// stays at -500.
								Vector3 newCamPos = new Vector3(0f, 0f, -500f);

								newCamPos.x = startDragCameraPos.x - ((newPos.x - touchData[index].startTouchPos.x) * cameraDragThreshold.x);
								newCamPos.y = startDragCameraPos.y - ((newPos.y - touchData[index].startTouchPos.y) * cameraDragThreshold.y);

								// Clamps to the current zoom's limits, where width and height act
								// as the maximum x and y.
								if (newCamPos.x < curCameraBoundary.x)
								{
									newCamPos.x = curCameraBoundary.x;
								}
								else if (newCamPos.x > curCameraBoundary.width)
								{
									newCamPos.x = curCameraBoundary.width;
								}
								if (newCamPos.y < curCameraBoundary.y)
								{
									newCamPos.y = curCameraBoundary.y;
								}
								else if (newCamPos.y > curCameraBoundary.height)
								{
									newCamPos.y = curCameraBoundary.height;
								}

								gameCamera.transform.position = newCamPos;
							}
						}
						else if (index == 1 || i == 1)
						{
							if (GetMouseButtonDown(curTouch))
							{
								// A second finger takes over: finger 0's pan check and pan stop,
								// and both fingers' positions become the pinch baseline.
								touchData[0].IsCheckDraggingCamera = false;
								if (touchData[0].IsDraggingCamera)
								{
									StopDragCamera(0);
								}
								InitializeStartTouchPos(0);
								InitializeStartTouchPos(1);
								float xDis = touchData[1].startTouchPos.x - touchData[0].startTouchPos.x;
								float yDis = touchData[1].startTouchPos.y - touchData[0].startTouchPos.y;
								pinchStartDistance = Mathf.Sqrt((xDis * xDis) + (yDis * yDis));

								pinchStartOrtoSize = gameCamera.orthographicSize;

								IsPinchingCamera = true;
								IsExecuteBuildingTouchSelection = false;
								DeactiveFarmSeedWindow();
							}
							else if (GetMouseButtonUp(curTouch))
							{
								IsPinchingCamera = false;
							}

							if (IsPinchingCamera)
							{
								Vector3 firstPos = fixedCamera.ScreenToWorldPoint(touchData[0].curTouchPos);
								Vector3 secondPos = fixedCamera.ScreenToWorldPoint(touchData[1].curTouchPos);

								float xDis = secondPos.x - firstPos.x;
								float yDis = secondPos.y - firstPos.y;
								float distance = Mathf.Sqrt((xDis * xDis) + (yDis * yDis));

								// Spreading the fingers lowers the orthographic size, zooming in.
								// Example: baseline size 3 at distance 1, current distance 1.5 and
								// factor 1 give 3 - 0.5 = 2.5.
								float targetOrtoSize = pinchStartOrtoSize - ((distance - pinchStartDistance) * cameraPinchThreshold);
								// At a limit, the baseline moves to the current distance and size,
								// so reversing the pinch changes the zoom at once instead of only
								// after undoing the overshoot.
								if (targetOrtoSize > maxOrtoSize)
								{
									targetOrtoSize = maxOrtoSize;
									pinchStartDistance = distance;
									pinchStartOrtoSize = targetOrtoSize;
								}
								else if (targetOrtoSize < minOrtoSize)
								{
									targetOrtoSize = minOrtoSize;
									pinchStartDistance = distance;
									pinchStartOrtoSize = targetOrtoSize;
								}

								gameCamera.orthographicSize = targetOrtoSize;

								// Panning limits follow the new zoom.
								UpdateCameraBoundary();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// stepSize is 0 at minOrtoSize and 1 at maxOrtoSize, and each limit is blended linearly
	/// between the two rects. With sizes 2..4 and a current size of 3, every limit sits halfway
	/// between its min and max values.
	/// </summary>
	private void UpdateCameraBoundary()
	{
		float stepSize = (gameCamera.orthographicSize - minOrtoSize) / (maxOrtoSize - minOrtoSize);

		curCameraBoundary.x = minCameraBoundary.x + ((maxCameraBoundary.x - minCameraBoundary.x) * stepSize);
		curCameraBoundary.y = minCameraBoundary.y + ((maxCameraBoundary.y - minCameraBoundary.y) * stepSize);
		curCameraBoundary.width = minCameraBoundary.width + ((maxCameraBoundary.width - minCameraBoundary.width) * stepSize);
		curCameraBoundary.height = minCameraBoundary.height + ((maxCameraBoundary.height - minCameraBoundary.height) * stepSize);
	}

	/// <summary>
	/// Snaps the held building to the tile under a world position. The footprint offset is removed
	/// first so the position refers to the footprint's origin tile. The point is then taken back to
	/// flat map space to find that tile, and the selector and building are placed at the tile's iso
	/// position. The selector checks the footprint against the map, and the OK button follows the
	/// result. For a 2x1 footprint with tileSize 1, x shifts by -0.5 and y by 0.
	/// </summary>
	private void UpdateDraggedBuildingSelector(Vector3 targetPos)
	{
		targetPos.z = 0;

		float dimensionX = currentBuildingData.dimension.x;
		float dimensionY = currentBuildingData.dimension.y;
		float xMinusY = dimensionX - dimensionY;
		if (xMinusY < 0)
		{
			xMinusY = 0;
		}

		targetPos.x -= (isoMgr.tileSize * xMinusY * .5f);
		targetPos.y -= (isoMgr.tileSize * (dimensionY - 1) * .5f);

		Vector3 convertedWorldSpace = BelviriaIsometricTools.IsoToCartesian(targetPos);
		currentDraggedTileCoordinate = BelviriaIsometricTools.GetTileCoords(new Vector2(convertedWorldSpace.x, convertedWorldSpace.y), isoMgr.tileSize);

		Vector3 tileCoords = Vector3.zero;
		tileCoords.x = currentDraggedTileCoordinate.x * isoMgr.tileSize;
		tileCoords.y = currentDraggedTileCoordinate.y * isoMgr.tileSize;
		isoSelector.transform.position = BelviriaIsometricTools.CartesianToIso(tileCoords);

		currentDraggedBuilding.transform.position = isoSelector.transform.position;

		// The selector is given the row first, then the column.
		isoSelector.CheckSelectorValidation((int)currentDraggedTileCoordinate.y, (int)currentDraggedTileCoordinate.x, isoMgr.totalRow, isoMgr.totalCol, isoMgr.tiles);

		if (isoSelector.IsAllSelectorValid)
		{
			editorBuildingInfoSelection.ActivateOKButton();
		}
		else
		{
			editorBuildingInfoSelection.DeactivateOKButton();
		}
	}

	/// <summary>
	/// Menus and most buttons are blocked while a building is in the selector.
	/// </summary>
	private bool CanOpenMenu()
	{
		return (currentDraggedBuilding == null);
	}

	public void ShowEditorUI()
	{
		editorMenu.gameObject.SetActive(true);
	}

	public void HideEditorUI()
	{
		editorMenu.gameObject.SetActive(false);
	}

	/// <summary>
	/// Does nothing while a building is held, so the main menu does not come back over the
	/// placement panel.
	/// </summary>
	public void ShowMainMenuUI()
	{
		if (currentDraggedBuilding == null)
		{
			int uiLength = animationUIs.Length;
			for (int i = 0; i < uiLength; i++)
			{
				animationUIs[i].Show();
			}
		}
	}

	/// <summary>
	/// Also closes the sub options menu.
	/// </summary>
	public void HideMainMenuUI()
	{
		int uiLength = animationUIs.Length;
		for (int i = 0; i < uiLength; i++)
		{
			animationUIs[i].Hide();
		}
		subOptionsMenu.HideMenus();
	}

	/// <summary>
	/// Opens the placement panel with the current mode and the held building's sub-category and
	/// building type.
	/// </summary>
	public void ShowDraggedMenuUI()
	{
		if (currentDraggedBuilding != null)
		{
			editorBuildingInfoSelection.Activate(IsEditingModeActivated, currentBuildingData.subCategory, currentBuildingData.buildingType);
		}
	}

	public void HideDraggedMenuUI()
	{
		editorBuildingInfoSelection.Deactivate();
	}

	/// <summary>
	/// DeactivateBuildingSelector calls this after a new building's placement ends;
	/// ActivateBuildingSelector(string) had disabled the colliders so touch raycasts could hit only
	/// the new building.
	/// </summary>
	public void EnableAllActiveBuildingCollider()
	{
		int ln = activeBuildings.Count;
		for (int i = 0; i < ln; i++)
		{
			activeBuildings[i].ActivateCollider();
		}
	}

	public void DisableAllActiveBuildingCollider()
	{
		int ln = activeBuildings.Count;
		for (int i = 0; i < ln; i++)
		{
			activeBuildings[i].DeactivateCollider();
		}
	}

	public void ShowAllActiveBuildingNotif()
	{
		int ln = activeBuildings.Count;
		for (int i = 0; i < ln; i++)
		{
			activeBuildings[i].ShowCurrentActiveNotif();
		}
	}

	public void HideAllActiveBuildingNotif()
	{
		int ln = activeBuildings.Count;
		for (int i = 0; i < ln; i++)
		{
			activeBuildings[i].HideCurrentActiveNotif();
		}
	}

	/// <summary>
	/// Restores the scene view: resumes villagers and building particles, shows the UI for the
	/// current mode and turns gameCamera back on if OnHeroesBtnTriggered turned it off.
	/// </summary>
	public void InitAnimation()
	{
		ResumeAllAnimation();

		if (!IsEditingModeActivated)
		{
			ShowMainMenuUI();
		}
		else
		{
			ShowEditorUI();
		}

		if (gameCamera.enabled == false)
		{
			gameCamera.enabled = true;
		}
	}

	/// <summary>
	/// Null entries in either list are skipped; PauseAllAnimation below mirrors this.
	/// </summary>
	public void ResumeAllAnimation()
	{
		int ln = activeVillagers.Count;
		BelviriaUnit curUnit;
		for (int i = 0; i < ln; i++)
		{
			curUnit = activeVillagers[i];
			if (curUnit != null)
			{
				curUnit.animator.Resume();
			}
		}

		ln = activeBuildings.Count;
		BelviriaBuilding curBD;
		for (int i = 0; i < ln; i++)
		{
			curBD = activeBuildings[i];
			if (curBD != null)
			{
				curBD.PlayParticles();
			}
		}
	}

	public void PauseAllAnimation()
	{
		int ln = activeVillagers.Count;
		BelviriaUnit curUnit;
		for (int i = 0; i < ln; i++)
		{
			curUnit = activeVillagers[i];
			if (curUnit != null)
			{
				curUnit.animator.Pause();
			}
		}

		ln = activeBuildings.Count;
		BelviriaBuilding curBD;
		for (int i = 0; i < ln; i++)
		{
			curBD = activeBuildings[i];
			if (curBD != null)
			{
				curBD.StopParticles();
			}
		}
	}

	/// <summary>
	/// Commits the held building only when every selector tile is valid; otherwise nothing happens.
	/// The chosen tile is stored and its footprint marked. Outside edit mode this is a purchase:
	/// stage 0's materials and gold are taken and a new save record is created. In edit mode, the
	/// existing record is updated with the building's elapsed timers. Both paths save all
	/// buildings, end the selector without destroying the building and let villagers re-path.
	/// </summary>
	public void OnPlaceDraggedBuilding()
	{
		if (currentDraggedBuilding == null)
		{
			return;
		}

		SOBuildingData savedBuildingData = currentDraggedBuilding.buildingData;
		if (savedBuildingData != null)
		{
			// The footprint size is read now because DeactivateBuildingSelector below clears
			// currentBuildingData, and the decoration chain still needs the size afterwards.
			float dimensionX = currentBuildingData.dimension.x;
			float dimensionY = currentBuildingData.dimension.y;
			if (isoSelector.IsAllSelectorValid)
			{
				int tileX = (int)currentDraggedTileCoordinate.x;
				int tileY = (int)currentDraggedTileCoordinate.y;

				currentDraggedBuilding.tileX = tileX;
				currentDraggedBuilding.tileY = tileY;

				UpdateBuildingMapGrid(currentDraggedBuilding.tileX, currentDraggedBuilding.tileY, (int)dimensionX, (int)dimensionY);

				BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();

				bool isObjectPlaced = false;

				if (!IsEditingModeActivated)
				{
					currentDraggedBuilding.InitializeTimeSync();
					currentDraggedBuilding.IsNewbuilding = true;

					// The level stays 0 unless the stage has no upgrade time. A stage with an
					// upgrade time is saved with that timer and the new flag; a stage without one
					// becomes level 1 at once and is saved with its restock time.
					currentDraggedBuilding.SetLevel(0);
					BelviriaBuildingUpgradeData buildingInfo = currentBuildingData.upgradeData[0];

					// Material needed
					if (buildingInfo.upgradeMaterials!=null){	
								
						// Each material of stage 0 is consumed by its quantity, and all items are
						// saved once after the loop.
						for (int j=0;j<buildingInfo.upgradeMaterials.Length;j++){
							BelviriaMaterialData matDat = buildingInfo.upgradeMaterials[j];
							savePlayerData.UseItemData(matDat.item.id, matDat.quantity);
						}

						savePlayerData.SaveAllItems();
					}					

					// Stage 0's gold price is subtracted here; SaveGold below writes it.
					savePlayerData.golds -= buildingInfo.goldPrice;

					BelviriaSavePlayer.BuildingSaveData data;

					float timer = buildingInfo.upgradeTime;
					if (timer > 0)
					{
						data = savePlayerData.AddNewBuilding(currentDraggedBuilding, 0, timer, true, true);
					}
					else
					{
						currentDraggedBuilding.SetLevel(1);
						currentDraggedBuilding.IsNewbuilding = false;
						data = savePlayerData.AddNewBuilding(currentDraggedBuilding, buildingInfo.restockTime, 0, false, true);
					}

					currentDraggedBuilding.saveID = data.id;
					currentDraggedBuilding.buildingData = savedBuildingData;
					savePlayerData.SaveGold();

					// Decorations and farms get no timer here. Other buildings start the upgrade
					// timer when built over time and the payout timer when built at once.
					if (currentDraggedBuilding.buildingData.subCategory != ShopSubCategory.Decor && currentDraggedBuilding.buildingData.buildingType != BuildingType.Farm)
					{
						if (timer > 0)
						{
							currentDraggedBuilding.StartUpgradeTimer(data);
						}
						else
						{
							currentDraggedBuilding.StartPayoutTimer(data);
						}
					}

					activeBuildings.Add(currentDraggedBuilding);

					RefreshPlayerInfo();

					isObjectPlaced = true;

					savePlayerData.PlacedNewBuilding(currentDraggedBuilding.buildingData.id);
					savePlayerData.SaveBuildingAuthority(currentDraggedBuilding.buildingData.id);
					savePlayerData.Save();

					// A new building may raise the village population, so villagers are topped up.
					AddVillagers();

					if (BelviriaResource.core != null)
					{
						BelviriaResource.core.PlayGetGoldSFX();
					}

					// Placing one of these buildings initialises the matching button tooltip and
					// may start a tutorial event and a broadcast.
					if (currentDraggedBuilding.buildingData.id == "blackmarket")
					{
						CheckAvailableButtons();
						blackMarketToolTip.InitializeData();
						if (!BelviriaMenuEvents.core.IsEventCompleted("Tutorial31"))
						{
							subOptionsMenu.HideMenus();
							BelviriaMenuEvents.core.ExecuteEvent("Tutorial31");
							if (BelviriaNotificationBroadcastMgr.core != null)
							{
								BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Black Market Unlocked!");
							}
						}
					}
					else if (currentDraggedBuilding.buildingData.id == "equipment")
					{
						CheckAvailableButtons();
						craftToolTip.InitializeData();
						if (!BelviriaMenuEvents.core.IsEventCompleted("Tutorial32"))
						{
							subOptionsMenu.HideMenus();
							BelviriaMenuEvents.core.ExecuteEvent("Tutorial32");
							if (BelviriaNotificationBroadcastMgr.core != null)
							{
								BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Craft Menu Unlocked!");
							}
						}
					}
					else if (currentDraggedBuilding.buildingData.id == "general_store")
					{
						CheckAvailableButtons();
						tradeToolTip.InitializeData();
						if (BelviriaNotificationBroadcastMgr.core != null)
						{
							BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Trade Store Unlocked!");
						}
					}
					else if (currentDraggedBuilding.buildingData.id == "inn")
					{
						if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial29_3"))
						{
							BelviriaMenuEvents.core.ExecuteEvent("Tutorial30");
						}
					}

					savePlayerData.ProgressAchievement("acv_bld_deploy", 1, 0);
				}
				else
				{
					savePlayerData.UpdateBuilding(currentDraggedBuilding, currentDraggedBuilding.timeSync.timeElapsed, currentDraggedBuilding.upgradeTimeSync.timeElapsed, currentDraggedBuilding.IsUpgrading, currentDraggedBuilding.IsNewbuilding);
				}

				savePlayerData.SaveAllBuildings();

				currentDraggedBuilding.StopEditorAnimation();

				// Only decorations are recorded, in both modes; the entries feed the direction
				// logic of FindAndPlaceDraggedBuilding.
				if (savedBuildingData.subCategory == ShopSubCategory.Decor)
				{
					decorationPlacementHistory.Add(new DecorationPlacementHistory(currentDraggedBuilding.tileX, currentDraggedBuilding.tileY));
				}
				// Set to null first so DeactivateBuildingSelector keeps the placed building
				// instead of destroying it.
				currentDraggedBuilding = null;
				DeactivateBuildingSelector();

				OptimizeAllVillagerPatrol();

				// After buying a decoration, another of the same kind is offered right away if
				// gold and every material still cover stage 0; it appears next to this one. When
				// that happens, ShowMainMenuUI below does nothing because a building is held
				// again.
				if (savedBuildingData.subCategory == ShopSubCategory.Decor && !IsEditingModeActivated && savePlayerData.golds >= savedBuildingData.upgradeData[0].goldPrice)
				{
					bool haveMaterial = true;

					currentBuildingData = savedBuildingData;
						
					// Material needed
					BelviriaBuildingUpgradeData upgradeData = currentBuildingData.upgradeData[0];
					if (upgradeData.upgradeMaterials!=null){	
								
						for (int j=0;j<upgradeData.upgradeMaterials.Length;j++){
							BelviriaMaterialData matDat = upgradeData.upgradeMaterials[j];
							int existedItemQty = savePlayerData.GetSavedItemQuantity(matDat.item.id);
							if (existedItemQty<matDat.quantity){
								haveMaterial = false;
								break;
							}
						}
					}					

					if (haveMaterial){
						ActivateBuildingSelector(savedBuildingData.id, tileX, tileY, dimensionX, dimensionY);
					}
					else {
						currentBuildingData = null;
					}
				}

				if (isObjectPlaced)
				{
					ShowMainMenuUI();
				}

				if (BelviriaResource.core != null)
				{
					BelviriaResource.core.PlaySelectSFX();
				}
			}
		}
	}

	/// <summary>
	/// Starts a villager pass after footprints have changed.
	/// </summary>
	private void OptimizeAllVillagerPatrol()
	{
		StopCoroutine(IEOptimizeAllVillagerPatrol());
		StartCoroutine(IEOptimizeAllVillagerPatrol());
	}

	/// <summary>
	/// Writes a footprint of sizeX by sizeY tiles, starting at (tileX, tileY), into isoMgr.tiles
	/// and mapGrid, skipping tiles outside the map. With reset, every tile becomes type 0 and
	/// walkable. Otherwise the first row and first column become type 1 and stay walkable, and the
	/// rest become type 2 and unwalkable: a 3x3 footprint gives 5 walkable edge tiles and 4 blocked
	/// ones.
	/// </summary>
	private void UpdateBuildingMapGrid(int tileX, int tileY, int sizeX, int sizeY, bool reset = false)
	{
		for (int y = 0; y < sizeY; y++)
		{
			for (int x = 0; x < sizeX; x++)
			{
				int posX = tileX + x;
				int posY = tileY + y;

				if (posX >= 0 && posX < isoMgr.totalCol)
				{
					if (posY >= 0 && posY < isoMgr.totalRow)
					{
						int tileType = 0;
						if (!reset)
						{
							if (x == 0 || y == 0)
							{
								tileType = 1;
							}
							else
							{
								tileType = 2;
							}
						}

						isoMgr.tiles[posY, posX].tileType = tileType;
						mapGrid.gridData[posY, posX].walkable = (tileType != 2);
					}
				}
			}
		}
	}

	/// <summary>
	/// Cancels a move. It restores the saved position and facing and re-marks the footprint at the
	/// building's stored tile, which is unchanged because only OnPlaceDraggedBuilding writes it. It
	/// then ends the selector without destroying the building.
	/// </summary>
	private void CurrentDraggedBuildingBackToOriginalPlace()
	{
		currentDraggedBuilding.transform.position = lastBuildingEditPosition;
		currentDraggedBuilding.scaleX = lastBuildingEditScaleX;

		currentDraggedBuilding.transform.localScale = lastBuildingEditLocalScale;
		currentDraggedBuilding.StopEditorAnimation();
		UpdateBuildingMapGrid(currentDraggedBuilding.tileX, currentDraggedBuilding.tileY, (int)currentBuildingData.dimension.x, (int)currentBuildingData.dimension.y);
		currentDraggedBuilding = null;
		DeactivateBuildingSelector();

		OptimizeAllVillagerPatrol();
	}

	/// <summary>
	/// Mirrors the held building horizontally and records the new facing in scaleX as 1 or -1; the
	/// footprint in the grids is left as it is.
	/// </summary>
	public void OnRotateDraggedBuilding()
	{
		if (currentDraggedBuilding == null)
		{
			return;
		}

		Vector3 newDraggedBuildingLocalScale = currentDraggedBuilding.transform.localScale;
		newDraggedBuildingLocalScale.x = -newDraggedBuildingLocalScale.x;
		if (newDraggedBuildingLocalScale.x > 0)
		{
			currentDraggedBuilding.scaleX = 1;
		}
		else
		{
			currentDraggedBuilding.scaleX = -1;
		}

		currentDraggedBuilding.transform.localScale = newDraggedBuildingLocalScale;

		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlayItemSelectSFX();
		}
	}

	/// <summary>
	/// A new purchase is discarded, destroying its object; a building being moved in edit mode goes
	/// back to its place.
	/// </summary>
	public void OnCancelDraggedBuilding()
	{
		if (currentDraggedBuilding == null)
		{
			return;
		}

		if (!IsEditingModeActivated)
		{
			DeactivateBuildingSelector();
			ShowMainMenuUI();
		}
		else
		{
			CurrentDraggedBuildingBackToOriginalPlace();
		}

		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlayCancelSFX();
		}
	}

	/// <summary>
	/// Asks to sell the held building for half the gold price of its current stage, rounded; a farm
	/// with a seed planted cannot be sold. For example, level 3 uses stage 2, so a price of 250
	/// offers 125.
	/// </summary>
	public void OnRemoveDraggedBuilding()
	{
		if (currentDraggedBuilding == null)
		{
			return;
		}

		SOBuildingData savedBuildingData = currentDraggedBuilding.buildingData;
		if (savedBuildingData != null)
		{
			if (savedBuildingData.buildingType == BuildingType.Farm)
			{
				BelviriaBuildingFarm savedFarm = currentDraggedBuilding as BelviriaBuildingFarm;
				if (!String.IsNullOrEmpty(savedFarm.seedID))
				{
					BelviriaDialogController.core.AddDialog(1, "", "Please harvest it before sell it.", 1, null, null, "Ok", "Cancel");
					if (BelviriaResource.core != null)
					{
						BelviriaResource.core.PlaySelectSFX();
					}
					return;
				}
			}
			

			// Kept so ConfirmRemoveBuilding can read the price after the dialog closes.
			currentBuildingData = savedBuildingData;

			BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
			int savedLevel = currentDraggedBuilding.level - 1;
			if (savedLevel < 0)
			{
				savedLevel = 0;
			}
			float sellingGoldFloat = Mathf.Round((float)savedBuildingData.upgradeData[savedLevel].goldPrice * .5f);
			string sellingGold = ((double)sellingGoldFloat).ShortNotation(false);
			BelviriaDialogController.core.AddDialog(2, "", "Sell this for "+sellingGold+" Golds?", 2, ConfirmRemoveBuilding, null, "Ok", "Cancel");
		}

		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	/// <summary>
	/// Dialog callback. It credits the same half price, spawns the placement effect at the building
	/// and removes the building from the save and from activeBuildings. It then ends the selector,
	/// which destroys the object because currentDraggedBuilding is still set. A building picked up
	/// with ActivateBuildingSelector(BelviriaBuilding) already had its footprint cleared at that
	/// point.
	/// </summary>
	private void ConfirmRemoveBuilding ()
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		int savedLevel = currentDraggedBuilding.level - 1;
		if (savedLevel < 0)
		{
			savedLevel = 0;
		}
		int savedGold = Mathf.RoundToInt((float)currentBuildingData.upgradeData[savedLevel].goldPrice * .5f);
		savePlayerData.golds += savedGold;
		savePlayerData.SaveGold();

		Transform spawnedObj = gamePool.Spawn(BelviriaResource.core.placeBuildingEffect);

		Vector3 effectPos = currentDraggedBuilding.renderer.position;
		spawnedObj.transform.position = effectPos;

		savePlayerData.RemoveBuilding(currentDraggedBuilding);
		RemoveBuilding(currentDraggedBuilding);
		DeactivateBuildingSelector();

		RefreshPlayerInfo();

		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlayGetGoldSFX();
		}

		if (BelviriaServiceAnalytics.core != null)
		{
			if (currentBuildingData!=null){
				BelviriaServiceAnalytics.core.Log("SellingBuilding_" + currentBuildingData.id, "Debug");
			}
			
		}
	}

	/// <summary>
	/// Removes the first entry whose saveID matches; the object itself is not destroyed here.
	/// </summary>
	public void RemoveBuilding(BelviriaBuilding building)
	{
		int activeBuildingLen = activeBuildings.Count;
		for (int i = 0; i < activeBuildingLen; i++)
		{
			if (activeBuildings[i].saveID == building.saveID)
			{
				activeBuildings.RemoveAt(i);
				break;
			}
		}
	}

	private void SaveAllBuildings()
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		savePlayerData.SaveAllBuildings();
	}

	/// <summary>
	/// The menu openers share one pattern. Each refuses while a building is held, hides the main UI
	/// and gets the menu object by name, skipping setup when it is null. It marks the menu as
	/// loaded from resources under that name and activates it. It then logs to analytics when
	/// present, hides the editor panel in edit mode and plays a sound. This one opens the shop on
	/// its Shops category.
	/// </summary>
	public void OnMarketBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuShop);
		if (menuObj != null)
		{
			BelviriaShopMenu menuScript = menuObj.GetComponent<BelviriaShopMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuShop;
			menuScript.Activate(null, ShopSubCategory.Shops);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnHeroesBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		// The game camera stays off while the heroes menu is open; InitAnimation turns it back on.
		gameCamera.enabled = false;
		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroes);
		if (menuObj != null)
		{
			BelviriaHeroesMenu menuScript = menuObj.GetComponent<BelviriaHeroesMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroes;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnPlayerProfileBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();
		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile);
		if (menuObj != null)
		{
			BelviriaPlayerProfileMenu menuScript = menuObj.GetComponent<BelviriaPlayerProfileMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile;
			// The profile menu is passed the topmost open menu's object, or null when no menu is
			// open.
			int menuLen = BelviriaMenu.activeMenus.Count;
			if (menuLen == 0)
			{
				menuScript.Activate(null);
			}
			else
			{
				menuScript.Activate(BelviriaMenu.activeMenus[menuLen - 1].gameObject);
			}

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnSocialBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Enters edit mode: shows the editor panel and the tile grid, hides building notifications and
	/// makes the purchase buttons non-interactive.
	/// </summary>
	public void OnEditBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		if (!IsEditingModeActivated)
		{
			IsEditingModeActivated = true;

			ShowEditorUI();
			HideMainMenuUI();
			ShowAllTileGrid();
			HideAllActiveBuildingNotif();

			openIAPButtonsCG.interactable = false;
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Leaves edit mode, first cancelling any held building so it returns to its spot. It clears
	/// the decoration history so the next session starts a fresh row.
	/// </summary>
	public void OnEditExitBtnTriggered()
	{
		if (currentDraggedBuilding != null)
		{
			OnCancelDraggedBuilding();
		}

		if (IsEditingModeActivated)
		{
			IsEditingModeActivated = false;

			HideEditorUI();
			ShowMainMenuUI();
			HideAllTileGrid();
			ShowAllActiveBuildingNotif();

			openIAPButtonsCG.interactable = true;
		}

		decorationPlacementHistory.Clear();

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Opens the sub options and advances the tutorial events waiting on this button.
	/// </summary>
	public void OnMenuBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		subOptionsMenu.ShowMenus();

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial16"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial16_2");
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial21"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial21_2");
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial28"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial28_2");
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnCraftBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting);
		if (menuObj != null)
		{
			BelviriaCraftingMenu menuScript = menuObj.GetComponent<BelviriaCraftingMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial32"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial32_2");
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Premium shop tab numbers used by these three buttons: 1 for gold, 0 for diamonds, 2 for
	/// goods.
	/// </summary>
	public void OnMoreGoldBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion
		
		HideMainMenuUI();
		OnPremiumShopBtnTriggered(1);

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnMoreDiamondBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();
		OnPremiumShopBtnTriggered(0);

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnMoreGoodsBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();
		OnPremiumShopBtnTriggered(2);


		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnAdventureButtonTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();

		// Loads the "MapSelection" scene through the root controller.
		BelviriaRootController.instance.LoadScene("MapSelection", 1.5f, false, true, true, true);
	}

	public void OnBagBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);
		if (menuObj != null)
		{
			BelviriaInventoryMenu menuScript = menuObj.GetComponent<BelviriaInventoryMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_Inventory;
			menuScript.Activate(null, ItemCategory.All, ItemSubCategory.All, null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnMailBoxBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();
		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuMailBox);
		if (menuObj != null)
		{
			BelviriaMailBoxMenu menuScript = menuObj.GetComponent<BelviriaMailBoxMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuMailBox;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnSpinWheelBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();
		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_SpinWheel);
		if (menuObj != null)
		{
			BelviriaRouletteMenu menuScript = menuObj.GetComponent<BelviriaRouletteMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_SpinWheel;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnVIPBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuVIPShop);
		if (menuObj != null)
		{
			BelviriaVIPShopMenu menuScript = menuObj.GetComponent<BelviriaVIPShopMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuVIPShop;
			menuScript.Activate(null, 0);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnNativeAchievementBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuAchievement);
		if (menuObj != null)
		{
			BelviriaAchievementMenu menuScript = menuObj.GetComponent<BelviriaAchievementMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuAchievement;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnFriendBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuFriend);
		if (menuObj != null)
		{
			BelviriaFriendMenu menuScript = menuObj.GetComponent<BelviriaFriendMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuFriend;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Returns if the premium shop is already open, so repeated taps do not stack it. Otherwise it
	/// opens on tabIndex, passing the topmost open menu's object when there is one.
	/// </summary>
	public void OnPremiumShopBtnTriggered(int tabIndex)
	{
		if (BelviriaMenuResourcesRef.core.IsMenuActive(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop))
		{
			return;
		}
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();
		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop);
		if (menuObj != null)
		{
			BelviriaPremiumShopMenu menuScript = menuObj.GetComponent<BelviriaPremiumShopMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop;
			int menuLen = BelviriaMenu.activeMenus.Count;
			if (menuLen == 0)
			{
				menuScript.Activate(null, tabIndex);
			}
			else
			{
				menuScript.Activate(BelviriaMenu.activeMenus[menuLen - 1].gameObject, tabIndex);
			}

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnBlackMarketTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuBlackMarket);
		if (menuObj != null)
		{
			BelviriaBlackMarketMenu menuScript = menuObj.GetComponent<BelviriaBlackMarketMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuBlackMarket;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnTradeStoreTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuTradeStore);
		if (menuObj != null)
		{
			BelviriaTradeStoreMenu menuScript = menuObj.GetComponent<BelviriaTradeStoreMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuTradeStore;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnNewsMenuTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuNews);
		if (menuObj != null)
		{
			BelviriaMenuNews menuScript = menuObj.GetComponent<BelviriaMenuNews>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuNews;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnNewsBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuNews);
		if (menuObj != null)
		{
			BelviriaMenuNews menuScript = menuObj.GetComponent<BelviriaMenuNews>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuNews;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnGameOptionsBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuOptions);
		if (menuObj != null)
		{
			BelviriaGameOptionsMenu menuScript = menuObj.GetComponent<BelviriaGameOptionsMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuOptions;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnRebirthTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuRebirth);
		if (menuObj != null)
		{
			BelviriaRebirthMenu menuScript = menuObj.GetComponent<BelviriaRebirthMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuRebirth;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}

		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnGachaTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuGacha);
		if (menuObj != null)
		{
			BelviriaMenuGachaShop menuScript = menuObj.GetComponent<BelviriaMenuGachaShop>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuGacha;
			menuScript.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}

		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Unlike CheckDailyReward, this opens the reward menu with no tutorial or session checks and
	/// leaves the main UI visible.
	/// </summary>
	public void OnDailyRewardsBtnTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuDailyReward);
		if (menuObj != null)
		{
			BelviriaGameDailyRewards menuScript = menuObj.GetComponent<BelviriaGameDailyRewards>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuDailyReward;
			menuScript.Activate();

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}

		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnGameCouponTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_CouponDialog);
		if (menuObj != null)
		{
			BelviriaCouponDialog menuScript = menuObj.GetComponent<BelviriaCouponDialog>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_CouponDialog;
			menuScript.Activate();

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}

		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnRateDialogTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_RateDialog);
		if (menuObj != null)
		{
			BelviriaRateDialog menuScript = menuObj.GetComponent<BelviriaRateDialog>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_RateDialog;
			menuScript.Activate(true);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}

		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Works as a toggle: opens the exit dialog when none exists, otherwise deactivates the
	/// existing one.
	/// </summary>
	public void OnExitDialogTriggered()
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		Debug.Log("Exit Triggered");

		if (BelviriaExitDialog.core == null)
		{

			GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_ExitDialog);
			if (menuObj != null)
			{
				BelviriaExitDialog menuScript = menuObj.GetComponent<BelviriaExitDialog>();
				menuScript.IsLoadFromResource = true;
				menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_ExitDialog;
				menuScript.Activate();

				if (BelviriaServiceAnalytics.core != null)
				{
					BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
				}


				if (BelviriaResource.core != null)
					BelviriaResource.core.PlaySelectSFX();
			}
		}
		else
		{
			BelviriaExitDialog.core.Deactivate();
		}
	}

	/// <summary>
	/// Opens the level-up dialog for the given level; level - 1 indexes the village upgrade list.
	/// </summary>
	public void LevelUp(int level)
	{
		#region Check if can open menu
		if (!CanOpenMenu()) return;
		#endregion

		BelviriaVillageUpgradeData nextVillageUpgradeData = SOGameDatabase.core.villageData.upgradeData[level - 1];

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog);
		if (menuObj != null)
		{
			BelviriaLevelUpMenu menuScript = menuObj.GetComponent<BelviriaLevelUpMenu>();
			menuScript.IsLoadFromResource = true;
			menuScript.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog;
			menuScript.Activate(level);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menuScript.resourceMenuName, "Debug");
			}


		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Adds 5 progress to the given achievement in the selected save.
	/// </summary>
	public void ProgressAchievement(string acvID)
	{
		BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
		savePlayerData.ProgressAchievement(acvID, 5, 0);
	}

	/// <summary>
	/// Shows the placeholder button group and hides the button that reveals it;
	/// HideAllPlaceholderBtn swaps them back.
	/// </summary>
	public void ShowAllPlaceholderBtn()
	{
		placeholderBtnTF.SetActive(true);
		showAllPlaceholderBtn.SetActive(false);
	}

	public void HideAllPlaceholderBtn()
	{
		placeholderBtnTF.SetActive(false);
		showAllPlaceholderBtn.SetActive(true);
	}
}
