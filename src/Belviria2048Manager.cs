/*
 * Runs one level of a 2048-style board in a Unity scene. It parses the level's grid, tile and
 * obstacle strings into jagged arrays, turns single-finger swipes into moves, slides and merges
 * tiles, and drives each turn until the goal count reaches zero or the moves run out. A swipe
 * flows from Move to the per-tile tween callbacks (MoveComplete or MoveAndCombineComplete), then
 * to obstacle damage, goal checks and a queue of special-tile effects run one at a time, and
 * finally to SpawnTileAfterCombination and TurnFinished. The tiles, obstacles and grids arrays are
 * indexed [row][col] with row 0 at the top, and every step shares them; each tile and obstacle
 * also keeps its own row and col, which must match its slot. Tiles, obstacles and effects are
 * spawned from and returned to the "Battle" pool, so Init must run before anything spawns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Singleton MonoBehaviour for one board. Init builds the level and must run before StartGame,
/// because StartGame spawns into the board Init creates. Skill and bonus coroutines reuse the same
/// board helpers and report back through callbacks.
/// </summary>
public class Belviria2048Manager : MonoBehaviour
{
	#region Singleton

	/// <summary>
	/// Assigned in Awake, so it refers to whichever instance woke last.
	/// </summary>
	[HeaderAttribute("Game Settings")]
	public static Belviria2048Manager core;

	#endregion Singleton

	#region Game Constants and Cache

	[HeaderAttribute("Game Constants and Cache")]
	private const int MAX_TOUCH = 1;
	private const int TOUCH_NONE = -1;
	private const int TOUCH_CHARACTER = 0;
	private const int TOUCH_ANY = 1;

	#endregion

	#region Inspector Variables

	/// <summary>
	/// Receives the game-over calls and supplies the UI camera and the active unit whose greeting
	/// animation plays on goal and special-tile events.
	/// </summary>
	public BelviriaBattleFieldMgr gameMgr;

	/// <summary>
	/// Supplies tile_size and tile_offset, and turns the grid string rows into the 0/1 map kept in
	/// grids.
	/// </summary>
	public BelviriaSmartGridWithEdge gridBase;

	#region Level Dependant Variables

	public BelviriaChapterData currentChapterData;
	public BelviriaLevelData currentLevelData;
	public HGC.LevelDifficulty currentLevelDifficulty;

	public BelviriaSkill2048Manager skill2048Mgr;

	#endregion

	#region Level Dependant - Int

	/// <summary>
	/// Cell map from gridBase.GetMapGrid, where 0 marks a hole and 1 a playable cell. Board loops
	/// skip 0 cells before touching obstacles, because obstacle slots stay null for holes.
	/// </summary>
	public int[][] grids;
	#endregion Level Dependant - Int

	#region Level Dependant - Cells

	/// <summary>
	/// Tile per cell, null when the cell is empty. A tile's own row and col must match its slot,
	/// since DestroyTile, the effects and the goal checks index through them.
	/// </summary>
	public Belviria2048Tile[][] tiles;

	/// <summary>
	/// Obstacle stack per playable cell, null for holes. Obstacles embedded in a tile are kept on
	/// that tile's own obstacle list instead and travel with it.
	/// </summary>
	public Belviria2048Manager.ObstacleData[][] obstacles;

	#endregion Level Dependant - Cells

	#region Level Dependant - Float
	/// <summary>
	/// Copied from gridBase in Init. GridToWorld and WorldToGrid use it as the distance between
	/// cell centres in world units.
	/// </summary>
	public float tile_size;
	public Vector2 tile_offset;
	#endregion Level Dependant - Float

	#region Level Dependant - Int

	/// <summary>
	/// Set to the number of grid rows while parsing. IsInArea and every board loop use it as the
	/// row bound.
	/// </summary>
	public int totalRow;
	/// <summary>
	/// Overwritten for each parsed row, so it ends as the width of the last row. All loops then
	/// treat every row as that wide.
	/// </summary>
	public int totalColumn;

	#endregion Level Dependant - Int

	#region Pool Cache
	private PathologicalGames.SpawnPool battlePool;
	#endregion

	#region Effect

	/// <summary>
	/// Pending special-tile effects, run one at a time. GameFinish waits until it is empty, and
	/// IsSpecialEffectHasBeenRequested scans it so the same cell is not queued twice.
	/// </summary>
	[HeaderAttribute("Pool Request")]
	private Queue<EffectRequest> effectRequestQueue = new Queue<EffectRequest>();

	#endregion Effect

	/// <summary>
	/// Row visit order for Move. It is reset to 0..totalRow-1 on each swipe and reversed for Down,
	/// so the rows nearest the bottom edge slide first.
	/// </summary>
	private int[] rowNumbers;

	/// <summary>
	/// Column visit order for Move. It is reset on each swipe and reversed for Right, so the
	/// columns nearest the right edge slide first.
	/// </summary>
	private int[] colNumbers;

	/// <summary>
	/// Swipe state per finger; Awake creates a single slot.
	/// </summary>
	private Belviria2048Manager.TouchData[] touchData;

	#region Game Sounds

	/// <summary>
	/// Indexed by the current combo in PlayMatchSound and clamped to the last clip, so the array
	/// must not be empty.
	/// </summary>
	[HeaderAttribute("Game Sounds")]
	public AudioClip[] matchSfx;

	public AudioClip swipeSfx;

	public AudioClip swipeFailedSfx;

	public AudioClip crossSfx;

	public AudioClip verticalHorizontalSfx;

	public AudioClip hammerLaunchSfx;

	public AudioClip hammerSfx;

	public AudioClip trailLaunchSfx;

	public AudioClip trailLaunchDoneSfx;

	public AudioClip missionTileLaunchSfx;

	public AudioClip missionTileLaunchFinishSfx;

	public AudioClip combo1Sfx;

	public AudioClip combo2Sfx;

	public AudioClip combo3Sfx;

	public AudioClip combo4Sfx;

	#endregion

	#region Game UI

	[HeaderAttribute("Game UI")]
	public BelviriaGamePlayUI gameplayUI;

	public TextMeshProUGUI comboText;

	public TextMeshProUGUI mimiText;

	#endregion

	#region Game Effects

	[HeaderAttribute("Game Effects")]
	public BelviriaEffectAnimation hammerEffect;

	public Transform hammerSmashEffect;

	public Transform tileCombineEffect;

	public Transform starTileEffect;

	public Transform verticalHorizontalVfx;

	public Transform trailEffect;

	public Transform trailEffectSmall;

	public Transform guardFloatingTextEffect;

	#endregion

	#region UI Effect

	/// <summary>
	/// Shaken when line, cross, star and hammer effects land.
	/// </summary>
	public BelviriaObjectShakeAdvance shakingParent;

	/// <summary>
	/// Destination of collected goal tiles when CheckGoal sends them flying to the UI.
	/// </summary>
	public Transform missionObjectUITarget;

	#endregion

	#region Runtime Parameters

	/// <summary>
	/// True from StartGame on. Effects, goal checks and TryProcessNextEffect use it to tell live
	/// play from the post-win bonus; within this class only Init clears it.
	/// </summary>
	[HeaderAttribute("Runtime Parameters")]
	public bool IsGamePlaying = false;

	/// <summary>
	/// Set when a swipe moves or merges any tile and cleared by MoveComplete or
	/// MoveAndCombineComplete. Through IsEnableMove it blocks input while tiles travel.
	/// </summary>
	public bool IsMoving = false;

	/// <summary>
	/// True while the effect queue is draining; it blocks input through IsEnableMove.
	/// </summary>
	public bool IsEffectPlaying = false;

	/// <summary>
	/// True while a freshly placed tile is being upgraded by IEUpgradeToSpecialTile; it blocks
	/// input until the upgrade ends.
	/// </summary>
	public bool IsSpecialTileSpawning = false;

	/// <summary>
	/// Set when the move-to-special-tile bonus ends. It lets TryProcessNextEffect keep firing
	/// leftover special tiles after play has stopped.
	/// </summary>
	public bool IsWinTileBonusCompleted = false;

	/// <summary>
	/// Merges counted since the last swipe without a merge. Each tile an effect doubles adds one as
	/// well. It drives the match sound and the special-tile grants.
	/// </summary>
	public int currentCombo = 0;

	public int currentScore = 0;

	/// <summary>
	/// Set by Move when the swipe merged anything, so MoveComplete leaves the spawn to the merge
	/// path.
	/// </summary>
	private bool IsTileCombinationFound = false;

	/// <summary>
	/// Set when a merge involves a special or star tile. MoveAndCombineComplete then leaves the
	/// spawn to the end of the effect queue.
	/// </summary>
	private bool IsSpecialTileCombinationFound = false;

	/// <summary>
	/// Armed by a successful swipe and consumed by whichever of MoveComplete or
	/// SpawnTileAfterCombination runs first, so each swipe places at most one new tile.
	/// </summary>
	bool IsSpawnNewTileAfterMove = false;

	/// <summary>
	/// Marks that a line tile was already granted in the current combo chain. ResetTileCombo clears
	/// it together with the cross marker below.
	/// </summary>
	private bool IsAlreadySpawnHorizontalOrVerticalTile = false;

	private bool IsAlreadySpawnCrossTile = false;

	/// <summary>
	/// Requested when a merged tile's combine count reaches 5, and honoured by the next
	/// SpawnTileAfterCombination.
	/// </summary>
	private bool IsSpawningHammerTile = false;

	/// <summary>
	/// Requested by ChainCombo when one swipe makes 3 or more merges; it takes precedence over the
	/// hammer request.
	/// </summary>
	private bool IsSpawningStarTile = false;

	/// <summary>
	/// Picks Vertical for up or down swipes and Horizontal for left or right swipes when a combo
	/// grants a line tile.
	/// </summary>
	private HGC.LevelMovementDirection lastMovementDirection;

	/// <summary>
	/// A cross effect runs a row sweep and a column sweep at the same time. Each sweep increments
	/// crossActionCount, and only the second to finish calls FinishProcessingEffect.
	/// </summary>
	private bool IsCrossCombinationDetected = false;

	private int crossActionCount = 0;

	/// <summary>
	/// Goal units still to collect; the level is solved when this reaches 0.
	/// </summary>
	public int GoalObjectivePointRemaining = 0;

	/// <summary>
	/// Moves left. A successful swipe lowers it by one unless movement reduction is frozen, and the
	/// win bonus spends whatever remains.
	/// </summary>
	public int CurrentMoveRemaining = 0;

	/// <summary>
	/// Value of the previewed next tile. SpawnCacheTile sets it to -1 after placing the tile and
	/// treats -1 as nothing cached.
	/// </summary>
	private int CacheNextTileValue = 0;

	HGC.LevelTileTypeCombo CacheNextTileTypeCombo;

	/// <summary>
	/// Special type to apply to the next tile placed by SpawnCacheTile; Normal means no grant is
	/// pending.
	/// </summary>
	private HGC.LevelTileTypeCombo IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Normal;

	/// <summary>
	/// Starting point of the trail that IEUpgradeToSpecialTile draws toward the tile being
	/// upgraded.
	/// </summary>
	private Belviria2048Tile lastCombinedTile;

	/// <summary>
	/// Stays -1 until the first spawn of the level. The sequence spawn modes use it to tell the
	/// first spawn from later ones.
	/// </summary>
	public int lastSpawnedTileValue = -1;

	/// <summary>
	/// True while a collected goal tile flies to the UI. TurnFinished skips its end checks during
	/// that time, and AnimToUIFinish runs them instead.
	/// </summary>
	private bool isTileAnimatingToUI = false;

	#endregion

	#region Override Tester

	/// <summary>
	/// When set, InitializeLevelData replaces the selected chapter and level with the overrided ids
	/// below before loading.
	/// </summary>
	public bool overrideLevelData = false;

	public string overridedChapter = "1";

	public string overridedLevel = "1";

	public HGC.LevelDifficulty overridedLevelDifficulty;

	#endregion

	#region Global Effects

	/// <summary>
	/// The three freeze flags stop, in turn, move consumption, goal counting, and tile placement
	/// from SpawnRandomTile and SpawnCacheTile. Init clears all three.
	/// </summary>
	public bool IsFreezingMovementReduction = false;

	public bool IsFreezingGoalCollection = false;

	public bool IsFreezingTileSpawning = false;

	/// <summary>
	/// IEAddGold sets this value rather than adding to it; Init resets it to 0.
	/// </summary>
	public float bonusGoldPercent;

	/// <summary>
	/// Limits the GameStuck passive skills to one run per level.
	/// </summary>
	private bool passiveSkillAtStuckTriggered = false;

	#endregion

	#region Movement
	private Coroutine gameEndCheckingCoroutine;

	#endregion

	#region Skill

	/// <summary>
	/// Selected player save, fetched in Awake and used to progress the daily obstacle and match
	/// achievements.
	/// </summary>
	private BelviriaSavePlayer savPlayer;

	#endregion

	#region Inspector Structs

	/// <summary>
	/// Stack of obstacles on one cell. Each query walks the list from its last entry back to the
	/// first. An empty list counts as placable and movable, with no wall, trap or breakable
	/// obstacle.
	/// </summary>
	[Serializable]
	public class ObstacleData
	{
		public List<Belviria2048Obstacle> obstacle;

		/// <summary>
		/// True if any non-null entry has the given type. SpreadObstacle uses it so a neighbour
		/// never gets a second copy of the same type.
		/// </summary>
		public bool HasObstacleType(HGC.LevelObstacle obstacleType)
		{
			var total = obstacle.Count;
			for (int i = total - 1; i >= 0; i--)
			{
				if (obstacle[i] != null)
				{
					if (obstacle[i].obstacleType == obstacleType)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false as soon as one entry forbids tiles, so a single blocking obstacle makes
		/// the whole cell unusable. Null entries are skipped.
		/// </summary>
		public bool IsPlacableByTile()
		{
			var total = obstacle.Count;
			for (int i = total - 1; i >= 0; i--)
			{
				if (obstacle[i] != null)
				{
					if (!obstacle[i].IsPlacableByTile)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		public bool IsBreakable()
		{
			var total = obstacle.Count;
			for (int i = total - 1; i >= 0; i--)
			{
				if (obstacle[i] != null)
				{
					if(obstacle[i].IsBreakable)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsMovable()
		{
			var total = obstacle.Count;
			for (int i = total - 1; i >= 0; i--)
			{
				if (obstacle[i] != null)
				{
					if(!obstacle[i].IsMovable)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// The skill helpers skip cells for which this is true.
		/// </summary>
		public bool HasTrap()
		{
			var total = obstacle.Count;
			for (int i = total - 1; i >= 0; i--)
			{
				if (obstacle[i] != null)
				{
					if(obstacle[i].IsTrap)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Checks the wall on this cell's own side in the direction of travel: LeftWall for Left,
		/// RightWall for Right, TopWall for Up and BottomWall for Down. IsThereIsWall checks the
		/// matching side of the cell being entered, so a wall stored on either cell blocks the
		/// crossing.
		/// </summary>
		public bool HasWall(HGC.LevelMovementDirection direction)
		{
			if (direction == HGC.LevelMovementDirection.Left || direction == HGC.LevelMovementDirection.Right)
			{
				var total = obstacle.Count;
				if (total > 0)
				{
					for (int i = total - 1; i >= 0; i--)
					{
						if (direction == HGC.LevelMovementDirection.Left)
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.LeftWall)
							{
								return true;
							}
						}
						else
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.RightWall)
							{
								return true;
							}
						}
					}
				}
			}
			else
			{
				var total = obstacle.Count;
				if (total > 0)
				{
					for (int i = total - 1; i >= 0; i--)
					{
						if (direction == HGC.LevelMovementDirection.Up)
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.TopWall)
							{
								return true;
							}
						}
						else
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.BottomWall)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Move uses this to keep a tile in place. It is true for a wall on the travel side, or for
		/// any trap that is not movable, in any direction.
		/// </summary>
		public bool HasWallOrTrap(HGC.LevelMovementDirection direction)
		{
			if (direction == HGC.LevelMovementDirection.Left || direction == HGC.LevelMovementDirection.Right)
			{
				var total = obstacle.Count;
				if (total > 0)
				{
					for (int i = total - 1; i >= 0; i--)
					{
						if (direction == HGC.LevelMovementDirection.Left)
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.LeftWall)
							{
								return true;
							}
						}
						else
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.RightWall)
							{
								return true;
							}
						}

						if (obstacle[i].IsTrap)
						{
							if (!obstacle[i].IsMovable)
							{
								return true;
							}
						}
					}
				}
			}
			else
			{
				var total = obstacle.Count;
				if (total > 0)
				{
					for (int i = total - 1; i >= 0; i--)
					{
						if (direction == HGC.LevelMovementDirection.Up)
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.TopWall)
							{
								return true;
							}
						}
						else
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.BottomWall)
							{
								return true;
							}
						}
						if (obstacle[i].IsTrap)
						{
							if (!obstacle[i].IsMovable)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		public bool IsPlacableAndNoWall(HGC.LevelMovementDirection direction)
		{
			if (direction == HGC.LevelMovementDirection.Left || direction == HGC.LevelMovementDirection.Right)
			{
				var total = obstacle.Count;
				if (total > 0)
				{
					for (int i = total - 1; i >= 0; i--)
					{
						if (!obstacle[i].IsPlacableByTile)
						{
							return false;
						}

						if (direction == HGC.LevelMovementDirection.Left)
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.LeftWall)
							{
								return false;
							}
						}
						else
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.RightWall)
							{
								return false;
							}
						}
					}
				}
			}
			else
			{
				int total = obstacle.Count;
				if (total > 0)
				{
					for (int i = total - 1; i >= 0; i--)
					{
						if (!obstacle[i].IsPlacableByTile)
						{
							return false;
						}
						if (direction == HGC.LevelMovementDirection.Up)
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.TopWall)
							{
								return false;
							}
						}
						else
						{
							if (obstacle[i].obstacleType == HGC.LevelObstacle.BottomWall)
							{
								return false;
							}
						}
					}
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Swipe state for one finger. Only index 0 exists.
	/// </summary>
	public struct TouchData
	{
		public int touchID;

		public Vector3 startTouchPos;

		public Vector3 curTouchPos;

		/// <summary>
		/// True from touch start until the finger moves or a swipe resolves.
		/// </summary>
		public bool stanbyOnBegin;

		public Vector2 swipeVelocity;

		public Vector2 lastPosition;

		/// <summary>
		/// Cleared when a swipe fires, so one touch triggers at most one Move until a new touch
		/// begins.
		/// </summary>
		public bool IsSwiping;

	}

	/// <summary>
	/// Queued special effect: the cell it fires from and which effect to play.
	/// </summary>
	private struct EffectRequest
	{
		public int row;

		public int col;

		public HGC.LevelTileTypeCombo effectType;

		public EffectRequest(int row, int col, HGC.LevelTileTypeCombo effectType)
		{
			this.row = row;
			this.col = col;
			this.effectType = effectType;
		}
	}

	#endregion Inspector Structs

	#region Constructor
	public Belviria2048Manager()
	{

	}
	#endregion Constructor

	#region Unity Method

	//Awake is called when the script instance is being loaded.
	private void Awake()
	{
		//Init singleton
		core = this;
		// Only one touch slot is prepared, matching MAX_TOUCH; a touchID of -1 marks it unused.
		this.touchData = new TouchData[1];
		for (int i = 0; i < 1; i++)
		{
			this.touchData[i] = default(TouchData);
			this.touchData[i].touchID = -1;
			this.touchData[i].startTouchPos = this.zeroVector;
			this.touchData[i].curTouchPos = this.zeroVector;
			this.touchData[i].swipeVelocity = Vector2.zero;
			this.touchData[i].lastPosition = this.touchData[i].lastPosition;
			this.touchData[i].IsSwiping = false;
		}
		savPlayer = BelviriaUserData.GetSelectedPlayerData();
	}

	/// <summary>
	/// Resets the per-level state, then builds the board. The pool is fetched and tile_size copied
	/// before InitializeLevelData, because parsing spawns tiles through GetTile and places them
	/// with GridToWorld. rowNumbers and colNumbers are sized after parsing, once totalRow and
	/// totalColumn are known.
	/// </summary>
	public void Init()
	{
		this.IsSpawnNewTileAfterMove = false;
		this.IsTileCombinationFound = false;
		this.IsSpecialTileCombinationFound = false;
		this.IsGamePlaying = false;
		this.IsMoving = false;
		this.IsEffectPlaying = false;
		this.IsSpecialTileSpawning = false;
		this.IsWinTileBonusCompleted = false;
		this.IsFreezingMovementReduction = false;
		this.IsFreezingGoalCollection = false;
		this.IsFreezingTileSpawning = false;
		this.passiveSkillAtStuckTriggered = false;
		battlePool = PoolManager.Pools["Battle"];
		currentCombo = 0;
		currentScore = 0;
		bonusGoldPercent = 0;
		lastSpawnedTileValue = -1;
		GoalObjectivePointRemaining = 0;
		tile_size = gridBase.tile_size;
		tile_offset = gridBase.tile_offset;
		InitializeLevelData();
		InitGameSettings();
		rowNumbers = new int[this.totalRow];
		colNumbers = new int[this.totalColumn];
		this.gameMgr.AnimateGameStartInfo();
	}

	private void AnimateGameStartInfo()
	{
		this.gameMgr.AnimateGameStartInfo();
	}

	private void InitializeLevelData()
	{
		// The override first stores the chosen chapter and level as the current selection, so the
		// shared lookup below loads them like any other level.
		if (overrideLevelData)
		{
			var world = BelviriaGameData.GetWorldData(this.overridedLevelDifficulty);
			BelviriaGameData.currentSelectedChapterData = world.GetChapterData(this.overridedChapter);

			var world2 = BelviriaGameData.GetWorldData(this.overridedLevelDifficulty);
			var chapter = world2.GetChapterData(this.overridedChapter);
			BelviriaGameData.currentSelectedLevelData = chapter.GetLevelData(this.overridedLevel);
		}

		// Looks the chapter up again by id under the current difficulty, so currentChapterData and
		// currentLevelData come from that difficulty's world.
		var chapterName = BelviriaGameData.currentSelectedChapterData.chapterID;
		var levelName = BelviriaGameData.currentSelectedLevelData.levelID;
		this.currentLevelDifficulty = BelviriaGameData.currentLevelDifficulty;
		currentChapterData = BelviriaGameData.GetWorldData(currentLevelDifficulty).GetChapterData(chapterName);
		currentLevelData = currentChapterData.GetLevelData(levelName);

		var _grid = currentLevelData.mapGridData;
		var _tile = currentLevelData.mapTileData;
		var _obstacle = currentLevelData.mapObstacleData;
		// If any map string is empty, the board is not built and the star score targets are not
		// set either.
		if (_grid == string.Empty || _tile == string.Empty || _obstacle == string.Empty)
		{
			return;
		}
		
		string[] rows_grid;
		// Without the separator the whole string is one row. The same rule applies to every split
		// below.
		if (_grid.Contains("~"))
		{
			rows_grid = _grid.Split('~');
		}
		else
		{
			rows_grid = new string[1];
			rows_grid[0] = _grid;
		}
		// gridBase builds its own layout from the rows before GetMapGrid returns the 0/1 map.
		gridBase.InitializeData(rows_grid);
		gridBase.Generate();
		grids = gridBase.GetMapGrid();
		string[] rows_tile;
		if (_tile.Contains("^"))
		{
			rows_tile = _tile.Split('^');
		}
		else
		{
			rows_tile = new string[1];
			rows_tile[0] = _tile;
		}
		string[] rows_obstacle;
		if (_obstacle.Contains("^"))
		{
			rows_obstacle = _obstacle.Split('^');
		}
		else
		{
			rows_obstacle = new string[1];
			rows_obstacle[0] = _obstacle;
		}

		// The tile and obstacle strings are indexed by the same row number, so they need at least
		// as many rows as the grid string.
		this.totalRow = rows_grid.Length;
		if (this.totalRow > 0)
		{
			this.tiles = new Belviria2048Tile[this.totalRow][];
			this.obstacles = new Belviria2048Manager.ObstacleData[this.totalRow][];
			for (int i = 0; i < this.totalRow; i++)
			{
				string[] cols_tile;
				if (rows_tile[i].Contains(","))
				{
					cols_tile = rows_tile[i].Split(',');
				}
				else
				{
					cols_tile = new string[1];
					cols_tile[0] = rows_tile[i];
				}
				string[] cols_obstacle;
				if (rows_obstacle[i].Contains(","))
				{
					cols_obstacle = rows_obstacle[i].Split(',');
				}
				else
				{
					cols_obstacle = new string[1];
					cols_obstacle[0] = rows_obstacle[i];
				}
				this.totalColumn = cols_tile.Length;
				if (this.totalColumn > 0)
				{
					this.tiles[i] = new Belviria2048Tile[this.totalColumn];
					this.obstacles[i] = new Belviria2048Manager.ObstacleData[this.totalColumn];
					for (int j = 0; j < this.totalColumn; j++)
					{
						// Holes get neither a tile nor an ObstacleData, so obstacles[i][j] stays
						// null there.
						if (grids[i][j] == 0)
						{
							// This Grid Has No Area To Place Tile
							continue;
						}
						string[] cells_tile;
						if (cols_tile[j].Contains("~"))
						{
							cells_tile = cols_tile[j].Split('~');
						}
						else
						{
							cells_tile = new string[1];
							cells_tile[0] = cols_tile[j];
						}
						if (cells_tile.Length == 2)
						{
							var tileValue = int.Parse(cells_tile[0]);
							var tileType = int.Parse(cells_tile[1]);
							if (tileValue != 0)
							{
								// Tile Data
								Belviria2048Tile tile = this.GetTile(tileValue, tileType);
								if (tile != null)
								{
									tile.row = i;
									tile.col = j;
									// totalColumn already holds the width of the row being parsed
									// when this position is computed.
									tile.transform.position = GridToWorld(i, j);
									this.tiles[i][j] = tile;
									this.tiles[i][j].TileValue = tileValue;
									tile.ResetCombineComboCount();
								}
							}
						}
						// Then Obstacle Data
						this.obstacles[i][j] = new Belviria2048Manager.ObstacleData();
						string[] cells_obstacle;
						if (cols_obstacle[j].Contains("~"))
						{
							cells_obstacle = cols_obstacle[j].Split('~');
						}
						else
						{
							cells_obstacle = new string[1];
							cells_obstacle[0] = cols_obstacle[j];
						}
						// Created before the loop because GetObstacle adds each new obstacle to
						// this list.
						this.obstacles[i][j].obstacle = new List<Belviria2048Obstacle>();
						var totalObstacle = cells_obstacle.Length;
						for (int k = 0; k < totalObstacle; k++)
						{
							var maxHealthDefinition = -1;
							var definition = cells_obstacle[k];
							// An obstacle part is either "type" or "type:health". For example,
							// "3~5:2" stacks type 3 at full health and type 5 at the health given.
							if (definition.Contains(":"))
							{
								var obstacleDefine = definition.Split(':');
								definition = obstacleDefine[0];
								maxHealthDefinition = int.Parse(obstacleDefine[1]);
							}
							var obstacleType = int.Parse(definition);
							if (obstacleType != 0)
							{
								// The tile for this cell is created before its obstacles, so an
								// obstacle embedded in a tile finds that tile in GetObstacle.
								var obs = GetObstacle(obstacleType, i, j);
								// Health is capped at the obstacle's maxHealth. With maxHealth 3,
								// no ':' part or ":5" gives 3, and ":2" gives 2.
								if(maxHealthDefinition == -1 || maxHealthDefinition > obs.maxHealth)
								{
									obs.SetHealth(obs.maxHealth);
								}
								else
								{
									obs.SetHealth(maxHealthDefinition);
								}
							}
						}
					}
				}
			}
		}
		// starScores must hold at least three thresholds.
		gameplayUI.SetTargetScores(currentLevelData.starScores[0], currentLevelData.starScores[1], currentLevelData.starScores[2]);
	}

	/// <summary>
	/// Sets the move and goal counts from the level and builds the mission icon. An obstacle goal
	/// shows a pooled copy of the goal obstacle's prefab. Score2048 and CollectDiamonds goals show
	/// a tile of the goal value. Other goal types get no icon here.
	/// </summary>
	private void InitGameSettings()
	{
		this.CurrentMoveRemaining = this.currentLevelData.totalMove;
		this.GoalObjectivePointRemaining = this.currentLevelData.goalData.count;
		this.UpdateMoveVisual();
		if (this.currentLevelData.goalData.goalType == HGC.GoalType.Obstacles)
		{
			var goGoal = this.battlePool.Spawn(BelviriaTileResource.core.obstacleGO[(int)this.currentLevelData.goalData.obstacleType].transform);
			gameplayUI.SetMissionObject(goGoal, this.GoalObjectivePointRemaining);
		}
		else if (this.currentLevelData.goalData.goalType == HGC.GoalType.Score2048 || this.currentLevelData.goalData.goalType == HGC.GoalType.CollectDiamonds)
		{
			// The goal type's enum value, cast to int, is passed as GetTile's type index.
			var tileGoal = GetTile(this.currentLevelData.goalData.tileValue, (int)this.currentLevelData.goalData.goalType);
			tileGoal.TileValue = this.currentLevelData.goalData.tileValue;
			gameplayUI.SetMissionObject(tileGoal.transform, this.GoalObjectivePointRemaining);
		}
	}

	#region Freezer Activators
	public void FreezeAll()
	{
		this.FreezeMovementReduction();
		this.FreezeGoalCollection();
		this.FreezeTileSpawning();
	}
	
	public void FreezeMovementReduction()
	{
		this.IsFreezingMovementReduction = true;
	}

	public void FreezeGoalCollection()
	{
		this.IsFreezingGoalCollection = true;
	}

	public void FreezeTileSpawning()
	{
		this.IsFreezingTileSpawning = true;
	}
	#endregion Freezer Activators

	#region Freezer Deactivators

	public void UnFreezeMovementReduction()
	{
		this.IsFreezingMovementReduction = false;
	}

	public void UnFreezeGoalCollection()
	{
		this.IsFreezingGoalCollection = false;
	}

	public void UnFreezeTileSpawning()
	{
		this.IsFreezingTileSpawning = false;
	}

	public void UnFreezeAll()
	{
		this.UnFreezeMovementReduction();
		this.UnFreezeGoalCollection();
		this.UnFreezeTileSpawning();
	}
	#endregion Freezer Deactivators

	/// <summary>
	/// Places totalSpawnRandomTile tiles straight onto the board, then caches one more as the
	/// next-tile preview that the first successful swipe places.
	/// </summary>
	private void SpawnFirstTile()
	{
		// First Spawn tiles
		for (int index = 0; index < this.currentLevelData.totalSpawnRandomTile; index++)
		{
			SpawnRandomTile(false, HGC.LevelTileTypeCombo.Normal, -1);
		}
		// Then spawn the tile that will be used
		SpawnRandomTile(true, HGC.LevelTileTypeCombo.Normal, -1);
	}

	private void UpdateMoveVisual()
	{
		this.gameplayUI.UpdateMoveText(this.CurrentMoveRemaining);
	}

	/// <summary>
	/// Order matters. Board tiles come first, then the PreGame passive skills, which may act on
	/// those tiles, and only then is input enabled through IsGamePlaying. The end-check coroutine
	/// starts last.
	/// </summary>
	public void StartGame()
	{
		// Spawn Random Tiles
		SpawnFirstTile();
		// Then Initiliaze Skills
		this.skill2048Mgr.InitializePassiveSkills(HGC.Skill2048Time.PreGame, null);
		// Start Playing
		gameMgr.uiCamera.depth = -2;
		this.IsGamePlaying = true;
		this.gameplayUI.giveUpBtn.interactable = true;
		CheckAvailableEvent();
		gameEndCheckingCoroutine = StartCoroutine(IEGameEndChecking());
	}

	/// <summary>
	/// A single instance is reused on every poll of the end-check loop.
	/// </summary>
	readonly WaitForSeconds gameEndCheckingCoroutineDelay = new WaitForSeconds(2f);
	/// <summary>
	/// Polls every 2 seconds while the level is live. A goal count at 0 calls GameFinish on each
	/// poll, and each call ends the game only once the effect queue is empty.
	/// </summary>
	private IEnumerator IEGameEndChecking()
	{
		while(this.IsGamePlaying)
		{
			yield return this.gameEndCheckingCoroutineDelay;
			if(this.GoalObjectivePointRemaining <= 0)
			{
				this.GameFinish();
			}
		}
	}

	/// <summary>
	/// Fires the tutorial event mapped to specific chapter and level ids. The ids are compared as
	/// strings, and other levels fire nothing.
	/// </summary>
	private void CheckAvailableEvent()
	{
		if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "1")
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial05");
		}
		else if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "2")
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial10");
		}
		else if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "4")
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial11");
		}
		else if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "5")
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial13");
		}
		else if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "6")
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialStarTile");
		}
		else if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "12")
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialBombTile");
		}
		else if (currentChapterData.chapterID == "3" && currentLevelData.levelID == "1")
		{
		}
		else if (currentChapterData.chapterID == "2" && currentLevelData.levelID == "1")
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialStone");
		}
		else if (currentChapterData.chapterID == "4" && currentLevelData.levelID == "1")
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialTape");
		}
		else if (currentChapterData.chapterID == "5" && currentLevelData.levelID == "1")
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialVines");
		}
		else if (currentChapterData.chapterID == "6" && currentLevelData.levelID == "1")
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialCells");
		}
		else if (currentChapterData.chapterID == "7" && currentLevelData.levelID == "1")
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialStoneWalls");
		}
		else if (currentChapterData.chapterID == "8" && currentLevelData.levelID == "1")
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialBushes");
		}
		else if (currentChapterData.chapterID == "9" && currentLevelData.levelID == "1")
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialIce");
		}
		else if (currentChapterData.chapterID == "10" && currentLevelData.levelID == "1")
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialJam");
		}
	}

	/// <summary>
	/// Clamps the combo to the last clip. With 5 clips, combo 0 plays clip 0 and combo 7 plays clip
	/// 4.
	/// </summary>
	private void PlayMatchSound()
	{
		var cacheCombo = currentCombo;
		int total = this.matchSfx.Length;
		if (cacheCombo >= total - 1)
		{
			cacheCombo = total - 1;
		}
		BelviriaResource.core.PlaySE(matchSfx[cacheCombo]);
	}

	private void ResetRowNumberValues()
	{
		for (int row = 0; row < this.totalRow; row++)
		{
			rowNumbers[row] = row;
		}
	}

	private void ResetColNumberValues()
	{
		for (int col = 0; col < this.totalColumn; col++)
		{
			colNumbers[col] = col;
		}
	}

	/// <summary>
	/// Effects can be requested while another is running. They wait in the queue, and
	/// TryProcessNextEffect starts one only when none is in progress.
	/// </summary>
	public void RequestEffect(int row, int col, HGC.LevelTileTypeCombo effectType)
	{
		var _effectRequest = new EffectRequest(row, col, effectType);
		this.effectRequestQueue.Enqueue(_effectRequest);
		this.TryProcessNextEffect();
	}

	/// <summary>
	/// Accepts input only when nothing is moving, upgrading or playing an effect, no skill is
	/// active or initialising, the level is live, and both moves and goal points remain. Update
	/// checks it every frame before reading touches.
	/// </summary>
	public bool IsEnableMove()
	{
		return (!this.IsMoving &&
			!this.IsSpecialTileSpawning &&
			!this.IsEffectPlaying &&
			this.IsGamePlaying &&
			!this.skill2048Mgr.IsActive &&
			!this.skill2048Mgr.IsPassiveSkillInitializing &&
			this.CurrentMoveRemaining > 0 &&
			this.GoalObjectivePointRemaining > 0);
	}

	/// <summary>
	/// The effect currently running. HammerAnimDone reads its cell after the hammer animation, so
	/// it must not change before FinishProcessingEffect.
	/// </summary>
	private EffectRequest currentPathRequest;

	public bool isProcessingEffect = false;

	/// <summary>
	/// Starts the next queued effect, or ends the effect phase when the queue is empty. Every
	/// effect calls FinishProcessingEffect when done, which comes back here, so the queue drains
	/// one effect at a time. If it empties during play, the swipe's pending spawn is placed and
	/// obstacle goals are checked. After the win bonus, it instead schedules another pass over the
	/// remaining special tiles.
	/// </summary>
	private void TryProcessNextEffect()
	{
		if (!this.isProcessingEffect && this.effectRequestQueue.Count > 0)
		{
			this.IsEffectPlaying = true;
			currentPathRequest = this.effectRequestQueue.Dequeue();
			this.isProcessingEffect = true;
			// The source tile is first turned back into a plain Normal tile without star or
			// rainbow overlays, so later scans and effects do not fire it again.
			var nextTile = this.tiles[currentPathRequest.row][currentPathRequest.col];
			if(nextTile != null)
			{
				nextTile.tileType = HGC.LevelTileTypeCombo.Normal;
				nextTile.sprite.sprite = BelviriaTileResource.core.GetTileSprite(nextTile.TileValue, (int)nextTile.tileType);
				nextTile.RemoveAnyStarObject();
				nextTile.RemoveAnyRainbowObject();
			}
			// A Horizontal tile sweeps its own row outward left and right through
			// IEDoubleAllTilesInCol. A Vertical tile sweeps its column through
			// IEDoubleAllTilesInARow.
			if (currentPathRequest.effectType == HGC.LevelTileTypeCombo.Horizontal)
			{
				shakingParent.Shake(false, true);
				BelviriaResource.core.PlaySE(verticalHorizontalSfx);
				// Impact : Ok
				StartCoroutine(IEDoubleAllTilesInCol(currentPathRequest.row, currentPathRequest.col));
			}
			else if (currentPathRequest.effectType == HGC.LevelTileTypeCombo.Vertical)
			{
				shakingParent.Shake(true, false);
				BelviriaResource.core.PlaySE(verticalHorizontalSfx);
				// Impact : Ok
				StartCoroutine(IEDoubleAllTilesInARow(currentPathRequest.row, currentPathRequest.col));
			}
			else if (currentPathRequest.effectType == HGC.LevelTileTypeCombo.Cross)
			{
				shakingParent.Shake(false, false);
				BelviriaResource.core.PlaySE(crossSfx);
				// Impact : Ok
				DoubleAllTilesInCross(currentPathRequest.row, currentPathRequest.col);
			}
			else if (currentPathRequest.effectType == HGC.LevelTileTypeCombo.Hammer)
			{
				// The hammer has no coroutine of its own here. The spawned animation calls
				// HammerAnimDone, which starts the neighbour sweep. The animation is placed 1.01
				// right of and 1 above the cell centre.
				BelviriaResource.core.PlaySE(hammerLaunchSfx);
				var hEffect = battlePool.Spawn(this.hammerEffect.transform).GetComponent<BelviriaEffectAnimation>();
				hEffect.AddCallback(this.HammerAnimDone);
				var pos = GridToWorld(currentPathRequest.row, currentPathRequest.col);
				pos.x += 1.01f;
				pos.y += 1;
				hEffect.transform.position = pos;
			}
			else if (currentPathRequest.effectType == HGC.LevelTileTypeCombo.Star)
			{
				shakingParent.Shake(false, false);
				BelviriaResource.core.PlaySE(trailLaunchSfx);
				// Impact : Ok
				StartCoroutine(IEStarTileEffect(currentPathRequest.row, currentPathRequest.col));
			}
		}
		else if (this.effectRequestQueue.Count == 0)
		{
			// Reached only when the queue is empty and no effect is in progress, because
			// FinishProcessingEffect clears isProcessingEffect before calling in. While an effect
			// runs, a call that finds the queue non-empty does nothing.
			this.IsEffectPlaying = false;
			if(this.IsGamePlaying)
			{
				this.SpawnTileAfterCombination();

				// Obstacle goals are finished here. Tile goals finish through AnimToUIFinish once
				// the collected tile lands.
				if (this.currentLevelData.goalData.goalType != HGC.GoalType.CollectDiamonds && 
					this.currentLevelData.goalData.goalType != HGC.GoalType.Score2048 &&
					this.GoalObjectivePointRemaining <= 0)
				{
					this.GameFinish();
				}
			}
			else if(this.IsWinTileBonusCompleted)
			{
				StopCoroutine(_IEEffectFinishShowingGameOverDelay());
				// After the bonus, each empty-queue pass waits 0.6 s and then fires the first
				// remaining special tile. That refills the queue and leads back here. When no
				// special tile remains, the PostGame passive skills run and their callback shows
				// the solved menu.
				StartCoroutine(_IEEffectFinishShowingGameOverDelay());
			}
		}
	}

	private IEnumerator _IEEffectFinishShowingGameOverDelay()
	{
		yield return new WaitForSeconds(0.6f);
		if (!this.FindAndExecuteAnySpecialTile())
		{
			this.skill2048Mgr.InitializePassiveSkills(HGC.Skill2048Time.PostGame, this.ShowSolvedGameOverMenu);
		}
	}

	public void ShowSolvedGameOverMenu()
	{
		this.gameMgr.ShowGameOverMenu(HGC.GameEndType.SOLVED);
	}

	/// <summary>
	/// Callback of the hammer animation. The smash effect and the 3×3 sweep use the cell of
	/// currentPathRequest, which is still the hammer's request because no other effect starts
	/// before FinishProcessingEffect.
	/// </summary>
	private void HammerAnimDone()
	{
		shakingParent.Shake(false, false);
		BelviriaResource.core.PlaySE(hammerSfx);
		var effect = battlePool.Spawn(this.hammerSmashEffect);
		effect.position = GridToWorld(currentPathRequest.row, currentPathRequest.col);
		// Impact : Ok
		StartCoroutine(IEDoubleAllTilesNeighbours(currentPathRequest.row, currentPathRequest.col));
	}

	/// <summary>
	/// Every effect path must call this when it ends; otherwise the queue stalls and
	/// IsEffectPlaying keeps input blocked.
	/// </summary>
	public void FinishProcessingEffect()
	{
		this.isProcessingEffect = false;
		this.TryProcessNextEffect();
	}

	private void Update()
	{
		if(this.IsEnableMove())
			this.UpdateMovement();
	}

	/// <summary>
	/// Clears the slot named by the tile's own row and col, so those must be current when this is
	/// called.
	/// </summary>
	public void DestroyTile(Belviria2048Tile tile)
	{
		if (battlePool.IsSpawned(tile.transform))
		{
			battlePool.Despawn(tile.transform);
		}
		this.tiles[tile.row][tile.col] = null;
	}

	/// <summary>
	/// Despawns the obstacle and unlinks it from wherever it is held: the cell's list for free
	/// obstacles, or the owning tile's list for embedded ones, found through the obstacle's row and
	/// col. Embedded obstacles are also unparented from the tile. Each call advances the daily
	/// obstacle achievement by 1.
	/// </summary>
	public void DestroyObstacle(Belviria2048Obstacle obstacle)
	{
		if (battlePool.IsSpawned(obstacle.transform))
		{
			battlePool.Despawn(obstacle.transform);
		}
		if (!obstacle.IsEmbededWithTile)
		{
			if (this.obstacles[obstacle.row][obstacle.col].obstacle.Contains(obstacle))
				this.obstacles[obstacle.row][obstacle.col].obstacle.Remove(obstacle);
		}
		else
		{
			var embedded = this.tiles[obstacle.row][obstacle.col];
			if (embedded != null)
			{
				obstacle.transform.SetParent(null, false);
				if (embedded.obstacle.Contains(obstacle))
					embedded.obstacle.Remove(obstacle);
			}
			else
			{
				Debug.LogError("Failed to remove embeded tile obstacle !!");
			}
		}
		savPlayer.ProgressAchievement("acv_daily_obstacle", 1); // Update Achievement
	}

	#region Touch Controller

	/// <summary>
	/// Records the touch start in world space; swipe distance is measured from this point.
	/// </summary>
	private void InitializeMovement(int index = 0)
	{
		this.touchData[index].startTouchPos = Camera.main.ScreenToWorldPoint(this.touchData[index].curTouchPos);
		this.touchData[index].stanbyOnBegin = true;
		this.touchData[index].lastPosition = (Vector2)this.touchData[index].curTouchPos;
		this.touchData[index].swipeVelocity = Vector2.zero;
		this.touchData[index].IsSwiping = true;
	}

	/// <summary>
	/// Maps the Atan2 angle (radians, 0 pointing right, counter-clockwise positive) to a direction,
	/// with boundaries at ±0.785 (45°) and ±2.355 (135°). For example, a swipe at 0.5 rad is Right,
	/// 1.7 is Up, -1.7 is Down and 3.0 is Left. The IsSwiping check makes it act once per touch.
	/// </summary>
	private void StopMovement(int index, float radians)
	{
		if (!this.touchData[index].IsSwiping)
		{
			return;
		}
		this.touchData[index].stanbyOnBegin = false;
		this.touchData[index].IsSwiping = false;
		if (radians >= 0.785f && radians < 2.355f)
		{
			this.Move(HGC.LevelMovementDirection.Up);
		}
		else if (radians < 0.785f && radians >= -0.785f)
		{
			this.Move(HGC.LevelMovementDirection.Right);
			// Tutorial steps advance in order: a right swipe after Tutorial05 fires Tutorial06,
			// and a left swipe after Tutorial06 fires Tutorial07.
			if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial05"))
				BelviriaMenuEvents.core.ExecuteEvent("Tutorial06");
		}
		else if (radians < -0.785f && radians >= -2.355f)
		{
			this.Move(HGC.LevelMovementDirection.Down);
		}
		else if (radians >= 2.355f || radians < -2.355f)
		{
			this.Move(HGC.LevelMovementDirection.Left);
			if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial06"))
				BelviriaMenuEvents.core.ExecuteEvent("Tutorial07");
		}
	}

	private bool IsTouchActionAlreadyExist(int actionID)
	{
		for (int touchIndex = 0; touchIndex < 1; touchIndex++)
		{
			if (this.touchData[touchIndex].touchID == actionID)
			{
				return true;
			}
		}
		return false;
	}

	private void ResetMovemement()
	{
		for (int i = 0; i < MAX_TOUCH; i++)
		{
			touchData[i].stanbyOnBegin = false;
			touchData[i].IsSwiping = false;
		}
	}

	/// <summary>
	/// Reads only finger 0 and ignores touches over UI. Distance is the sum of the absolute x and y
	/// offsets in world units. Once it reaches swipeDistance the swipe resolves: dx 0.8 and dy -0.4
	/// give 1.2 and an angle of about -0.46 rad, which is a Right move.
	/// </summary>
	private void UpdateMovement()
	{
		int pointerId = 0;
		if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(pointerId))
		{
			return;
		}

		int touchCount = Input.touchCount;
		if (touchCount > 0)
		{
			for (int touchIndex = 0; touchIndex < touchCount; touchIndex++)
			{
				if (touchIndex >= MAX_TOUCH)
				{
					continue;
				}
				Touch touch = Input.GetTouch(touchIndex);
				int _fingerId = touch.fingerId;
				if (touch.fingerId >= MAX_TOUCH)
				{
					continue;
				}
				this.touchData[touch.fingerId].curTouchPos = touch.position;
				if (touch.phase == TouchPhase.Began)
				{
					this.InitializeMovement(touch.fingerId);
				}
				if (touch.phase == TouchPhase.Moved)
				{
					touchData[_fingerId].stanbyOnBegin = false;
				}
				if (this.touchData[_fingerId].IsSwiping)
				{
					this.touchData[_fingerId].lastPosition = touch.position;
					Vector3 pos = Camera.main.ScreenToWorldPoint(touch.position);
					float dx = pos.x - this.touchData[_fingerId].startTouchPos.x;
					float dy = pos.y - this.touchData[_fingerId].startTouchPos.y;
					float absx = (dx <= 0f) ? (-dx) : dx;
					float absy = (dy <= 0f) ? (-dy) : dy;
					float dist = absx + absy;
					if (dist >= swipeDistance)
					{
						float radians = Mathf.Atan2(dy, dx);
						this.StopMovement(touch.fingerId, radians);
					}
				}
			}
		}
	}
	#endregion Touch Controller

	#region Movement

	readonly Vector3 zeroVector = Vector3.zero;

	private float swipeThreshold = 7f;

	/// <summary>
	/// Manhattan distance in world units a finger must travel before a swipe fires.
	/// </summary>
	private float swipeDistance = 1.1f;

	/// <summary>
	/// Step per slide: x is the column change and y the row change. Row numbers grow downward, so
	/// Up is y -1.
	/// </summary>
	private Vector2 movementFactor = Vector2.zero;

	/// <summary>
	/// Animations collected during Move and started only after every tile is resolved, so the board
	/// arrays are final before any tween callback runs.
	/// </summary>
	private List<Belviria2048TileMovementList> movementList = new List<Belviria2048TileMovementList>();

	/// <summary>
	/// Resolves the whole swipe on the arrays first, then starts the tweens. Tiles are visited from
	/// the leading edge backward. Each slides until the next cell is outside the board, blocked,
	/// walled, occupied or a hole, then merges into an equal or rainbow neighbour that has not
	/// merged this swipe, or stops. Example: row [2,2,4,_] swiped Left. The first 2 stays; the
	/// second merges into it, making a 4 flagged WasJustCombined; the old 4 slides up to it but
	/// cannot merge. The result is [4,4,_,_].
	/// </summary>
	public void Move(HGC.LevelMovementDirection movement)
	{
		if (this.CurrentMoveRemaining <= 0)
		{
			return;
		}

		// If Move Success
		var IsMoveSucceed = false;

		// Number of merges in this swipe. Three or more request a star tile through ChainCombo.
		int totalCombination = 0;

		this.IsTileCombinationFound = false;
		this.IsSpecialTileCombinationFound = false;

		// Get Tiles And Move
		this.movementList.Clear();

		this.ResetRowNumberValues();
		this.ResetColNumberValues();

		lastMovementDirection = movement;

		movementFactor = Vector2.zero;
		// Right and Down reverse the visit order, so tiles nearest the destination edge are
		// handled before the ones behind them.
		switch (movement)
		{
			case HGC.LevelMovementDirection.Up:
				movementFactor.y = -1;
				break;

			case HGC.LevelMovementDirection.Left:
				movementFactor.x = -1;
				break;

			case HGC.LevelMovementDirection.Right:
				movementFactor.x = 1;
				System.Array.Reverse(this.colNumbers);
				break;

			case HGC.LevelMovementDirection.Down:
				movementFactor.y = 1;
				System.Array.Reverse(this.rowNumbers);
				break;
		}

		for (int _row = 0; _row < this.totalRow; _row++)
		{
			for (int _col = 0; _col < this.totalColumn; _col++)
			{
				var row = rowNumbers[_row];
				var col = colNumbers[_col];
				var tile = this.tiles[row][col];
				var obstacle = this.obstacles[row][col];

				if (tile != null)
				{
					// Clears the previous swipe's merge flag when a cell is visited. A tile merged
					// in this swipe lands in a cell already visited, so it keeps its flag for the
					// rest of the scan.
					tile.WasJustCombined = false;
				}
				// Tiles on a wall facing the travel direction, or on an immovable trap, stay where
				// they are.
				if (obstacle != null && obstacle.HasWallOrTrap(movement))
				{
					continue;
				}
				if (tile == null || this.grids[row][col] == 0)
				{
					// Empty Tile
					continue;
				}
				var curRow = row;
				var curCol = col;
				var nextRow = row;
				var nextCol = col;

				bool isInside = false;
				bool IsPlacable = false;
				bool IsNoWall = false;
				
				var totalLoop = 0;
				// Steps one cell at a time. The first step skips the wall check, because
				// HasWallOrTrap already cleared the start cell; later steps require the cell being
				// left to have no wall on its travel side. The loop condition tests isInside
				// first, so the arrays are never indexed off the board. On exit, curRow and curCol
				// are the last free cell, and nextRow and nextCol the blocker.
				do
				{
					curRow = nextRow;
					nextRow = curRow + (int)movementFactor.y;
					curCol = nextCol;
					nextCol = curCol + (int)movementFactor.x;
					isInside = this.IsInArea(nextRow, nextCol);
					IsPlacable = this.IsPlacableAndThereIsNoWall(nextRow, nextCol, movement);
					if (totalLoop != 0)
					{
						IsNoWall = !this.obstacles[curRow][curCol].HasWall(movement);
					}
					else
					{
						IsNoWall = true;
					}
					totalLoop++;
					
				} while (isInside && IsPlacable && IsNoWall && this.tiles[nextRow][nextCol] == null && this.grids[nextRow][nextCol] == 1);

				// Check whether can combine or not
				var canCheckMove = true;
				var IsCombine = true;

				if (isInside)
				{
					if (IsPlacable)
					{
						if (IsNoWall == true)
						{
							if (this.tiles[nextRow][nextCol] != null)
							{
								if (!this.tiles[nextRow][nextCol].WasJustCombined)
								{
									// Equal values merge, and a rainbow tile on either side merges
									// with any value.
									if (this.tiles[nextRow][nextCol].TileValue == this.tiles[row][col].TileValue || 
										this.tiles[nextRow][nextCol].IsRainbowTile || this.tiles[row][col].IsRainbowTile)
									{
										if (this.tiles[row][col].IsPlacableByTile() && this.tiles[nextRow][nextCol].IsPlacableByTile())
										{
											// Stops a tile from merging with itself when the slide
											// loop never advanced.
											if (row != nextRow || col != nextCol)
											{
												// Combine
												var combined = this.tiles[nextRow][nextCol];
												int tileValue = 0;
												// Rainbow merges double the larger value, so a
												// rainbow 8 and a 2 make 16. Plain merges double the
												// target. Both are capped at 2048.
												if (combined.IsRainbowTile || this.tiles[row][col].IsRainbowTile)
												{
													tileValue = Mathf.Max(combined.TileValue, this.tiles[row][col].TileValue) * 2;
												}
												else
												{
													tileValue = combined.TileValue * 2;
												}
												if (tileValue > 2048)
												{
													tileValue = 2048;
												}
												HGC.LevelTileTypeCombo tileType = HGC.LevelTileTypeCombo.Normal;
												// The new tile is a Diamond if either tile was one.
												// Every other special type becomes Normal on the new
												// tile, and its effect is queued later by
												// MoveAndCombineComplete.
												if (tile.tileType == HGC.LevelTileTypeCombo.Diamond || combined.tileType == HGC.LevelTileTypeCombo.Diamond)
												{
													tileType = HGC.LevelTileTypeCombo.Diamond;
												}
												var newTile = this.GetTile(tileValue, (int)tileType);
												newTile.TileValue = tileValue;
												newTile.WasJustCombined = true;
												newTile.row = nextRow;
												newTile.col = nextCol;
												newTile.transform.position = GridToWorld(newTile.row, newTile.col);
												// The merged tile enters the array right away but
												// starts at scale zero. It is revealed after the two
												// source tiles reach it.
												newTile.transform.localScale = this.zeroVector;

												this.tiles[row][col] = null;
												this.tiles[nextRow][nextCol] = newTile;

												IsMoveSucceed = true;
												IsCombine = false;
												totalCombination++;
												this.IsTileCombinationFound = true;
												this.IsMoving = true;

												var movement2 = new Belviria2048TileMovementList(tile, combined, newTile);
												this.movementList.Add(movement2);


												// A merge involving a special type or a star marks
												// the swipe, so the spawn waits for the effect queue
												// instead.
												if (((tile.tileType != HGC.LevelTileTypeCombo.Normal && tile.tileType != HGC.LevelTileTypeCombo.Diamond) ||
													(combined.tileType != HGC.LevelTileTypeCombo.Normal && combined.tileType != HGC.LevelTileTypeCombo.Diamond) ||
													(tile.IsStarTile || combined.IsStarTile)))
												{
													this.IsSpecialTileCombinationFound = true;
												}

												// FIX for Damage Twice
												var totalObstacle = tile.obstacle.Count;
												// Embedded obstacles travel with their tile, so
												// their row and col move to the destination;
												// otherwise damage and DestroyObstacle would look
												// them up at the old cell.
												for (int i = totalObstacle - 1; i >= 0; i--)
												{
													tile.obstacle[i].row = nextRow;
													tile.obstacle[i].col = nextCol;
												}

												// End FIX

												canCheckMove = false;
											}
										}
									}
								}
							}
						}
					}
				}

				{
					// ResetCombineComboCount runs on every tile that did not merge this swipe, so
					// only consecutive merges build the count that grants a hammer.
					if (canCheckMove)
					{
						tile.ResetCombineComboCount();
					}
					// A tile that did not merge moves to the last free cell, if that differs from
					// where it started.
					if (IsCombine)
					{
						if (IsInArea(curRow, curCol))
						{
							if (row != curRow || col != curCol)
							{
								tile.row = curRow;
								tile.col = curCol;
								this.tiles[row][col] = null;
								this.tiles[curRow][curCol] = tile;

								IsMoveSucceed = true;

								this.IsMoving = true;

								// Setup Animation
								var movement3 = new Belviria2048TileMovementList(tile, GridToWorld(curRow, curCol));
								this.movementList.Add(movement3);

								// Fix : Damage Twice
								var totalObstacle = tile.obstacle.Count;
								for (int i = totalObstacle - 1; i >= 0; i--)
								{
									tile.obstacle[i].row = curRow;
									tile.obstacle[i].col = curCol;
								}
								// End Fix
							}
						}
					}
				}
				
			}
		}
		
		// Result
		if (IsMoveSucceed)
		{
			// Arms the single post-swipe spawn. Which callback consumes it depends on whether any
			// merge happened.
			this.IsSpawnNewTileAfterMove = true;
			BelviriaResource.core.PlaySE(swipeSfx);
			if (!this.IsFreezingMovementReduction)
			{
				this.CurrentMoveRemaining--;
			}
			UpdateMoveVisual();
			var movementCount = movementList.Count;
			for(int i = 0; i < movementCount; i++)
			{
				var movement2 = movementList[i];
				
				if (movement2.IsCombination)
				{
					movement2.tile.MoveToCombine(movement2.targetTile, movement2.newTile, this.MoveAndCombineComplete);
				}
				else
				{
					movement2.tile.MoveTo(movement2.targetPosition, this.MoveComplete);
				}
				movement2 = null;
				movementList[i] = null;
			}
		}
		else
		{
			// No Move Prependings
			BelviriaResource.core.PlaySE(swipeFailedSfx);
			// The swipe moved nothing. If some empty, placable cell without a breakable obstacle
			// exists, the preview tile is placed anyway and a new one cached, and no move is used
			// up. Otherwise the board is checked for any legal merge and declared stuck if there
			// is none.
			for (int _row2 = 0; _row2 < this.totalRow; _row2++)
			{
				for (int _col2 = 0; _col2 < this.totalColumn; _col2++)
				{
					if (tiles[_row2][_col2] == null && grids[_row2][_col2] == 1 && !this.obstacles[_row2][_col2].IsBreakable() && this.obstacles[_row2][_col2].IsPlacableByTile())
					{
						IsMoveSucceed = true;
						Debug.Log("Can moving but there is no moving tile!");
						this.SpawnCacheTile(-1, -1);
						this.SpawnRandomTile(true, HGC.LevelTileTypeCombo.Normal, -1);
						break;
					}
				}
				if (IsMoveSucceed)
				{
					break;
				}
			}
			if(!IsMoveSucceed)
			{
				IsMoveSucceed = this.IsThereAnyTileThatCanMove();
				Debug.Log("Wapek ki mbuls : " + IsMoveSucceed);
			}
			if (!IsMoveSucceed)
			{
				// The Field Is Stuck / No More Move
				this.Stuck();
			}
		}

		// Combos grow only across swipes that merge. A swipe without a merge resets the chain and
		// the once-per-chain special grants.
		if (totalCombination > 0)
		{
			this.ChainCombo(totalCombination);
		}
		else
		{
			this.ComboBreak();
		}
	}

	/// <summary>
	/// True if some playable empty cell could take a tile, or if some tile has an equal-valued
	/// orthogonal neighbour with no wall on either side of the shared edge and both tiles and both
	/// cells placable. It looks only at direct neighbours and does not simulate sliding.
	/// </summary>
	public bool IsThereAnyTileThatCanMove()
	{
		var IsThereAnyPossibleMove = false;
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				// Moveable but there is no tile
				if (tiles[row][col] == null && grids[row][col] == 1 && !this.obstacles[row][col].IsBreakable() && this.obstacles[row][col].IsPlacableByTile())
				{
					IsThereAnyPossibleMove = true;
					break;
				}
				
				// Iterates over every value of the direction enum. The switch maps each value to a
				// one-cell offset, with the row offset carried in y.
				var movementCheckerCount = System.Enum.GetValues(typeof(HGC.LevelMovementDirection)).Length;
				Vector2 movementFactor = Vector2.zero;
				HGC.LevelMovementDirection direction = HGC.LevelMovementDirection.Down;
				for (int i = 0; i < movementCheckerCount; i++)
				{
					switch(i)
					{
						case (int)HGC.LevelMovementDirection.Up:
							movementFactor = -Vector2.up;
							direction = HGC.LevelMovementDirection.Up;
							break;

						case (int)HGC.LevelMovementDirection.Down:
							movementFactor = Vector2.up;
							direction = HGC.LevelMovementDirection.Down;
							break;

						case (int)HGC.LevelMovementDirection.Right:
							movementFactor = Vector2.right;
							direction = HGC.LevelMovementDirection.Right;
							break;

						case (int)HGC.LevelMovementDirection.Left:
							movementFactor = -Vector2.right;
							direction = HGC.LevelMovementDirection.Left;
							break;
					}

					var nextRow = (int)movementFactor.y;
					var nextCol = (int)movementFactor.x;
					
					if (this.IsInArea(nextRow + row, nextCol + col) && 
						tiles[row][col] != null &&
						tiles[nextRow + row][nextCol + col] != null &&
						tiles[row][col].TileValue == tiles[nextRow + row][nextCol + col].TileValue &&
						!this.obstacles[row][col].HasWall(direction) &&
						!this.IsThereIsWall(nextRow + row, nextCol + col, direction) &&
						tiles[row][col].IsPlacableByTile() &&
						tiles[nextRow+row][nextCol+col].IsPlacableByTile() &&
						this.obstacles[row][col].IsPlacableByTile() &&
						this.obstacles[nextRow + row][nextCol + col].IsPlacableByTile())
					{
						if(!this.obstacles[row][col].HasTrap() || !this.obstacles[nextRow + row][nextCol + col].HasTrap())
						{
							IsThereAnyPossibleMove = true;
							break;
						}
					}
				}
			}
			if (IsThereAnyPossibleMove)
			{
				break;
			}
		}

		return IsThereAnyPossibleMove;
	}

	#endregion Movement

	#region Turn Controller
	
	/// <summary>
	/// Called after each swipe's spawn. Regenerating obstacles update first, so the end checks see
	/// the regenerated board. If a goal tile is still flying to the UI, the checks are left to
	/// AnimToUIFinish.
	/// </summary>
	public void TurnFinished()
	{
		if (this.IsGamePlaying)
		{
			// Check Obstacle : Dynamic Obstacle Regeneration
			for (int row = 0; row < this.totalRow; row++)
			{
				for(int col = 0; col < this.totalColumn; col++)
				{
					var obstacle = this.obstacles[row][col];
					if (obstacle != null)
					{
						int total = obstacle.obstacle.Count;
						for (int i = 0; i < total; i++)
						{
							if (obstacle.obstacle[i].IsRegenerate)
							{
								obstacle.obstacle[i].Renegerate();
							}
						}
					}
				}
			}
			
			if (!this.isTileAnimatingToUI)
			{
				if (this.CurrentMoveRemaining <= 0)
				{
					this.NoMoreMove();
				}
				else if (!this.IsThereAnyTileThatCanMove())
				{
					// The Field Is Stuck / No More Move
					this.Stuck();
				}
			}
			
		}
	}

	/// <summary>
	/// A timed-out level still counts as solved when no goal points remain.
	/// </summary>
	public void TimesUp()
	{
		if (this.GoalObjectivePointRemaining > 0)
		{
			this.GameOver(HGC.GameEndType.TIMES_UP);
		}
		else
		{
			this.GameFinish();
		}
	}

	public void NoMoreMove()
	{
		if (this.GoalObjectivePointRemaining > 0)
		{
			this.GameOver(HGC.GameEndType.OUT_OF_MOVES);
		}
		else
		{
			this.GameFinish();
		}
	}

	public void GiveUp()
	{
		this.GameOver(HGC.GameEndType.GIVE_UP);
	}
	
	/// <summary>
	/// The first stuck state with moves left runs the GameStuck passive skills, which may change
	/// the board, and checks again in their callback. After that, or with no moves left, the check
	/// runs at once.
	/// </summary>
	public void Stuck()
	{
		if (this.CurrentMoveRemaining > 0 && !this.passiveSkillAtStuckTriggered)
		{
			this.passiveSkillAtStuckTriggered = true;
			this.skill2048Mgr.InitializePassiveSkills(HGC.Skill2048Time.GameStuck, this.PassiveSkillGameStuckFinish);
		}
		else
		{
			this.PassiveSkillGameStuckFinish();
		}
	}

	/// <summary>
	/// Game over needs both a stuck board and goal points remaining. With goals at exactly 0 the
	/// level finishes; in any other case play continues.
	/// </summary>
	private void PassiveSkillGameStuckFinish()
	{
		if (!this.IsThereAnyTileThatCanMove() && this.GoalObjectivePointRemaining > 0)
		{
			this.GameOver(HGC.GameEndType.STUCK);
		}
		else if (this.GoalObjectivePointRemaining == 0)
		{
			this.GameFinish();
		}
	}

	public void GameOver(HGC.GameEndType gameOverType)
	{
		this.gameMgr.GameOver(gameOverType);
	}

	/// <summary>
	/// Does nothing while effects are queued. The end-of-queue check in TryProcessNextEffect and
	/// the 2-second poll call it again later.
	/// </summary>
	public void GameFinish()
	{
		if(this.effectRequestQueue.Count == 0)
			this.gameMgr.GameOver(HGC.GameEndType.SOLVED);
	}

	/// <summary>
	/// Runs for each tile that only slid. The first call after a swipe without merges clears the
	/// flag, places the preview, caches a new one and finishes the turn; later calls for the same
	/// swipe find the flag already cleared. After a merging swipe it does nothing, leaving the
	/// spawn to the merge path.
	/// </summary>
	public void MoveComplete()
	{
		if (this.IsSpawnNewTileAfterMove && !this.IsTileCombinationFound)
		{
			this.IsSpawnNewTileAfterMove = false;
			this.IsMoving = false;
			// Spawn New Tile
			this.SpawnCacheTile();
			this.SpawnRandomTile(true, HGC.LevelTileTypeCombo.Normal, -1);
			this.TurnFinished();
		}

	}

	/// <summary>
	/// Pause between the steps of line effects, and before star trails launch.
	/// </summary>
	readonly WaitForSeconds tileComboDelay = new WaitForSeconds(0.1f);

	/// <summary>
	/// Turns the line effect 90° about z for horizontal sweeps.
	/// </summary>
	private Vector3 rotation90 = new Vector3(0, 0, 90); 

	/// <summary>
	/// Waits 0.1 s, then sends a trail to every other placable non-diamond tile that holds the
	/// smallest value on the board. Each trail doubles its target on arrival in
	/// StarTileEffectFinish. For example, values 2, 2, 4 and 8 send two trails, one to each 2.
	/// After 0.7 s, the trail duration, the effect finishes.
	/// </summary>
	public IEnumerator IEStarTileEffect(int fromRow, int fromCol)
	{
		bool delayed = false;
		var effectPos = GridToWorld(fromRow, fromCol);
		var curTile = this.tiles[fromRow][fromCol];
		yield return tileComboDelay;
		if (this.IsInArea(fromRow, fromCol) && curTile != null)
		{
			// Starts above the 2048 cap, so the first candidate replaces it. If no candidate
			// exists, no trail is sent.
			int minSpawnValue = 9999;
			for (int row = 0; row < this.totalRow; row++)
			{
				for (int col = 0; col < this.totalColumn; col++)
				{
					if (grids[row][col] == 0)
					{
						continue;
					}

					if (row == fromRow && col == fromCol)
					{
						continue;
					}

					var tile = tiles[row][col];
					if(tile != null && tile.IsPlacableByTile() && this.obstacles[row][col].IsPlacableByTile() && tile.TileValue < minSpawnValue)
					{
						minSpawnValue = tile.TileValue;
					}
				}
			}
			for (int row = 0; row < this.totalRow; row++)
			{
				for (int col = 0; col < this.totalColumn; col++)
				{
					if (grids[row][col] == 0)
					{
						continue;
					}
					if(row == fromRow && col == fromCol)
					{
						continue;
					}
					var tile = tiles[row][col];
					// Fix : Bad Bonus
					if (tile != null && tile.IsPlacableByTile() && this.obstacles[row][col].IsPlacableByTile() && tile.TileValue <= minSpawnValue && tile.tileType != HGC.LevelTileTypeCombo.Diamond)
					{
						var trail = battlePool.Spawn(this.trailEffect).GetComponent<BelviriaSoulStrikeEffect>();
						trail.transform.position = effectPos;
						trail.SetPositions(4f, -0.8f, tile.transform, null, false);
						trail.Animate(0.7f, 0, this.StarTileEffectFinish);
					}

				}
			}		
		}

		yield return new WaitForSeconds(0.7f);
		BelviriaResource.core.PlaySE(this.trailLaunchDoneSfx);
		shakingParent.Shake(false, false);
		if (delayed)
		{
			yield return tileComboDelay;
		}
		
		FinishProcessingEffect();
	}

	/// <summary>
	/// Runs for each trail as it arrives. A special target queues its own effect unless its cell is
	/// already queued, then it is replaced by a doubled tile of the same type. That scores 60 times
	/// the new value on top of the 10 times SpawnTileFromEffect adds, so a 4 becoming 8 adds 560.
	/// Obstacles on the cell take 1 damage each, from the top of the stack, until a mortal
	/// breakable-in-place obstacle has been hit.
	/// </summary>
	private void StarTileEffectFinish(Transform trail, Transform target)
	{
		if (battlePool.IsSpawned(trail))
		{
			battlePool.Despawn(trail);
		}
		var tile = target.GetComponent<Belviria2048Tile>();
		var value = tile.TileValue * 2;
		if (!this.IsSpecialEffectHasBeenRequested(tile))
		{
			this.CheckAndExecuteSpecialCombination(tile, tile);
		}
		// SpawnTileFromEffect overwrites the array slot, so the old tile is only despawned and not
		// cleared with DestroyTile.
		var newTile = this.SpawnTileFromEffect(tile.row, tile.col, value, tile.tileType);
		currentScore += newTile.TileValue * 60;
		gameplayUI.SetScore(currentScore);
		var vfx = battlePool.Spawn(tileCombineEffect);
		vfx.position = tile.transform.position;
		if (battlePool.IsSpawned(tile.transform))
		{
			battlePool.Despawn(tile.transform);
		}

		// Obstacle Damage
		var obs = obstacles[tile.row][tile.col];
		// Obstacle Damage : Inside
		bool IsGoalObtained = false;
		if (obs != null)
		{
			var totalObstacle = obs.obstacle.Count;
			if (totalObstacle > 0)
			{
				for (int i = totalObstacle - 1; i >= 0; i--)
				{
					var curObs = obs.obstacle[i];
					BelviriaResource.core.PlaySE(curObs.damageSfx);
					curObs.GetDamage(1);
					if (curObs.IsBreakableInPlace)
					{
						if (!curObs.IsImmortal)
						{
							this.CheckGoal(curObs);
							IsGoalObtained = true;
						}
						
						if (curObs.IsSpreadingWhileDamaged)
						{
							this.SpreadObstacle(curObs);
						}
					}
					if (IsGoalObtained)
					{
						IsGoalObtained = false;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sweeps the source tile's column outward one step at a time, above and below together. Each
	/// placable non-diamond tile is doubled, and obstacles are damaged with vertical-only
	/// spreading; diamond tiles stay unchanged and show the guard text. A 0.1 s pause follows each
	/// step that hit something. A doubled tile earns 10 times its new value here plus 10 times in
	/// SpawnTileFromEffect, so a 4 turned into 8 adds 160.
	/// </summary>
	public IEnumerator IEDoubleAllTilesInARow(int fromRow, int fromCol)
	{
		int nextRow = fromRow + 1;
		int prevRow = fromRow - 1;

		bool delayed = false;

		var effectPos = GridToWorld(fromRow, fromCol);
		var vfx = battlePool.Spawn(this.verticalHorizontalVfx);
		vfx.eulerAngles = zeroVector;
		vfx.position = effectPos;

		yield return tileComboDelay;
		// Continues until both directions have passed the board edge. With the source in row 0 of
		// 6 rows, the steps cover rows 1 to 5 below and nothing above.
		do
		{
			delayed = false;
			if (this.IsInArea(nextRow, fromCol))
			{
				var tile = tiles[nextRow][fromCol];
				// Fix : Bad Bomb
				if (tile != null && tile.IsPlacableByTile() && this.obstacles[nextRow][fromCol].IsPlacableByTile())
				{
					effectPos = GridToWorld(nextRow, fromCol);
					// Fix : Guard
					if (tile.tileType != HGC.LevelTileTypeCombo.Diamond)
					{
						var value = tile.TileValue * 2;
						if (!this.IsSpecialEffectHasBeenRequested(tile))
						{
							this.CheckAndExecuteSpecialCombination(tile, tile);
						}
						var newTile = this.SpawnTileFromEffect(nextRow, fromCol, value, tile.tileType);
						vfx = battlePool.Spawn(tileCombineEffect);
						vfx.position = effectPos;
						currentScore += newTile.TileValue * 10;
						gameplayUI.SetScore(currentScore);

						//Impact
						newTile.AnimateImpact(new Vector3(0f, -0.5f, 0f));
						if (battlePool.IsSpawned(tile.transform))
						{
							battlePool.Despawn(tile.transform);
						}
					}
					else
					{
						vfx = battlePool.Spawn(guardFloatingTextEffect);
						vfx.position = effectPos;
					}
					delayed = true;
				}
				if (CheckAndDamageObstacle(nextRow, fromCol, 1, true, HGC.ObstacleSpreadMode.VerticalOnly))
				{
					delayed = true;
				}
			}
			if (this.IsInArea(prevRow, fromCol))
			{
				var tile = tiles[prevRow][fromCol];
				// Fix : Bad Bomb
				if (tile != null && tile.IsPlacableByTile() && this.obstacles[prevRow][fromCol].IsPlacableByTile())
				{
					effectPos = GridToWorld(prevRow, fromCol);
					// Fix : Guard
					if (tile.tileType != HGC.LevelTileTypeCombo.Diamond)
					{
						var value = tile.TileValue * 2;
						if (!this.IsSpecialEffectHasBeenRequested(tile))
						{
							this.CheckAndExecuteSpecialCombination(tile, tile);
						}
						var newTile = this.SpawnTileFromEffect(prevRow, fromCol, value, tile.tileType);
						vfx = battlePool.Spawn(tileCombineEffect);
						vfx.position = effectPos;
						currentScore += newTile.TileValue * 10;
						gameplayUI.SetScore(currentScore);

						//Impact
						newTile.AnimateImpact(new Vector3(0f, 0.5f, 0f));

						if (battlePool.IsSpawned(tile.transform))
						{
							battlePool.Despawn(tile.transform);
						}
					}
					else
					{
						vfx = battlePool.Spawn(guardFloatingTextEffect);
						vfx.position = effectPos;
					}
					delayed = true;
				}
				if (CheckAndDamageObstacle(prevRow, fromCol, 1, true, HGC.ObstacleSpreadMode.VerticalOnly))
				{
					delayed = true;
				}
			}
			nextRow++;
			prevRow--;

			if (delayed)
			{
				yield return tileComboDelay;
			}


		} while (nextRow < this.totalRow || prevRow >= 0);
		
		// In a cross, this sweep and the row sweep both end here. Only the second to finish calls
		// FinishProcessingEffect, and it also resets the cross state.
		var execute = false;
		if (this.IsCrossCombinationDetected)
		{
			crossActionCount++;
			if(crossActionCount == 2)
			{
				execute = true;
				this.crossActionCount = 0;
				this.IsCrossCombinationDetected = false;
			}
		}
		else
		{
			execute = true;
		}

		if (execute)
		{
			if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial11"))
				BelviriaMenuEvents.core.ExecuteEvent("Tutorial12");

			FinishProcessingEffect();
		}
	}

	/// <summary>
	/// Mirror of the column sweep, run along the source tile's row, left and right together. It
	/// uses horizontal-only spreading and turns the effect 90°.
	/// </summary>
	public IEnumerator IEDoubleAllTilesInCol(int fromRow, int fromCol)
	{
		int nextCol = fromCol + 1;
		int prevCol = fromCol - 1;

		bool delayed = false;

		var effectPos = GridToWorld(fromRow, fromCol);
		var vfx = battlePool.Spawn(this.verticalHorizontalVfx);
		vfx.eulerAngles = this.rotation90;
		vfx.position = effectPos;

		yield return tileComboDelay;
		do
		{
			delayed = false;
			if (this.IsInArea(fromRow, nextCol))
			{
				var tile = tiles[fromRow][nextCol];
				// Fix : Bad Bomb
				if (tile != null && tile.IsPlacableByTile() && this.obstacles[fromRow][nextCol].IsPlacableByTile())
				{
					effectPos = GridToWorld(fromRow, nextCol);
					// Fix : Guard
					if (tile.tileType != HGC.LevelTileTypeCombo.Diamond)
					{
						var value = tile.TileValue * 2;
						if (!this.IsSpecialEffectHasBeenRequested(tile))
						{
							this.CheckAndExecuteSpecialCombination(tile, tile);
						}
						var newTile = this.SpawnTileFromEffect(fromRow, nextCol, value, tile.tileType);
						vfx = battlePool.Spawn(tileCombineEffect);
						vfx.position = effectPos;
						currentScore += newTile.TileValue * 10;
						gameplayUI.SetScore(currentScore);

						//Impact
						newTile.AnimateImpact(new Vector3(0.5f, 0f, 0f));

						if (battlePool.IsSpawned(tile.transform))
						{
							battlePool.Despawn(tile.transform);
						}
					}
					else
					{
						vfx = battlePool.Spawn(guardFloatingTextEffect);
						vfx.position = effectPos;
					}
					delayed = true;
				}
				if (CheckAndDamageObstacle(fromRow, nextCol, 1, true, HGC.ObstacleSpreadMode.HorizontalOnly))
				{
					delayed = true;
				}
			}
			if (this.IsInArea(fromRow, prevCol))
			{
				var tile = tiles[fromRow][prevCol];
				// Fix : Bad Bomb
				if (tile != null && tile.IsPlacableByTile() && this.obstacles[fromRow][prevCol].IsPlacableByTile())
				{
					effectPos = GridToWorld(fromRow, prevCol);
					// Fix : Guard
					if (tile.tileType != HGC.LevelTileTypeCombo.Diamond)
					{
						var value = tile.TileValue * 2;
						if (!this.IsSpecialEffectHasBeenRequested(tile))
						{
							this.CheckAndExecuteSpecialCombination(tile, tile);
						}
						var newTile = this.SpawnTileFromEffect(fromRow, prevCol, value, tile.tileType);
						vfx = battlePool.Spawn(tileCombineEffect);
						vfx.position = effectPos;
						currentScore += newTile.TileValue * 10;
						gameplayUI.SetScore(currentScore);

						//Impact
						newTile.AnimateImpact(new Vector3(-0.5f, 0f, 0f));

						if (battlePool.IsSpawned(tile.transform))
						{
							battlePool.Despawn(tile.transform);
						}
					}
					else
					{
						vfx = battlePool.Spawn(guardFloatingTextEffect);
						vfx.position = effectPos;
					}
					delayed = true;
				}
				if (CheckAndDamageObstacle(fromRow, prevCol, 1, true, HGC.ObstacleSpreadMode.HorizontalOnly))
				{
					delayed = true;
				}
			}

			nextCol++;
			prevCol--;
			if (delayed)
			{
				yield return tileComboDelay;
			}
		} while (nextCol < this.totalColumn || prevCol >= 0);

		var execute = false;
		if (this.IsCrossCombinationDetected)
		{
			crossActionCount++;
			if (crossActionCount == 2)
			{
				execute = true;
				this.crossActionCount = 0;
				this.IsCrossCombinationDetected = false;
			}
		}
		else
		{
			execute = true;
		}

		if (execute)
		{
			if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial11"))
				BelviriaMenuEvents.core.ExecuteEvent("Tutorial12");

			FinishProcessingEffect();
		}
	}

	/// <summary>
	/// Starts both sweeps at once; crossActionCount makes sure only one of them calls
	/// FinishProcessingEffect.
	/// </summary>
	public void DoubleAllTilesInCross(int fromRow, int fromCol)
	{
		this.IsCrossCombinationDetected = true;
		this.crossActionCount = 0;
		StartCoroutine(IEDoubleAllTilesInARow(fromRow, fromCol));
		StartCoroutine(IEDoubleAllTilesInCol(fromRow, fromCol));
	}

	/// <summary>
	/// Hammer sweep over the 8 surrounding cells, row by row, waiting one frame after each hit. A
	/// doubled tile scores 40 times plus 10 times its new value, so a 2 becoming 4 adds 200. Every
	/// neighbour's obstacles are also damaged, with their own spread mode.
	/// </summary>
	public IEnumerator IEDoubleAllTilesNeighbours(int fromRow, int fromCol)
	{
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (i == 0 && j == 0)
				{
					continue;
				}
				var nextRow = fromRow + i;
				var nextCol = fromCol + j;
				if (this.IsInArea(nextRow, nextCol))
				{
					var curTile = this.tiles[nextRow][nextCol];
					// Individual Tile
					// Fix : Bad Bomb
					if (curTile != null && curTile.IsPlacableByTile() && this.obstacles[nextRow][nextCol].IsPlacableByTile())
					{
						var effectPos = GridToWorld(nextRow, nextCol);
						// Fix : Guard
						if(curTile.tileType != HGC.LevelTileTypeCombo.Diamond)
						{
							var value = curTile.TileValue * 2;
							if (!this.IsSpecialEffectHasBeenRequested(curTile))
							{
								this.CheckAndExecuteSpecialCombination(curTile, curTile);
							}
							var newTile = this.SpawnTileFromEffect(nextRow, nextCol, value, curTile.tileType);
							var vfx = battlePool.Spawn(tileCombineEffect);
							vfx.position = effectPos;
							currentScore += newTile.TileValue * 40;
							gameplayUI.SetScore(currentScore);

							//Impact
							newTile.AnimateImpact(new Vector3(j * 0.5f, i * -0.5f, 0f));

							if (battlePool.IsSpawned(curTile.transform))
							{
								battlePool.Despawn(curTile.transform);
							}
						}
						else
						{
							var vfx = battlePool.Spawn(guardFloatingTextEffect);
							vfx.position = effectPos;
						}
						yield return null;
					}

					// Affect Obstacle
					if (CheckAndDamageObstacle(nextRow, nextCol))
					{
						yield return null;
					}
				}
			}
		}
		FinishProcessingEffect();
	}

	/// <summary>
	/// Return Obstacle Damaged or Not
	/// </summary>
	/// <param name="row"></param>
	/// <param name="col"></param>
	private bool CheckAndDamageObstacle(int row, int col, int damage = 1, bool overrideSpeadMode = false, HGC.ObstacleSpreadMode customSpreadMode = HGC.ObstacleSpreadMode.Plus)
	{
		// Damages the cell's obstacles first, from the top of the stack. Each breakable or
		// breakable-in-place obstacle takes the damage until a mortal one is hit. Only if no
		// mortal one was hit there are the obstacles embedded in the cell's tile tried the same
		// way. The override spread mode applies to cell obstacles only. Returns true if anything
		// was damaged, and the sweeps use that to add a pause.
		var obs = obstacles[row][col];
		bool isDamageSucceed = false;
		// Obstacle Damage : Inside
		int total;
		bool IsGoalObtained = false;
		Belviria2048Obstacle obstacle;
		if (obs != null)
		{
			total = obs.obstacle.Count;
			if (total > 0)
			{
				for (int i = total - 1; i >= 0; i--)
				{
					obstacle = obs.obstacle[i];
					if (obstacle.IsBreakable || obstacle.IsBreakableInPlace)
					{
						BelviriaResource.core.PlaySE(obstacle.damageSfx);
						obstacle.GetDamage(damage);
						
						// Plus Effect
						if (!obstacle.IsImmortal)
						{
							// Damage is reported to the goal counter at once. CheckGoal counts it
							// only when the obstacle has the goal type and is at 0 health,
							// immortal, Tape or Cell.
							this.CheckGoal(obstacle);
							IsGoalObtained = true;
						}

						if (obstacle.IsSpreadingWhileDamaged)
						{
							this.SpreadObstacle(obstacle, overrideSpeadMode, customSpreadMode);
						}

						isDamageSucceed = true;
						if (IsGoalObtained)
						{
							break;
						}
					}
				}
			}
		}

		var tileObs = tiles[row][col];
		if (tileObs != null && !IsGoalObtained)
		{
			total = tileObs.obstacle.Count;
			for (int i = total - 1; i >= 0; i--)
			{
				obstacle = tileObs.obstacle[i];
				if (obstacle.IsBreakable || obstacle.IsBreakableInPlace)
				{
					BelviriaResource.core.PlaySE(obstacle.damageSfx);
					obstacle.GetDamage(damage);

					// Plus Effect
					if (!obstacle.IsImmortal)
					{
						this.CheckGoal(obstacle);
						IsGoalObtained = true;
					}

					if (obstacle.IsSpreadingWhileDamaged)
					{
						this.SpreadObstacle(obstacle);
					}
					
					isDamageSucceed = true;
					if (IsGoalObtained)
					{
						IsGoalObtained = false;
						break;
					}
				}
			}
		}
		
		if (IsGoalObtained)
		{
			IsGoalObtained = false;
		}
		return isDamageSucceed;
	}

	/// <summary>
	/// Return true if already executed
	/// </summary>
	/// <param name="row"></param>
	/// <param name="col"></param>
	/// <returns></returns>
	private bool IsSpecialEffectHasBeenRequested(Belviria2048Tile executeTile)
	{
		// Matches by cell, not by tile, so any queued effect at the same row and col counts. The
		// running effect has already left the queue and does not match.
		foreach(var curEffect in this.effectRequestQueue)
		{
			if(curEffect.row == executeTile.row && curEffect.col == executeTile.col)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Return Special Page Found or Not
	/// </summary>
	private bool CheckAndExecuteSpecialCombination(Belviria2048Tile tile, Belviria2048Tile executeTile)
	{
		// Star Tile
		if (tile.IsStarTile)
		{
			// Queues the effects for tile's special type at executeTile's cell. The merge path
			// passes each source tile with the new tile as executeTile. Star is checked first, and
			// the hammer mixes queue a hammer followed by their line or cross effect. Any other
			// type queues nothing and returns false.
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Star);
			return true;
		}

		// Cross
		else if (tile.tileType == HGC.LevelTileTypeCombo.Cross)
		{
			// Impact : Ok
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Cross);
			return true;
		}

		// Vertical
		else if (tile.tileType == HGC.LevelTileTypeCombo.Vertical)
		{
			// Impact : Ok
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Vertical);
			return true;
		}

		// Horizontal
		else if (tile.tileType == HGC.LevelTileTypeCombo.Horizontal)
		{
			// Impact : Ok
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Horizontal);
			return true;
		}

		// Hammer
		else if (tile.tileType == HGC.LevelTileTypeCombo.Hammer)
		{
			// Impact : Ok
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Hammer);
			return true;
		}

		else if (tile.tileType == HGC.LevelTileTypeCombo.HammerVertical)
		{
			// Impact : Ok
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Hammer);
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Vertical);
			return true;
		}

		else if (tile.tileType == HGC.LevelTileTypeCombo.HammerHorizontal)
		{
			// Impact : Ok
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Hammer);
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Horizontal);
			return true;
		}

		else if (tile.tileType == HGC.LevelTileTypeCombo.HammerCross)
		{
			// Impact : Ok
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Hammer);
			this.RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Cross);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Starts the end-of-level bonus: fill the board, turn each leftover move into a special-tile
	/// upgrade, then fire every special tile.
	/// </summary>
	public void WinBonusFillAllEmptyArea()
	{
		Debug.Log("Play Win Bonus");
		StartCoroutine(IEFIllEmptyAreaWithBonusTiles());
	}

	/// <summary>
	/// Clears any pending special grant first, so the fill does not upgrade the tiles it places. It
	/// then fills every empty placable cell in row-major order, 0.15 s apart, each with the current
	/// preview while a new preview is cached.
	/// </summary>
	private IEnumerator IEFIllEmptyAreaWithBonusTiles()
	{
		yield return new WaitForSeconds(0.2f);

		this.IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Normal;
		this.IsSpecialTileSpawning = false;
		this.ResetTileCombo();
		
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				if (grids[row][col] == 0)
				{
					continue;
				}

				var curTile = tiles[row][col];
				var curObstacleData = obstacles[row][col];
				if (curTile == null && curObstacleData.IsPlacableByTile())
				{
					SpawnCacheTile(row, col);
					SpawnRandomTile(true, HGC.LevelTileTypeCombo.Normal, -1);
					var effectPos = GridToWorld(row, col);
					var vfx = battlePool.Spawn(tileCombineEffect);
					vfx.position = effectPos;
					BelviriaResource.core.PlaySE(this.matchSfx[0]);
					yield return new WaitForSeconds(0.15f);
				}
			}
		}

		yield return new WaitForSeconds(0.5f);
		StartCoroutine(IEConvertRemainingMovesToSpecialTiles());
	}

	/// <summary>
	/// Spends each remaining move on a trail from the move counter to a random tile that is not a
	/// hammer, star or rainbow and carries no embedded obstacle; the trail upgrades the tile when
	/// it arrives. After 50 failed random picks a move is spent anyway, and the last picked cell
	/// still gets a trail if it holds a tile, so the loop ends even when no tile qualifies. The
	/// movement freeze is lifted first so the count can fall.
	/// </summary>
	private IEnumerator IEConvertRemainingMovesToSpecialTiles()
	{
		int fallbackCount = 50;
		int curCallbackCount = 0;
		this.UnFreezeMovementReduction();

		while(this.CurrentMoveRemaining > 0)
		{
			var IsOccupied = false;
			var row = 0;
			var col = 0;
			while(!IsOccupied)
			{
				row = UnityEngine.Random.Range(0, this.totalRow);
				col = UnityEngine.Random.Range(0, this.totalColumn);
				if (this.tiles[row][col] != null && this.tiles[row][col].tileType != HGC.LevelTileTypeCombo.Hammer && !this.tiles[row][col].IsStarTile && !this.tiles[row][col].IsRainbowTile && this.tiles[row][col].obstacle.Count == 0)
				{
					IsOccupied = true;
					curCallbackCount = 0;
				}
				curCallbackCount++;
				if (curCallbackCount >= fallbackCount)
				{
					IsOccupied = true;
					curCallbackCount = 0;
					// Fallback Code
					if (!this.IsFreezingMovementReduction)
					{
						this.CurrentMoveRemaining -= 1;
					}
					this.UpdateMoveVisual();
				}
			}
			var curTile = this.tiles[row][col];
			if(curTile != null)
			{
				var trail = battlePool.Spawn(trailEffectSmall).GetComponent<BelviriaSoulStrikeEffect>();
				trail.transform.position = gameplayUI.moveLeftText.transform.position;
				trail.SetPositions(0f, 0.5f, curTile.transform, null, false);
				trail.Animate(0.15f, 0, this.WinBonusTrailFinish);

				if (!this.IsFreezingMovementReduction)
				{
					this.CurrentMoveRemaining -= 1;
				}
				this.UpdateMoveVisual();

				yield return new WaitForSeconds(0.15f);
			}	
		}
		yield return new WaitForSeconds(0.3f);
		this.IsWinTileBonusCompleted = true;
		if (!this.FindAndExecuteAnySpecialTile())
		{
			this.skill2048Mgr.InitializePassiveSkills(HGC.Skill2048Time.PostGame, this.ShowSolvedGameOverMenu);
		}
	}
	
	/// <summary>
	/// Upgrades the target one step. Star and rainbow tiles become Star, either line type becomes
	/// Cross, Cross becomes Hammer and Hammer becomes Star. Any other type becomes Vertical or
	/// Horizontal at even odds. UpgradeTile keeps the value.
	/// </summary>
	private void WinBonusTrailFinish(Transform trail, Transform target)
	{
		if (battlePool.IsSpawned(trail))
		{
			battlePool.Despawn(trail);
		}
		var tile = target.GetComponent<Belviria2048Tile>();
		if (tile.IsStarTile || tile.IsRainbowTile)
		{
			this.UpgradeTile(tile, HGC.LevelTileTypeCombo.Star);
		}
		else if (tile.tileType == HGC.LevelTileTypeCombo.Horizontal || tile.tileType == HGC.LevelTileTypeCombo.Vertical)
		{
			this.UpgradeTile(tile, HGC.LevelTileTypeCombo.Cross);
		}
		else if (tile.tileType == HGC.LevelTileTypeCombo.Cross)
		{
			this.UpgradeTile(tile, HGC.LevelTileTypeCombo.Hammer);
		}
		else if (tile.tileType == HGC.LevelTileTypeCombo.Hammer)
		{
			this.UpgradeTile(tile, HGC.LevelTileTypeCombo.Star);
		}
		else
		{
			this.UpgradeTile(tile, UnityEngine.Random.Range(0f, 1f) > 0.5f ? HGC.LevelTileTypeCombo.Vertical : HGC.LevelTileTypeCombo.Horizontal);
		}

		var vfx = battlePool.Spawn(tileCombineEffect);
		vfx.position = target.position;
		BelviriaResource.core.PlaySE(this.trailLaunchDoneSfx);
	}

	/// <summary>
	/// Queues the first special tile found in row-major order and stops there. The callers return
	/// after the queue drains to find the next one.
	/// </summary>
	public bool FindAndExecuteAnySpecialTile()
	{
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				var curTile = this.tiles[row][col];
				if (curTile != null && CheckAndExecuteSpecialCombination(curTile, curTile))
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Obstacles damaged by the current merge, passed to CheckGoal together once all the damage is
	/// done.
	/// </summary>
	private List<Belviria2048Obstacle> combineAffectedObstacle = new List<Belviria2048Obstacle>();

	/// <summary>
	/// Tween callback for each merge, run once the two source tiles reach the new tile. It queues
	/// the sources' special effects at the new cell, carries over the combine count and despawns
	/// the sources. It then damages obstacles on the cell and in its four orthogonal neighbours,
	/// scores 10 times the new value, charges the skills and checks the goal. The turn's spawn runs
	/// here only when neither source queued an effect and no special merge happened this swipe;
	/// otherwise the emptying effect queue triggers it.
	/// </summary>
	public void MoveAndCombineComplete(Belviria2048Tile tile, Belviria2048Tile targetTile, Belviria2048Tile newTile)
	{
		this.combineAffectedObstacle.Clear();
		bool a = this.CheckAndExecuteSpecialCombination(tile, newTile);
		bool b = this.CheckAndExecuteSpecialCombination(targetTile, newTile);

		// FIX : Combine Count Will Reset
		int newCombineCount = 0;
		// The new count is one more than the larger source count, or 1 when both are 0; counts 2
		// and 3 give 4. When the counts are equal, the target's count is used, which is the same
		// number.
		if(tile.combineComboCount == 0 && targetTile.combineComboCount == 0)
		{
			newCombineCount = 1; 
		}
		else if(tile.combineComboCount > targetTile.combineComboCount)
		{
			newCombineCount = tile.combineComboCount + 1;
		}
		else
		{
			newCombineCount = targetTile.combineComboCount + 1;
		}
		newTile.AddCombineComboCount(newCombineCount);
		if (newTile.TileValue >= 4)
			if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial07"))
				BelviriaMenuEvents.core.ExecuteEvent("Tutorial08");

		// A count of 5 or more requests a hammer for the next spawn.
		if (newTile.combineComboCount >= 5)
		{
			// Spawn Special Power Tile
			this.IsSpawningHammerTile = true;
		}
		// End Fix

		this.IsMoving = false;
		if (battlePool.IsSpawned(tile.transform))
		{
			battlePool.Despawn(tile.transform);
		}
		if (battlePool.IsSpawned(targetTile.transform))
		{
			battlePool.Despawn(targetTile.transform);
		}
		lastCombinedTile = newTile;
		var effectPos = GridToWorld(newTile.row, newTile.col);
		var vfx = battlePool.Spawn(tileCombineEffect);
		vfx.position = effectPos;

		// Obstacle Damage
		var obs = obstacles[newTile.row][newTile.col];
		// Obstacle Damage : Inside
		bool IsGoalObtained = false;
		// Obstacles in the merge cell each take 1 damage, from the top, until a mortal
		// breakable-in-place obstacle has been hit.
		if (obs != null)
		{
			var totalObstacle = obs.obstacle.Count;
			if (totalObstacle > 0)
			{
				for (int i = totalObstacle - 1; i >= 0; i--)
				{
					var curObs = obs.obstacle[i];
					BelviriaResource.core.PlaySE(curObs.damageSfx);
					curObs.GetDamage(1);
					if (curObs.IsBreakableInPlace)
					{
						if (!curObs.IsImmortal)
						{
							this.combineAffectedObstacle.Add(curObs);
							IsGoalObtained = true;
						}
						if (curObs.IsSpreadingWhileDamaged)
						{
							this.SpreadObstacle(curObs);
						}
					}
					if (IsGoalObtained)
					{
						IsGoalObtained = false;
						break;
					}
				}
			}
		}

		// Obstacle Damage : Nearby
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (i == 0 && j == 0)
				{
					continue;
				}
				// Only the four orthogonal neighbours are hit. The direction points from the merge
				// cell toward the neighbour, and a wall on either side of that shared edge shields
				// it. Only IsBreakable obstacles are damaged here, unlike in the merge cell
				// itself.
				if (i != 0 && j != 0) // Ignore Diagonal
				{
					continue;
				}
				var nRow = newTile.row + i;
				var nCol = newTile.col + j;

				HGC.LevelMovementDirection direction;
				if(nCol > newTile.col)
				{
					direction = HGC.LevelMovementDirection.Right;
				}
				else if(nCol < newTile.col)
				{
					direction = HGC.LevelMovementDirection.Left;
				}
				else if(nRow > newTile.row)
				{
					direction = HGC.LevelMovementDirection.Down;
				}
				else
				{
					direction = HGC.LevelMovementDirection.Up;
				}

				if (this.IsInArea(nRow, nCol))
				{
					if (this.IsInArea(nRow, nCol))
					{
						IsGoalObtained = false;
						obs = obstacles[nRow][nCol];
						if (obs != null)
						{
							var totalObstacle = obs.obstacle.Count;
							if (totalObstacle > 0)
							{
								for (int k = totalObstacle - 1; k >= 0; k--)
								{
									Belviria2048Obstacle obstacle = obs.obstacle[k];
									if (obstacle.IsBreakable)
									{
										if (!IsThereIsWall(nRow, nCol, direction))
										{
											var curObstacleData = this.obstacles[newTile.row][newTile.col];
											if (!curObstacleData.HasWall(direction))
											{
												BelviriaResource.core.PlaySE(obstacle.damageSfx);
												obstacle.GetDamage(1);
												if (!obstacle.IsImmortal)
												{
													this.combineAffectedObstacle.Add(obstacle);
													IsGoalObtained = true;
												}
												if (obstacle.IsSpreadingWhileDamaged)
												{
													this.SpreadObstacle(obstacle);
												}
												if (IsGoalObtained)
												{
													break;
												}
											}
										}
									}
								}
							}
						}
						// For Tile on it
						{
							// Obstacles embedded in a neighbouring tile are tried only when no
							// mortal cell obstacle there was hit.
							var tileObs = tiles[nRow][nCol];
							if (tileObs != null && !IsGoalObtained)
							{
								var totalObstacle = tileObs.obstacle.Count;
								for (int k = totalObstacle - 1; k >= 0; k--)
								{
									var obsTile = tileObs.obstacle[k];
									if (obsTile.IsBreakable)
									{
										if (!IsThereIsWall(nRow, nCol, direction))
										{
											var curObstacleData = this.obstacles[newTile.row][newTile.col];
											if (!curObstacleData.HasWall(direction))
											{
												obsTile.GetDamage(1);
												BelviriaResource.core.PlaySE(obsTile.damageSfx);
												if (!obsTile.IsImmortal)
												{
													this.combineAffectedObstacle.Add(obsTile);
													IsGoalObtained = true;
												}
												if (obsTile.IsSpreadingWhileDamaged)
												{
													this.SpreadObstacle(obsTile);
												}
												if (IsGoalObtained)
												{
													IsGoalObtained = false;
													break;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		if (IsGoalObtained)
		{
			IsGoalObtained = false;
		}

		ShowComboVisual();
		PlayMatchSound();
		currentScore += newTile.TileValue * 10;
		gameplayUI.SetScore(currentScore);
		this.skill2048Mgr.ChargeSkill();

		// For Score2048 and CollectDiamonds, a collected tile is already flying to the UI and is
		// not popped in. In every other case the new tile pops in from half scale.
		if (!this.CheckGoal(newTile, this.combineAffectedObstacle) || 
			(this.currentLevelData.goalData.goalType != HGC.GoalType.CollectDiamonds && this.currentLevelData.goalData.goalType != HGC.GoalType.Score2048))
		{
			newTile.transform.localScale = this.animStartVector;
			newTile.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
		}

		// No Tile Combination : Game Over Will Be Checked
		if (!a && !b && !this.IsSpecialTileCombinationFound)
		{
			this.SpawnTileAfterCombination();
		}
		savPlayer.ProgressAchievement("acv_daily_match", 1); // Update Achievement
	}

	/// <summary>
	/// Consumes the swipe's spawn flag, picks at most one special grant for the tile about to be
	/// placed, places the preview, caches a new one and finishes the turn. Priority is star, then
	/// hammer, then the combo grants. A line tile comes the first time the combo reaches 5 or more
	/// and at each multiple of 5; a cross comes at 7 or more, at first and then on multiples of 7,
	/// when the line rule does not apply. Counting up one at a time: 5 gives a line, 6 nothing, 7 a
	/// cross, 10 a line, 14 a cross.
	/// </summary>
	public void SpawnTileAfterCombination()
	{
		if (this.IsSpawnNewTileAfterMove)
		{
			this.IsSpawnNewTileAfterMove = false;
			
			if (this.IsSpawningStarTile)
			{
				this.IsSpawningStarTile = false;
				this.IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Star;
			}

			else if (this.IsSpawningHammerTile)
			{
				this.IsSpawningHammerTile = false;
				this.IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Hammer;
			}

			else
			{
				if (currentCombo >= 5 && (!this.IsAlreadySpawnHorizontalOrVerticalTile || currentCombo % 5 == 0))
				{
					this.IsAlreadySpawnHorizontalOrVerticalTile = true;

					if (lastMovementDirection == HGC.LevelMovementDirection.Down || lastMovementDirection == HGC.LevelMovementDirection.Up)
					{ 
						this.IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Vertical;
					}
					else
					{
						this.IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Horizontal;
					}
				}
				else if(this.currentCombo >= 7)
				{
					if (!this.IsAlreadySpawnCrossTile || currentCombo % 7 == 0)
					{
						this.IsAlreadySpawnCrossTile = true;
						this.IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Cross;
					}
				}
			}
			// Spawn Cached New Tile
			this.SpawnCacheTile();
			this.SpawnRandomTile(true, HGC.LevelTileTypeCombo.Normal, -1);
			this.TurnFinished();
		}
	}

	/// <summary>
	/// Counts one goal point for an obstacle of the goal type that is at 0 health, immortal, Tape
	/// or Cell, so Tape and Cell count whenever reported, whatever their health. Reaching 0 tries
	/// to finish the level. Nothing is counted when play is not live or goal collection is frozen.
	/// </summary>
	public bool CheckGoal(Belviria2048Obstacle obstacle)
	{
		if (!this.IsGamePlaying || this.IsFreezingGoalCollection)
		{
			return false;
		}
		if (this.currentLevelData.goalData.goalType == HGC.GoalType.Obstacles)
		{
			if (obstacle == null)
			{
				return false;
			}
			if (obstacle.obstacleType == this.currentLevelData.goalData.obstacleType)
			{
				if (obstacle.health == 0 || obstacle.IsImmortal || obstacle.obstacleType == HGC.LevelObstacle.Tape || obstacle.obstacleType == HGC.LevelObstacle.Cell)
				{
					this.GoalObjectivePointRemaining--;
					gameplayUI.UpdateObjectivesRemaining(GoalObjectivePointRemaining);
					if (this.GoalObjectivePointRemaining <= 0)
					{
						// Game Finish
						this.GameFinish();
					}
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Score2048: a tile of exactly the goal value leaves the board at once and flies to the UI;
	/// its slot is cleared and its row and col set to -1. CollectDiamonds does the same for any
	/// diamond tile. For tile goals, the UI count updates only when the tile lands, in
	/// AnimToUIFinish. Obstacles: each listed obstacle is counted under the single-obstacle rule,
	/// and true means at least one counted.
	/// </summary>
	public bool CheckGoal(Belviria2048Tile tile, List<Belviria2048Obstacle> obstacles)
	{
		if (!this.IsGamePlaying || this.IsFreezingGoalCollection)
		{
			return false;
		}

		if (this.currentLevelData.goalData.goalType == HGC.GoalType.Score2048)
		{
			if (tile.TileValue == this.currentLevelData.goalData.tileValue)
			{
				BelviriaResource.core.PlaySE(missionTileLaunchSfx);
				tile.AnimateToUI(this.missionObjectUITarget, new Vector3(1.5f, 1.5f, 1.5f), 1.2f, this.AnimToUIFinish);
				this.tiles[tile.row][tile.col] = null;
				this.isTileAnimatingToUI = true;
				tile.row = -1;
				tile.col = -1;
				GoalObjectivePointRemaining--;
				this.CheckAndAnimateSlowMotion();
				return true;
			}
		}
		else if (this.currentLevelData.goalData.goalType == HGC.GoalType.CollectDiamonds)
		{
			if (tile.tileType == HGC.LevelTileTypeCombo.Diamond)
			{
				BelviriaResource.core.PlaySE(missionTileLaunchSfx);
				tile.AnimateToUI(this.missionObjectUITarget, new Vector3(1.5f, 1.5f, 1.5f), 1.2f, this.AnimToUIFinish);
				this.tiles[tile.row][tile.col] = null;
				this.isTileAnimatingToUI = true;
				tile.row = -1;
				tile.col = -1;
				GoalObjectivePointRemaining--;
				return true;
			}
		}
		else if(this.currentLevelData.goalData.goalType == HGC.GoalType.Obstacles)
		{
			if (obstacles == null)
			{
				return false;
			}
			var totalObstacle = obstacles.Count;
			bool hit = false;
			for (int i = 0; i < totalObstacle; i++)
			{
				if (obstacles[i].obstacleType == this.currentLevelData.goalData.obstacleType)
				{
					if (obstacles[i].health == 0 || obstacles[i].IsImmortal || obstacles[i].obstacleType == HGC.LevelObstacle.Tape || obstacles[i].obstacleType == HGC.LevelObstacle.Cell)
					{
						this.GoalObjectivePointRemaining--;
						gameplayUI.UpdateObjectivesRemaining(GoalObjectivePointRemaining);
						if (this.GoalObjectivePointRemaining <= 0)
						{
							// Game Finish
							this.GameFinish();
						}
						hit = true;
					}
				}
			}
			if (hit)
			{
				return true;
			}
		}

		return false;
	}

	private void CheckAndAnimateSlowMotion()
	{
	}

	/// <summary>
	/// Copies the obstacle into neighbouring playable cells that do not already hold its type. Plus
	/// uses the four orthogonal cells, HorizontalOnly and VerticalOnly the two cells along their
	/// axis, None only the four diagonals, and any other mode all eight. A wall on either side of
	/// the shared edge stops the spread unless the obstacle's own mode is Cross; the override
	/// changes which cells are tried but not this wall rule.
	/// </summary>
	private void SpreadObstacle(Belviria2048Obstacle obs, bool overrideSpeadMode = false, HGC.ObstacleSpreadMode customSpreadMode = HGC.ObstacleSpreadMode.Plus)
	{
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (i == 0 && j == 0)
				{
					continue;
				}

				var spreadMode = obs.spreadMode;
				if (overrideSpeadMode)
				{
					spreadMode = customSpreadMode;
				}
				if (spreadMode == HGC.ObstacleSpreadMode.None)
				{
					if (i == 0 || j == 0) // Ignore Plus (Also Ignore Center)
					{
						continue;
					}
				}
				else if (spreadMode == HGC.ObstacleSpreadMode.Plus)
				{
					if (i != 0 && j != 0) // Ignore Diagonal
					{
						continue;
					}
				}
				else if (spreadMode == HGC.ObstacleSpreadMode.HorizontalOnly)
				{
					if (i != 0) // Ignore Vertical
					{
						continue;
					}
				}
				else if (spreadMode == HGC.ObstacleSpreadMode.VerticalOnly)
				{
					if (j != 0) // Ignore Horizontal
					{
						continue;
					}
				}
				
				var nRow = obs.row + i;
				var nCol = obs.col + j;

				HGC.LevelMovementDirection direction;
				if (nCol > obs.col)
				{
					direction = HGC.LevelMovementDirection.Right;
				}
				else if (nCol < obs.col)
				{
					direction = HGC.LevelMovementDirection.Left;
				}
				else if (nRow > obs.row)
				{
					direction = HGC.LevelMovementDirection.Down;
				}
				else
				{
					direction = HGC.LevelMovementDirection.Up;
				}

				if (this.IsInArea(nRow, nCol) && this.grids[nRow][nCol] == 1)
				{
					var obsData = this.obstacles[nRow][nCol];
					if(!obsData.HasObstacleType(obs.obstacleType))
					{
						bool forceSpread = obs.spreadMode == HGC.ObstacleSpreadMode.Cross;
						if (!this.IsThereIsWall(nRow, nCol, direction) || forceSpread)
						{
							var curObstacleData = this.obstacles[obs.row][obs.col];
							if (!curObstacleData.HasWall(direction) || forceSpread)
							{
								// The new copy is passed to CheckGoal right away, under the same
								// rules as a damaged obstacle.
								var newObs = this.GetObstacle((int)obs.obstacleType, nRow, nCol);
								newObs.transform.localScale = animStartVector;
								newObs.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
								BelviriaResource.core.PlaySE(newObs.spawnSfx);
								this.CheckGoal(newObs);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs when a collected goal tile lands. It despawns the tile, updates the goal display and
	/// plays the active unit's greeting, then runs the end checks that TurnFinished skipped while
	/// the tile was flying.
	/// </summary>
	private void AnimToUIFinish(Belviria2048Tile tile)
	{
		if (battlePool.IsSpawned(tile.transform))
		{
			battlePool.Despawn(tile.transform);
		}
		BelviriaResource.core.PlaySE(missionTileLaunchFinishSfx);
		var vfx = battlePool.Spawn(tileCombineEffect);
		vfx.position = tile.transform.position;
		this.gameplayUI.UpdateObjectivesRemaining(this.GoalObjectivePointRemaining);
		var curUnit = gameMgr.GetActiveUnit(0);
		curUnit.animator.SetAnimation("greeting_"+curUnit.unitData.animId, false, 0, true);
		this.isTileAnimatingToUI = false;
		if (this.GoalObjectivePointRemaining <= 0)
		{
			this.GameFinish();
		}
		else if (this.CurrentMoveRemaining <= 0)
		{
			this.NoMoreMove();
		}
		else if (!this.IsThereAnyTileThatCanMove())
		{
			// The Field Is Stuck / No More Move
			this.Stuck();
		}
	}

	private void ResetWasJustCombinedValues()
	{
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				if (this.tiles[row][col] != null)
				{
					if (this.tiles[row][col].WasJustCombined)
					{
						this.tiles[row][col].WasJustCombined = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Looks at the cell being entered for a wall on the side facing back toward the mover: moving
	/// Left into a cell checks its RightWall, and moving Up checks its BottomWall. Cells outside
	/// the board have no wall.
	/// </summary>
	public bool IsThereIsWall(int row, int col, HGC.LevelMovementDirection direction)
	{
		if (direction == HGC.LevelMovementDirection.Left || direction == HGC.LevelMovementDirection.Right)
		{
			if (this.IsInArea(row, col))
			{
				var havingObstacles = this.obstacles[row][col];
				if (havingObstacles != null)
				{
					var totalObstacle = havingObstacles.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int i = totalObstacle - 1; i >= 0; i--)
						{
							if (direction == HGC.LevelMovementDirection.Left)
							{
								if (havingObstacles.obstacle[i].obstacleType == HGC.LevelObstacle.RightWall)
								{
									return true;
								}
							}
							else
							{
								if (havingObstacles.obstacle[i].obstacleType == HGC.LevelObstacle.LeftWall)
								{
									return true;
								}
							}
						}
					}
				}
			}
		}
		else
		{
			if (this.IsInArea(row, col))
			{
				var havingObstacles = this.obstacles[row][col];
				if (havingObstacles != null)
				{
					var totalObstacle = havingObstacles.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int i = totalObstacle - 1; i >= 0; i--)
						{
							if (direction == HGC.LevelMovementDirection.Up)
							{
								if (havingObstacles.obstacle[i].obstacleType == HGC.LevelObstacle.BottomWall)
								{
									return true;
								}
							}
							else
							{
								if (havingObstacles.obstacle[i].obstacleType == HGC.LevelObstacle.TopWall)
								{
									return true;
								}
							}
						}
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// False if the cell being entered holds any non-placable obstacle or the facing wall that
	/// IsThereIsWall looks for. A cell outside the board, or a hole with no ObstacleData, returns
	/// true, so callers test IsInArea and grids themselves.
	/// </summary>
	public bool IsPlacableAndThereIsNoWall(int row, int col, HGC.LevelMovementDirection direction)
	{
		if (direction == HGC.LevelMovementDirection.Left || direction == HGC.LevelMovementDirection.Right)
		{
			if (this.IsInArea(row, col))
			{
				var havingObstacles = this.obstacles[row][col];
				if (havingObstacles != null)
				{
					var totalObstacle = havingObstacles.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int i = totalObstacle - 1; i >= 0; i--)
						{
							if (!havingObstacles.obstacle[i].IsPlacableByTile)
							{
								return false;
							}

							if (direction == HGC.LevelMovementDirection.Left)
							{
								if (havingObstacles.obstacle[i].obstacleType == HGC.LevelObstacle.RightWall)
								{
									return false;
								}
							}
							else
							{
								if (havingObstacles.obstacle[i].obstacleType == HGC.LevelObstacle.LeftWall)
								{
									return false;
								}
							}
						}
					}
				}
			}
		}
		else
		{
			if (this.IsInArea(row, col))
			{
				var havingObstacles = this.obstacles[row][col];
				if (havingObstacles != null)
				{
					var totalObstacle = havingObstacles.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int i = totalObstacle - 1; i >= 0; i--)
						{
							if (!havingObstacles.obstacle[i].IsPlacableByTile)
							{
								return false;
							}
							if (direction == HGC.LevelMovementDirection.Up)
							{
								if (havingObstacles.obstacle[i].obstacleType == HGC.LevelObstacle.BottomWall)
								{
									return false;
								}
							}
							else
							{
								if (havingObstacles.obstacle[i].obstacleType == HGC.LevelObstacle.TopWall)
								{
									return false;
								}
							}
						}
					}
				}
			}
		}
		return true;
	}

	public bool IsInArea(int row, int col)
	{
		return row >= 0 && row < this.totalRow && col >= 0 && col < this.totalColumn;
	}

	// Combo Chain
	public void ChainCombo(int totalCombo)
	{
		// Adds the merges to the combo. Three or more in one call request a star tile for the next
		// spawn. Effects call it with 1 for each doubled tile, which never requests the star.
		currentCombo += totalCombo;
		if (totalCombo >= 3) // 3 Tiles Or More At Once
		{
			this.IsSpawningStarTile = true;
		}
	}

	// Combo Chain Visual
	public void ShowComboVisual()
	{
		// Shown from 2 combos up. The label is switched off and then on again, so it is re-enabled
		// even when already visible.
		if (currentCombo > 1)
		{
			if (this.comboText.gameObject.activeSelf)
			{
				this.comboText.gameObject.SetActive(false);
			}
			{
				this.comboText.gameObject.SetActive(true);
				this.comboText.text = currentCombo.ToString() + " Combos";
			}
		}
	}

	public void ShowMimiTextVisual(string text)
	{
		if (this.mimiText.gameObject.activeSelf)
		{
			this.mimiText.gameObject.SetActive(false);
		}
		this.mimiText.gameObject.SetActive(true);
		this.mimiText.text = text;
	}

	// Break Combo
	public void ComboBreak()
	{
		currentCombo = 0;
		this.ResetTileCombo();
	}

	private void ResetTileCombo()
	{
		this.IsAlreadySpawnHorizontalOrVerticalTile = false;
		this.IsAlreadySpawnCrossTile = false;
	}

	/// <summary>
	/// Places a new pooled tile of the capped value and given type at the cell, overwriting the
	/// slot; the caller despawns the old tile. It adds 10 times the value to the score, checks tile
	/// goals, pops the tile in unless it was collected, and counts one combo.
	/// </summary>
	private Belviria2048Tile SpawnTileFromEffect(int row, int col, int tileValue, HGC.LevelTileTypeCombo tileType = HGC.LevelTileTypeCombo.Normal)
	{
		if(tileValue > 2048)
		{
			tileValue = 2048;
		}
		var newInstance = this.GetTile(tileValue, (int)tileType);
		newInstance.TileValue = tileValue;

		newInstance.row = row;
		newInstance.col = col;
		newInstance.transform.position = GridToWorld(newInstance.row, newInstance.col);
		tiles[row][col] = newInstance;
		
		currentScore += tileValue * 10;
		gameplayUI.SetScore(currentScore);
		if (!this.CheckGoal(newInstance, null))
		{
			newInstance.transform.localScale = animStartVector;
			newInstance.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
		}

		ChainCombo(1);
		ShowComboVisual();
		return newInstance;
	}

	readonly Vector3 animStartVector = new Vector3(0.5f, 0.5f, 0.5f);

	public bool IsThereIsEmptySlot()
	{
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				if (grids[row][col] == 0)
				{
					continue;
				}

				var curTile = tiles[row][col];
				var obstacle = obstacles[row][col];
				if (curTile == null && obstacle.IsPlacableByTile())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Counts the tiles a tile-targeting skill may act on. A tile counts if it sits on a cell with
	/// no trap that accepts tiles, is neither a diamond nor a rainbow, and carries no breakable
	/// embedded obstacle that is mortal or a trap.
	/// </summary>
	public int GetTotalAvailableAffectedSkillTiles()
	{
		int total = 0;
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				if (grids[row][col] == 0)
				{
					continue;
				}

				var tile = tiles[row][col];
				var obstacleData = obstacles[row][col];
				if (tile == null)
				{
					continue;
				}
				if (obstacleData.HasTrap()) // Has Trap : Unavailable
				{
					continue;
				}
				if (!obstacleData.IsPlacableByTile())
				{
					continue;
				}

				// Obstacle Unavailable
				if (tile.obstacle != null)
				{
					var totalObstacle = tile.obstacle.Count;
					if (totalObstacle > 0)
					{
						bool IsAvailable = true;
						for (int i = 0; i < totalObstacle; i++)
						{
							var curObstacle = tile.obstacle[i];
							if (!curObstacle.IsImmortal || curObstacle.IsTrap)
							{
								if (curObstacle.IsBreakable)
								{
									// Because has breakable obstacle
									IsAvailable = false;
									break;
								}
							}
						}
						if (!IsAvailable)
						{
							continue;
						}
					}
				}

				// Tile Unavailable
				if (tile != null && tile.tileType != HGC.LevelTileTypeCombo.Diamond && !tile.IsRainbowTile && tile.IsPlacableByTile())
				{
					total++;
				}
			}
		}
		return total;
	}

	/// <summary>
	/// Sums the health of every mortal obstacle that is breakable or breakable in place, both those
	/// embedded in tiles and those on cells.
	/// </summary>
	public int GetTotalAvailableAffectedSkillObstaclesHealth()
	{
		int total = 0;
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				if (grids[row][col] == 0)
				{
					continue;
				}

				var tile = tiles[row][col];
				var obstacleData = obstacles[row][col];
				if (tile != null)
				{
					var totalObstacle = tile.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int i = 0; i < totalObstacle; i++)
						{
							var curObtacle = tile.obstacle[i];
							if (!curObtacle.IsImmortal)
							{
								if (curObtacle.IsBreakable || curObtacle.IsBreakableInPlace)
								{
									total += curObtacle.health;
								}
							}
						}
					}
				}
				{
					var totalObstacle = obstacleData.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int i = 0; i < totalObstacle; i++)
						{
							var curObtacle = obstacleData.obstacle[i];
							if (!curObtacle.IsImmortal)
							{
								if (curObtacle.IsBreakable || curObtacle.IsBreakableInPlace)
								{
									total += curObtacle.health;
								}
							}
						}
					}
				}
			}
		}
		return total;
	}

	/// <summary>
	/// Shared scratch list. GetRandomTile and IEMultipleTheSmalestTiles clear it, and
	/// InitializeAllAvailableAffectedSkillTiles and IESwapTiles fill it for
	/// InitializeTileSwapMovement.
	/// </summary>
	List<Belviria2048Tile> availableTiles = new List<Belviria2048Tile>();
	List<Belviria2048Obstacle> availabeObstacle = new List<Belviria2048Obstacle>();

	/// <summary>
	/// Picks uniformly among tiles not on a trap cell, filtered by exact type unless Any is given.
	/// Returns null if no tile qualifies.
	/// </summary>
	public Belviria2048Tile GetRandomTile(HGC.LevelTileTypeCombo tileType = HGC.LevelTileTypeCombo.Any)
	{
		this.availableTiles.Clear();
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				if (grids[row][col] == 0)
				{
					continue;
				}

				var tile = this.tiles[row][col];
				var obstacleData = obstacles[row][col];
				// Has Trap : Unavailable
				if (obstacleData.HasTrap())
				{
					continue;
				}
				if (tile != null)
				{
					if (tileType != HGC.LevelTileTypeCombo.Any)
					{
						if (tile.tileType == tileType)
						{
							this.availableTiles.Add(tile);
						}
					}
					else
					{
						this.availableTiles.Add(tile);
					}
				}
			}
		}

		var ln = this.availableTiles.Count;
		if (ln > 0)
		{
			return this.availableTiles[UnityEngine.Random.Range(0, ln)];
		}

		return null;
	}

	/// <summary>
	/// Collects at most two candidates per cell: the first mortal breakable entry of the requested
	/// type (any type for Any) in the tile's embedded list, and the first in the cell's list. It
	/// then picks one at random, or returns null if there are none. Lists are scanned from index 0
	/// here, unlike ObstacleData's queries.
	/// </summary>
	public Belviria2048Obstacle GetRandomObstacle(HGC.LevelObstacle obstacleType = HGC.LevelObstacle.Any)
	{
		this.availabeObstacle.Clear();
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				if (grids[row][col] == 0)
				{
					continue;
				}

				var tile = tiles[row][col];
				var obstacleData = obstacles[row][col];
				if (tile != null)
				{
					var totalObstacle = tile.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int i = 0; i < totalObstacle; i++)
						{
							var curObtacle = tile.obstacle[i];
							if (obstacleType != HGC.LevelObstacle.Any)
							{
								if (curObtacle.obstacleType == obstacleType && !curObtacle.IsImmortal)
								{
									if (curObtacle.IsBreakable || curObtacle.IsBreakableInPlace)
									{
										this.availabeObstacle.Add(curObtacle);
										break; // To Ignore the highest (first) Stack
									}
								}
							}
							else
							{
								if (!curObtacle.IsImmortal)
								{
									if (curObtacle.IsBreakable || curObtacle.IsBreakableInPlace)
									{
										this.availabeObstacle.Add(curObtacle);
										break; // To Ignore the highest (first) Stack
									}
								}
							}
						}
					}
				}
				{
					var totalObstacle = obstacleData.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int i = 0; i < totalObstacle; i++)
						{
							var curObtacle = obstacleData.obstacle[i];
							if (obstacleType != HGC.LevelObstacle.Any)
							{
								if (curObtacle.obstacleType == obstacleType && !curObtacle.IsImmortal)
								{
									if (curObtacle.IsBreakable || curObtacle.IsBreakableInPlace)
									{
										this.availabeObstacle.Add(curObtacle);
										break; // To Ignore the highest (first) Stack
									}
								}
							}
							else
							{
								if (!curObtacle.IsImmortal)
								{
									if (curObtacle.IsBreakable || curObtacle.IsBreakableInPlace)
									{
										this.availabeObstacle.Add(curObtacle);
										break; // To Ignore the highest (first) Stack
									}
								}
							}
						}
					}
				}
			}
		}

		var ln = this.availabeObstacle.Count;
		if (ln > 0)
		{
			return this.availabeObstacle[UnityEngine.Random.Range(0, ln)];
		}
		return null;
	}
	
	/// <summary>
	/// Skill effect. It finds the smallest value among placable tiles, then doubles every tile at
	/// that value that is not a diamond, has no breakable cell obstacle and no embedded obstacle.
	/// Each tile keeps its special type and its star and rainbow marks; tiles 2, 2 and 8 become 4,
	/// 4 and 8. Tiles are processed 0.15 s apart, and the callback runs 0.2 s after the last.
	/// </summary>
	public IEnumerator IEMultipleTheSmalestTiles(Action finishCallback = null)
	{
		this.availableTiles.Clear();
		int minValue = 9999;
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				if (grids[row][col] == 0)
				{
					continue;
				}
				var tile = tiles[row][col];
				if(tile != null && tile.IsPlacableByTile() && obstacles[row][col].IsPlacableByTile() && tile.TileValue < minValue)
				{
					minValue = tile.TileValue;
				}
			}
		}

		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				if (grids[row][col] == 0)
				{
					continue;
				}

				var curTile = tiles[row][col];
				var curObstacleData = obstacles[row][col];
				if (curTile != null && !curObstacleData.IsBreakable() && curTile.TileValue <= minValue && curTile.tileType != HGC.LevelTileTypeCombo.Diamond && curTile.obstacle.Count == 0)
				{
					int newTileValue = curTile.TileValue * 2;
					Belviria2048Tile newTile = null;
					var isStarTile = curTile.IsStarTile;
					var isRainbowTile = curTile.IsRainbowTile;

					// Rebuilds the combined type from the base type and the rainbow flag, since
					// GetTile stores star and rainbow as overlays on a base type. Stars are kept
					// only for Normal-based tiles.
					switch ((int)curTile.tileType)
					{
						case (int)HGC.LevelTileTypeCombo.Normal:
						{
							if (isStarTile && isRainbowTile)
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.RainbowStar);
							}
							else if (isStarTile)
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.Star);
							}
							else if (isRainbowTile)
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.Rainbow);
							}
							else
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.Normal);
							}
							break;
						}
						case (int)HGC.LevelTileTypeCombo.Horizontal:
						{
							if (isRainbowTile)
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.RainbowHorizontal);
							}
							else
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.Horizontal);
							}
							break;
						}
						case (int)HGC.LevelTileTypeCombo.Vertical:
						{
							if (isRainbowTile)
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.RainbowVertical);
							}
							else
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.Vertical);
							}
							break;
						}
						case (int)HGC.LevelTileTypeCombo.Cross:
						{
							if (isRainbowTile)
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.RainbowCross);
							}
							else
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.Cross);
							}
							break;
						}
						case (int)HGC.LevelTileTypeCombo.Hammer:
						{
							if (isRainbowTile)
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.RainbowHammer);
							}
							else
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.Hammer);
							}
							break;
						}
						case (int)HGC.LevelTileTypeCombo.HammerVertical:
						{
							if (isRainbowTile)
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.RainbowHammerVertical);
							}
							else
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.HammerVertical);
							}
							break;
						}
						case (int)HGC.LevelTileTypeCombo.HammerHorizontal:
						{
							if (isRainbowTile)
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.RainbowHammerHorizontal);
							}
							else
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.HammerHorizontal);
							}
							break;
						}
						case (int)HGC.LevelTileTypeCombo.HammerCross:
						{
							if (isRainbowTile)
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.RainbowHammerCross);
							}
							else
							{
								newTile = this.SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, HGC.LevelTileTypeCombo.HammerCross);
							}
							break;
						}
					}

					var vfx = battlePool.Spawn(tileCombineEffect);
					vfx.position = curTile.transform.position;
					if (battlePool.IsSpawned(curTile.transform))
					{
						battlePool.Despawn(curTile.transform);
					}
					BelviriaResource.core.PlaySE(this.matchSfx[0]);
					yield return new WaitForSeconds(0.15f);
				}
			}
		}

		yield return new WaitForSeconds(0.2f);
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Fills availableTiles with tiles on trap-free cells that accept tiles, excluding diamonds,
	/// rainbows and non-placable tiles; unlike the count above, it ignores embedded obstacles.
	/// Returns true if any tile was found.
	/// </summary>
	public bool InitializeAllAvailableAffectedSkillTiles()
	{
		this.availableTiles.Clear();
		for (int row = 0; row < this.totalRow; row++)
		{
			for (int col = 0; col < this.totalColumn; col++)
			{
				if (grids[row][col] == 0)
				{
					continue;
				}

				var tile = tiles[row][col];
				var obstacleData = obstacles[row][col];
				if (obstacleData.HasTrap())
				{
					continue;
				}
				if (!obstacleData.IsPlacableByTile())
				{
					continue;
				}
				if (tile != null && tile.tileType != HGC.LevelTileTypeCombo.Diamond && !tile.IsRainbowTile && tile.IsPlacableByTile())
				{
					this.availableTiles.Add(tile);
				}
			}
		}
		return this.availableTiles.Count > 0;
	}

	private class SkillTileSwapMovement
	{
		public int fromRow;
		public int fromCol;
		public int toRow;
		public int toCol;
		public Belviria2048Tile tile;
	}

	private List<SkillTileSwapMovement> availableTileSwapMovement = new List<SkillTileSwapMovement>();

	/// <summary>
	/// Lifts each listed tile off the board, clearing its slot and recording where it came from.
	/// The tile keeps its old row and col until a placement step sets new ones. It must follow a
	/// fill of availableTiles and come before the sort, randomize or swap step.
	/// </summary>
	public bool InitializeTileSwapMovement()
	{
		this.availableTileSwapMovement.Clear();
		var ln = this.availableTiles.Count;
		if (ln > 0)
		{
			for (int i = 0; i < ln; i++)
			{
				var tile = this.availableTiles[i];
				tiles[tile.row][tile.col] = null;
				var newMovement = new SkillTileSwapMovement();
				newMovement.fromRow = tile.row;
				newMovement.fromCol = tile.col;
				newMovement.tile = tile;
				this.availableTileSwapMovement.Add(newMovement);
			}
		}
		return this.availableTileSwapMovement.Count > 0;
	}

	/// <summary>
	/// Bubble-sorts the lifted tiles by ascending value, then drops each into the first free
	/// placable trap-free cell in row-major order, so small values fill from the top-left. For
	/// example, lifted 8, 2 and 4 on a board whose first free cells are (0,0), (0,1) and (0,2) end
	/// as 2, 4 and 8 in that order. Each tile starts flying 0.05 s after the previous one.
	/// </summary>
	public IEnumerator IESortTileSwapMovement()
	{
		var ln = this.availableTileSwapMovement.Count;
		if (ln > 0)
		{
			// Bubbles Sort
			bool finished = true;
			do
			{
				finished = true;
				for (int i = 0; i < ln; i++)
				{
					if (i < ln - 1)
					{
						var tileVal = this.availableTileSwapMovement[i].tile.TileValue;
						var nextTileVal = this.availableTileSwapMovement[i + 1].tile.TileValue;
						if (nextTileVal < tileVal)
						{
							var temp = this.availableTileSwapMovement[i];
							this.availableTileSwapMovement[i] = this.availableTileSwapMovement[i + 1];
							this.availableTileSwapMovement[i + 1] = temp;
							finished = false;
						}
					}
				}
			} while (!finished);
			
			// Then Realign
			for (int i = 0; i < ln; i++)
			{
				bool targetFound = false;
				for (int row = 0; row < this.totalRow; row++)
				{
					for (int col = 0; col < this.totalColumn; col++)
					{
						if (grids[row][col] == 0)
						{
							continue;
						}

						var gridTile = tiles[row][col];
						var obstacleData = obstacles[row][col];
						if (gridTile != null)
						{
							continue;
						}
						if (obstacleData.HasTrap())
						{
							continue;
						}
						if (!obstacleData.IsPlacableByTile())
						{
							continue;
						}

						this.availableTileSwapMovement[i].toRow = row;
						this.availableTileSwapMovement[i].toCol = col;
						this.tiles[row][col] = this.availableTileSwapMovement[i].tile;

						this.availableTileSwapMovement[i].tile.row = row;
						this.availableTileSwapMovement[i].tile.col = col;
						targetFound = true;
						break;
					}
					if (targetFound)
					{
						break;
					}
				}

				var targetPos = GridToWorld(this.availableTileSwapMovement[i].toRow, this.availableTileSwapMovement[i].toCol);
				var tile = this.availableTileSwapMovement[i].tile;

				// The flight runs at a random negative z offset of 20 to 49, so tiles pass in
				// front of the board. The completion callback snaps each tile to the exact cell
				// position, z included.
				var additionalVector = new Vector3(0f, 0f, -UnityEngine.Random.Range(20, 50));
				tile.transform.position += additionalVector;
				tile.transform.DOMove(targetPos+additionalVector, 0.6f, false).SetEase(Ease.InBack).OnComplete(() => SkillTileMoveFinish(tile.transform, targetPos));
				yield return new WaitForSeconds(0.05f);
			}
		}

		yield return new WaitForSeconds(0.6f);
	}
	
	/// <summary>
	/// Drops each lifted tile into a random free, placable, playable cell found by repeated random
	/// picks. The cells the tiles were lifted from are free, so a cell is always found.
	/// </summary>
	public IEnumerator IERandomizeTileSwapMovement()
	{
		var ln = this.availableTileSwapMovement.Count;
		if (ln > 0)
		{
			for (int i = 0; i < ln; i++)
			{
				var IsOccupied = true;
				var row = 0;
				var col = 0;
				while (IsOccupied)
				{
					row = UnityEngine.Random.Range(0, totalRow);
					col = UnityEngine.Random.Range(0, totalColumn);
					if (this.tiles[row][col] == null && grids[row][col] == 1 && this.obstacles[row][col].IsPlacableByTile())
					{
						IsOccupied = false;
						this.availableTileSwapMovement[i].toRow = row;
						this.availableTileSwapMovement[i].toCol = col;
						this.tiles[row][col] = this.availableTileSwapMovement[i].tile;
						this.availableTileSwapMovement[i].tile.row = row;
						this.availableTileSwapMovement[i].tile.col = col;
					}
				}
				var targetPos = GridToWorld(this.availableTileSwapMovement[i].toRow, this.availableTileSwapMovement[i].toCol);
				var tile = this.availableTileSwapMovement[i].tile;

				var additionalVector = new Vector3(0f, 0f, -UnityEngine.Random.Range(20, 50));
				tile.transform.position += additionalVector;
				tile.transform.DOMove(targetPos + additionalVector, 0.6f, false).SetEase(Ease.InBack).OnComplete(() => SkillTileMoveFinish(tile.transform, targetPos));
				yield return new WaitForSeconds(0.05f);
			}
		}

		yield return new WaitForSeconds(0.6f);
	}

	private void SkillTileMoveFinish(Transform tileTF, Vector3 targetPos)
	{
		tileTF.position = targetPos;
	}

	public IEnumerator IEShuffleAllTiles(Action finishCallback)
	{
		this.InitializeAllAvailableAffectedSkillTiles();
		if (this.InitializeTileSwapMovement())
		{
			yield return IERandomizeTileSwapMovement();
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
		}

		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Lifts the two tiles, gives each the other's old cell and writes both back before animating.
	/// The callback runs 0.8 s after the flights start, or after 0.2 s if nothing was lifted.
	/// </summary>
	public IEnumerator IESwapTiles(Belviria2048Tile tileA, Belviria2048Tile tileB, Action finishCallback)
	{
		this.availableTiles.Clear();
		this.availableTiles.Add(tileA);
		this.availableTiles.Add(tileB);
		if (this.InitializeTileSwapMovement())
		{
			this.availableTileSwapMovement[0].toRow = this.availableTileSwapMovement[1].fromRow;
			this.availableTileSwapMovement[0].toCol = this.availableTileSwapMovement[1].fromCol;
			this.availableTileSwapMovement[1].toRow = this.availableTileSwapMovement[0].fromRow;
			this.availableTileSwapMovement[1].toCol = this.availableTileSwapMovement[0].fromCol;

			this.availableTileSwapMovement[0].tile.row = this.availableTileSwapMovement[0].toRow;
			this.availableTileSwapMovement[0].tile.col = this.availableTileSwapMovement[0].toCol;
			this.availableTileSwapMovement[1].tile.row = this.availableTileSwapMovement[1].toRow;
			this.availableTileSwapMovement[1].tile.col = this.availableTileSwapMovement[1].toCol;
			this.tiles[this.availableTileSwapMovement[0].tile.row][this.availableTileSwapMovement[0].tile.col] = this.availableTileSwapMovement[0].tile;
			this.tiles[this.availableTileSwapMovement[1].tile.row][this.availableTileSwapMovement[1].tile.col] = this.availableTileSwapMovement[1].tile;

			var ln = this.availableTileSwapMovement.Count;
			for (int i = 0; i < ln; i++)
			{
				var targetPos = GridToWorld(this.availableTileSwapMovement[i].toRow, this.availableTileSwapMovement[i].toCol);
				var tile = this.availableTileSwapMovement[i].tile;

				var additionalVector = new Vector3(0f, 0f, -UnityEngine.Random.Range(20, 50));
				tile.transform.position += additionalVector;
				tile.transform.DOMove(targetPos + additionalVector, 0.6f, false).SetEase(Ease.InBack).OnComplete(() => SkillTileMoveFinish(tile.transform, targetPos));
			}

			yield return new WaitForSeconds(0.6f);
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
		}

		if(finishCallback != null)
		{
			finishCallback();
		}
	}

	public IEnumerator IERearrangeAllTiles(Action finishCallback)
	{
		this.InitializeAllAvailableAffectedSkillTiles();
		if (this.InitializeTileSwapMovement())
		{
			yield return IESortTileSwapMovement();
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
		}

		if (finishCallback != null)
		{
			finishCallback();
		}
	}
	
	/// <summary>
	/// Damages up to totalObstacle random obstacles of the given type, 0.15 s apart. A round whose
	/// pick returns null is skipped without waiting. Each hit may spread and is reported to
	/// CheckGoal.
	/// </summary>
	public IEnumerator IEDestroyRandomObstacle(int totalObstacle, int damage, HGC.LevelObstacle obstacleType, Action finishCallback)
	{
		for (int i = 0; i < totalObstacle; i++)
		{
			var randBreakableObstacle = this.GetRandomObstacle(obstacleType);
			if (randBreakableObstacle != null)
			{
				BelviriaResource.core.PlaySE(randBreakableObstacle.damageSfx);
				randBreakableObstacle.GetDamage(damage);
				if (randBreakableObstacle.IsSpreadingWhileDamaged)
				{
					this.SpreadObstacle(randBreakableObstacle);
				}
				this.CheckGoal(randBreakableObstacle);
				yield return new WaitForSeconds(0.15f);
			}
		}
		yield return new WaitForSeconds(0.2f);

		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Each round places a tile of the requested type at a random free cell, then caches a fresh
	/// Normal preview. Rounds without a free slot only wait.
	/// </summary>
	public IEnumerator IESpawnRandomTile(HGC.LevelTileTypeCombo tileType, int totalTile = 1, Action finishCallback = null)
	{
		for (int i = 0; i < totalTile; i++)
		{
			if (this.IsThereIsEmptySlot())
			{
				this.SpawnRandomTile(false, tileType);
				this.SpawnRandomTile(true, HGC.LevelTileTypeCombo.Normal);
			}
			yield return new WaitForSeconds(0.15f);
		}
		yield return new WaitForSeconds(0.2f);
		
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Adds a rounded percentage of the current score: 1000 points at 15 adds 150.
	/// </summary>
	public IEnumerator IEAddScore(float percent, Action finishCallback = null)
	{
		currentScore += Mathf.RoundToInt(currentScore * percent * 0.01f);
		this.gameplayUI.SetScore(this.currentScore);
		yield return new WaitForSeconds(1.2f);

		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Replaces any earlier bonus percentage and calls back one frame later.
	/// </summary>
	public IEnumerator IEAddGold(float percent, Action finishCallback = null)
	{
		bonusGoldPercent = percent;
		yield return null;

		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Adds the moves one at a time, refreshing the counter every 0.15 s. Moves are added even
	/// while movement reduction is frozen.
	/// </summary>
	public IEnumerator IEAddMove(int totalMove, Action finishCallback = null)
	{
		for (int i = 0; i < totalMove; i++)
		{
			this.CurrentMoveRemaining++;
			this.UpdateMoveVisual();
			yield return new WaitForSeconds(0.15f);
		}
		yield return new WaitForSeconds(0.2f);

		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Rolls the next tile: value 2 with probability 0.88, otherwise 4, and a diamond with
	/// probability 0.2, then applies the level's spawn mode. The sequence modes use
	/// minSpawnModeSequence for the level's first spawn; later spawns double the rolled 2 or 4 to 4
	/// or 8, falling back to the minimum if that exceeds maxSpawnModeSequence. A tileType other
	/// than Normal, or a tileValue other than -1, overrides the roll. With cacheIt the result only
	/// becomes the preview; without it, the tile is placed at once.
	/// </summary>
	public void SpawnRandomTile(bool cacheIt = false, HGC.LevelTileTypeCombo tileType = HGC.LevelTileTypeCombo.Normal, int tileValue = -1)
	{
		if (this.IsFreezingTileSpawning)
		{
			return;
		}
		var input = 4;
		if (UnityEngine.Random.value < 0.88f)
		{
			input = 2;
		}

		var IsDiamondTilesGenerated = false;
		if (UnityEngine.Random.value < 0.2f)
		{
			IsDiamondTilesGenerated = true;
		}

		if(this.currentLevelData.spawnMode == HGC.LevelSpawnMode.RandomDefaultTilesOnly)
		{
			IsDiamondTilesGenerated = false;
		}
		else if(this.currentLevelData.spawnMode == HGC.LevelSpawnMode.RandomDiamondTilesOnly)
		{
			IsDiamondTilesGenerated = true;
		}
		else if(this.currentLevelData.spawnMode == HGC.LevelSpawnMode.Sequence)
		{
			IsDiamondTilesGenerated = false;
			if(this.lastSpawnedTileValue == -1)
			{
				input = this.currentLevelData.minSpawnModeSequence;
			}
			else
			{
				input *= 2;
				if(input > this.currentLevelData.maxSpawnModeSequence)
				{
					input = this.currentLevelData.minSpawnModeSequence;
				}
			}
		}
		else if(this.currentLevelData.spawnMode == HGC.LevelSpawnMode.SequenceDiamond)
		{
			IsDiamondTilesGenerated = true;
			if (this.lastSpawnedTileValue == -1)
			{
				input = this.currentLevelData.minSpawnModeSequence;
			}
			else
			{
				input *= 2;
				if (input > this.currentLevelData.maxSpawnModeSequence)
				{
					input = this.currentLevelData.minSpawnModeSequence;
				}
			}
		}
		
		CacheNextTileValue = input;
		this.lastSpawnedTileValue = input;
		CacheNextTileTypeCombo = IsDiamondTilesGenerated ? HGC.LevelTileTypeCombo.Diamond : HGC.LevelTileTypeCombo.Normal;
		if (tileType != HGC.LevelTileTypeCombo.Normal)
		{
			CacheNextTileTypeCombo = tileType;
		}

		if (tileValue != -1)
		{
			CacheNextTileValue = tileValue;
		}

		if (!cacheIt)
		{
			this.SpawnCacheTile();
		}
		else
		{
			// The preview is a pooled tile handed to the gameplay UI.
			var cachedTile = this.GetTile(CacheNextTileValue, (int)CacheNextTileTypeCombo);
			cachedTile.TileValue = input;
			this.gameplayUI.SetNextTileObject(cachedTile);
		}
	}

	/// <summary>
	/// Places the cached tile at the given cell, or, when both coordinates are -1, at a random
	/// empty playable placable cell found by repeated random picks. The tile pops in from scale
	/// zero and the cache is marked empty. If a special grant is pending, input is blocked and
	/// IEUpgradeToSpecialTile upgrades the placed tile. A diamond is not upgraded; a random Normal
	/// tile without embedded obstacles is tried instead, and if none turns up in 100 picks the
	/// grant is dropped.
	/// </summary>
	public void SpawnCacheTile(int atRow = -1, int atCol = -1)
	{
		if (this.IsFreezingTileSpawning)
		{
			return;
		}
		if (CacheNextTileValue == -1)
		{
			Debug.LogError("There is no cached Tile");
			return;
		}
		
		var IsOccupied = true;
		var row = atRow;
		var col = atCol;
		if (row == -1 && col == -1)
		{
			while (IsOccupied)
			{
				row = UnityEngine.Random.Range(0, totalRow);
				col = UnityEngine.Random.Range(0, totalColumn);
				if (this.tiles[row][col] == null && grids[row][col] == 1 && this.obstacles[row][col].IsPlacableByTile())
				{
					IsOccupied = false;
				}
			}
		}

		var tile = this.GetTile(CacheNextTileValue, (int)CacheNextTileTypeCombo);
		tile.row = row;
		tile.col = col;
		tile.transform.position = this.GridToWorld(row, col);
		this.tiles[row][col] = tile;
		this.tiles[row][col].TileValue = CacheNextTileValue;
		tile.transform.localScale = this.zeroVector;
		tile.transform.DOScale(1f, 0.3f);

		CacheNextTileValue = -1;
		
		if (this.IsGeneratedSpecialTiles != HGC.LevelTileTypeCombo.Normal)
		{
			// No Transition Because Rules Changed!
			this.IsSpecialTileSpawning = true;
			if (tile.tileType == HGC.LevelTileTypeCombo.Diamond)
			{
				IsOccupied = true;
				int curTries = 0;
				// Fix : At least keep looping or backfire (infinity loop) will occurs
				while (IsOccupied && curTries < 100)
				{
					row = UnityEngine.Random.Range(0, totalRow);
					col = UnityEngine.Random.Range(0, totalColumn);
					if (this.tiles[row][col] != null && this.tiles[row][col].tileType == HGC.LevelTileTypeCombo.Normal && this.tiles[row][col].obstacle.Count == 0)
					{
						IsOccupied = false;
						tile = this.tiles[row][col];
					}
					curTries++;
					if(curTries >= 100)
					{
						Debug.LogWarning("Spawning Special Tile : Fallback Error Count Reached !!");
					}
				}
			}

			if (tile.tileType != HGC.LevelTileTypeCombo.Diamond)
			{
				this.StartCoroutine(IEUpgradeToSpecialTile(tile, IsGeneratedSpecialTiles));
			}
			else
			{
				this.IsSpecialTileSpawning = false;
			}
			this.IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Normal;
		}
	}

	/// <summary>
	/// When a tile was merged earlier, draws a 0.7 s trail from it to the target, then plays the
	/// grant sound and message for the type and the active unit's greeting. Without such a tile,
	/// the upgrade happens at once. Clearing IsSpecialTileSpawning at the end re-enables input.
	/// </summary>
	private IEnumerator IEUpgradeToSpecialTile(Belviria2048Tile tile, HGC.LevelTileTypeCombo tileType)
	{
		if(lastCombinedTile != null)
		{
			BelviriaResource.core.PlaySE(this.trailLaunchSfx);
			var trail = battlePool.Spawn(this.trailEffect).GetComponent<BelviriaSoulStrikeEffect>();
			trail.transform.position = lastCombinedTile.transform.position;
			trail.SetPositions(4f, -0.8f, tile.transform, null, false);
			trail.Animate(0.7f, 0, null);
			yield return new WaitForSeconds(0.7f);
			battlePool.Despawn(trail.transform);

			BelviriaResource.core.PlaySE(this.trailLaunchDoneSfx);
			var vfx = battlePool.Spawn(tileCombineEffect);
			vfx.position = tile.transform.position;
			var curUnit = gameMgr.GetActiveUnit(0);
			curUnit.animator.SetAnimation("greeting_" + curUnit.unitData.animId, false, 0, true);

			if (tileType == HGC.LevelTileTypeCombo.Vertical || tileType == HGC.LevelTileTypeCombo.Horizontal)
			{
				BelviriaResource.core.PlaySE(this.combo1Sfx);
				this.ShowMimiTextVisual("Great!");
			}
			else if (tileType == HGC.LevelTileTypeCombo.Cross)
			{
				BelviriaResource.core.PlaySE(this.combo2Sfx);
				this.ShowMimiTextVisual("Perfect!");
			}
			else if (tileType == HGC.LevelTileTypeCombo.Hammer)
			{
				BelviriaResource.core.PlaySE(this.combo3Sfx);
				this.ShowMimiTextVisual("Sure!");
			}
			else if (tileType == HGC.LevelTileTypeCombo.Star)
			{
				BelviriaResource.core.PlaySE(this.combo4Sfx);
				this.ShowMimiTextVisual("Wa hoo!");
			}
		}
		this.UpgradeTile(tile, tileType);
		this.IsSpecialTileSpawning = false;
	}

	/// <summary>
	/// Replaces the tile with a new pooled tile of the same value and the given type in the same
	/// cell, despawns the old one, and pops the new one in from scale zero.
	/// </summary>
	public void UpgradeTile(Belviria2048Tile tile, HGC.LevelTileTypeCombo tileType)
	{
		var upgradedTile = this.GetTile(tile.TileValue, (int)tileType);
		var row = tile.row;
		var col = tile.col;
		upgradedTile.row = row;
		upgradedTile.col = col;
		upgradedTile.transform.position = GridToWorld(row, col);
		this.tiles[row][col] = upgradedTile;
		this.tiles[row][col].TileValue = tile.TileValue;
		if (battlePool.IsSpawned(tile.transform))
		{
			battlePool.Despawn(tile.transform);
		}
		upgradedTile.transform.localScale = this.zeroVector;
		upgradedTile.transform.DOScale(1f, 0.3f);
	}

	/// <summary>
	/// Centres the board on tile_offset with row 0 at the top. For 5 rows, 5 columns, tile_size 1
	/// and zero offset, cell (0,0) is at (-2, 2) and cell (4,4) at (2, -2). z is always 0.
	/// </summary>
	public Vector3 GridToWorld(int row, int col)
	{
		Vector3 result = zeroVector;
		result.x = ((float)col * this.tile_size) - ((float)this.totalColumn * this.tile_size * 0.5f) + this.tile_size * 0.5f + tile_offset.x;
		result.y = ((float)row * -this.tile_size) + ((float)this.totalRow * this.tile_size * 0.5f) - this.tile_size * 0.5f + tile_offset.y;
		return result;
	}

	/// <summary>
	/// Maps a world point, y first and then x, to (row, col) as floats by flooring. On the same 5×5
	/// board, x -2 and y 2 give row 0, col 0. Points off the board give out-of-range indices, so
	/// test the result with IsInArea.
	/// </summary>
	public Vector2 WorldToGrid(float y, float x)
	{
		float posRow = Mathf.Floor(((float)this.totalRow * this.tile_size * 0.5f - y + tile_offset.y) / this.tile_size);
		float posCol = Mathf.Floor(((float)this.totalColumn * this.tile_size * 0.5f + x - tile_offset.x) / this.tile_size);
		return new Vector2(posRow, posCol);
	}

	// Tile Type (also the resource index)
	/*
	 *  0 : Normal
	 *  1 : Vertical
	 *  2 : Horizontal
	 *  3 : Cross
	 *  4 : Hammer
	 *  5 : Diamond
	 *  6 : Star
	 *  > 6 : Mixed
	 *  8 : Hammer + Vertical
	 *  9 : Hammer + Horizontal
	 * 10 : Hammer + Cross
	 * 11 : Rainbow
	 * 12 : Rainbow + Vertical
	 * 13 : Rainbow + Horizontal
	 * 14 : Rainbow + Cross
	 * 15 : Rainbow + Star
	 * 16 : Rainbow + Hammer
	 * 17 : Rainbow + Hammer + Vertical
	 * 18 : Rainbow + Hammer + Horizontal
	 * 19 : Rainbow + Hammer + Cross
	 */
	public Belviria2048Tile GetTile(int tile, int type)
	{
		// Spawns a pooled tile and sets its sprite from the value and a base type index. Star and
		// the rainbow variants are not kept as tileType: they become overlay objects, and tileType
		// is set to the base index, so a Star request yields a Normal tile carrying a star object.
		// Leftover overlays are removed first because pooled tiles are reused.
		Belviria2048Tile tileComponent = battlePool.Spawn(BelviriaTileResource.core.tileGO.transform).GetComponent<Belviria2048Tile>();
		tileComponent.RemoveAnyStarObject();
		tileComponent.RemoveAnyRainbowObject();
		bool IsStarEffect = false;
		bool IsRainbowEffect = false;
		Transform rainbowTransform = null;

		if (type == (int)HGC.LevelTileTypeCombo.Star)
		{
			IsStarEffect = true;
			type = 0;
		}
		else if (type == (int)HGC.LevelTileTypeCombo.Rainbow)
		{
			IsRainbowEffect = true;
			type = 0; // Normal
			rainbowTransform = battlePool.Spawn(BelviriaTileResource.core.rainbowNormal);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowHorizontal)
		{
			IsRainbowEffect = true;
			type = 2; // Horizontal
			rainbowTransform = battlePool.Spawn(BelviriaTileResource.core.rainbowHorizontal);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowVertical)
		{
			IsRainbowEffect = true;
			type = 1; // Vertical
			rainbowTransform = battlePool.Spawn(BelviriaTileResource.core.rainbowVertical);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowCross)
		{
			IsRainbowEffect = true;
			type = 3; // Cross
			rainbowTransform = battlePool.Spawn(BelviriaTileResource.core.rainbowCross);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowHammer)
		{
			IsRainbowEffect = true;
			type = 4; // Hammer
			rainbowTransform = battlePool.Spawn(BelviriaTileResource.core.rainbowHammer);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowHammerVertical)
		{
			IsRainbowEffect = true;
			type = 8; // Hammer + Vertical
			rainbowTransform = battlePool.Spawn(BelviriaTileResource.core.rainbowHammerVertical);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowHammerHorizontal)
		{
			IsRainbowEffect = true;
			type = 9; // Hammer + Horizontal
			rainbowTransform = battlePool.Spawn(BelviriaTileResource.core.rainbowHammerHorizontal);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowHammerCross)
		{
			IsRainbowEffect = true;
			type = 10; // Hammer + Cross
			rainbowTransform = battlePool.Spawn(BelviriaTileResource.core.rainbowHammerCross);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowStar)
		{
			IsRainbowEffect = true;
			IsStarEffect = true;
			type = 0; // Normal
			rainbowTransform = battlePool.Spawn(BelviriaTileResource.core.rainbowNormal);
		}
		tileComponent.sprite.sprite = BelviriaTileResource.core.GetTileSprite(tile, type);
		if(tileComponent.sprite.sprite == null)
		{
			Debug.Log("Tile Sprite is Null : " + tile + " - " + type);
		}
		if (IsRainbowEffect && rainbowTransform != null)
		{
			tileComponent.SetRainbowTile(rainbowTransform);
		}

		if (IsStarEffect)
		{
			var starTransform = battlePool.Spawn(BelviriaTileResource.core.starTile);
			tileComponent.SetStarTile(starTransform);
		}
		// Reset runs after the overlays are attached and before tileType is set. Callers assign
		// TileValue themselves afterward.
		tileComponent.Reset();
		tileComponent.tileType = (HGC.LevelTileTypeCombo)type;
		return tileComponent;
	}

	/// <summary>
	/// Spawns obstacle prefab id at the cell and registers it. Obstacles flagged as embedded are
	/// parented to the cell's tile and join its list, so they move with it; the others join the
	/// cell's ObstacleData. The cell's ObstacleData must exist, so call this only for playable
	/// cells.
	/// </summary>
	public Belviria2048Obstacle GetObstacle(int id, int row, int col)
	{
		Belviria2048Obstacle obstacleComponent = battlePool.Spawn(BelviriaTileResource.core.obstacleGO[id].transform).GetComponent<Belviria2048Obstacle>();
		obstacleComponent.obstacleType = (HGC.LevelObstacle)id;
		obstacleComponent.transform.eulerAngles = BelviriaTileResource.core.obstacleGO[id].transform.eulerAngles;

		obstacleComponent.row = row;
		obstacleComponent.col = col;
		obstacleComponent.transform.position = GridToWorld(row, col);
		obstacleComponent.Init();
		if (obstacleComponent.IsEmbededWithTile)
		{
			var embededTile = this.tiles[row][col];
			if (embededTile != null)
			{
				embededTile.obstacle.Add(obstacleComponent);
				obstacleComponent.transform.SetParent(embededTile.transform, false);
				obstacleComponent.transform.localPosition = zeroVector;
			}
			else
			{
				Debug.LogError("There must be a tile on this grid !!");
			}
		}
		else
		{
			obstacles[row][col].obstacle.Add(obstacleComponent);
		}

		return obstacleComponent;
	}
	#endregion Turn Controller

	#endregion Unity Method

	#endregion Inspector Variables
}
