/*
 * Sets up and runs a 2048 adventure battle scene through a static singleton assigned in Awake.
 * Start picks the level source (a remote XML loaded in a coroutine, a local XML file, or level
 * data already held by BelviriaGameData), then calls InitializeGame, which builds the field and
 * the hero, and StartGame, which initializes the 2048 manager. GameOver sends a solved game to the
 * win panel effect and any other end type to the game over menu with a star rating. Giving up goes
 * through a confirmation dialog before reaching the 2048 manager.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using HGC;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class BelviriaBattleFieldMgr : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so other scripts can reach this manager from their Start methods.
	/// </summary>
	public static BelviriaBattleFieldMgr core;

	public GameMode gameMode;

	#region references
	[Header("References")]
	public Belviria2048Manager _2048Mgr;
	public BelviriaSmartGridWithEdge gridBase;
	public BelviriaSkill2048Manager skill2048Mgr;
	public Camera uiCamera;

	[Header("Audios")]
	public AudioSource audioSource;
	public AudioClip[] gameplayBGM;
	#endregion

	#region containers
	[Header("Container")]
	public Transform unitContainer;
	public Transform[] teamLeftSpawnPositions;				// Spawning position for team left
	public Transform[] teamRightSpawnPositions;				// Spawning position for team right
	#endregion

	#region battle ui references
	[Header("Battle UI")]
	public BelviriaGamePlayUI gameplayUI;
	public BelviriaMenuStartInfo gameStartInfo;
	public BelviriaMenuGameOver gameOverMenu;
	public BelviriaWinPanelEffect winPanelEffect;
	#endregion

	#region other
	[Header("Others")]
	public bool loadGameLevelExternalXML;
	public bool loadGameLevelLocalXML;

	private SpawnPool battlePool;
	private BelviriaSavePlayer savPlayer;
	#endregion

	#region field settings
	[Header("Field Settings")]
	public Camera fieldCamera;
	public Color[] fieldColor;
	public SpriteRenderer fieldRenderer;
	#endregion

	#region battle units
	[Header("Battle Units")]
	public List<BelviriaUnit> allActiveUnits = new List<BelviriaUnit>();
	public List<BelviriaUnit> allActiveEnemies = new List<BelviriaUnit>();
	#endregion

	#region globalvars
	private Vector3 one = Vector3.one;
	#endregion

	void Awake () {
		core = this;
	}

	// Use this for initialization
	void Start () {
		gameMode = GameMode.Adventure2048;
		// Give up stays disabled from scene start; OnGiveUpTriggered ignores clicks while it is
		// not interactable.
		gameplayUI.giveUpBtn.interactable = false;
		if(BelviriaSceneCover.core != null) BelviriaSceneCover.core.FadeOut(0.2f);

		savPlayer = BelviriaUserData.GetSelectedPlayerData();

		// Do this first
		if(battlePool == null) battlePool = PoolManager.Pools["Battle"];

		BelviriaGameData.fromGameplay = true;
		// The remote path defers InitializeGame and StartGame until the download finishes, while
		// the other two paths run them at once; PlayBGM runs immediately in every case.
		if(loadGameLevelExternalXML) {
			if(BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();
			BelviriaDialogController.core.AddDialog(DialogType.Confirm, "Please Wait", "Fetching Custom Level from Server...", 0, null, null, "Ok", "Cancel");
			StartCoroutine(IELoadExternalLevelXML("http://203.0.113.10/conn_fantasy_story/GameLevel.xml"));
		} else if(loadGameLevelLocalXML) {
			// If ReadAllText throws, InitializeGame and StartGame are never reached.
			string levelXML = System.IO.File.ReadAllText(Application.persistentDataPath + "/GameLevel.xml");
			BelviriaGameData.InitGameLevelData(levelXML, LevelDifficulty.EASY);
			InitializeGame();
			StartGame();
		} else {
			InitializeGame();
			StartGame();	
		}

		// Play selected BGM
		PlayBGM();
	}

	/// <summary>
	/// Starts the intro panel with _2048Mgr.StartGame as its callback; obstacle goals spawn the
	/// obstacle prefab indexed by the goal's obstacle type, Score2048 and CollectDiamonds goals
	/// build a tile showing the goal value, and other goal types set no mission object.
	/// </summary>
	public void AnimateGameStartInfo() {
		gameStartInfo.Activate(_2048Mgr.StartGame);
		if(_2048Mgr.currentLevelData.goalData.goalType == GoalType.Obstacles) {
			Transform obj = battlePool.Spawn(BelviriaTileResource.core.obstacleGO[(int)_2048Mgr.currentLevelData.goalData.obstacleType].transform);
			gameStartInfo.SetMissionObject(obj, _2048Mgr.GoalObjectivePointRemaining, _2048Mgr.currentLevelData.goalData.goalType, _2048Mgr.currentLevelData.goalData.obstacleType);
		} else {
			if(_2048Mgr.currentLevelData.goalData.goalType == GoalType.Score2048 || _2048Mgr.currentLevelData.goalData.goalType == GoalType.CollectDiamonds) {
				Belviria2048Tile tile = _2048Mgr.GetTile(_2048Mgr.currentLevelData.goalData.tileValue, (int)_2048Mgr.currentLevelData.goalData.goalType);
				tile.TileValue = _2048Mgr.currentLevelData.goalData.tileValue;
				gameStartInfo.SetMissionObject(tile.transform, _2048Mgr.GoalObjectivePointRemaining, _2048Mgr.currentLevelData.goalData.goalType, LevelObstacle.None);
			}
		}
	}

	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so any index from 0 to Length - 1
	/// can be picked.
	/// </summary>
	private void PlayBGM() {
		// Pick a BGM and play it
		BelviriaResource.core.PlayBGM(gameplayBGM[UnityEngine.Random.Range(0, gameplayBGM.Length)]);
	}

	/// <summary>
	/// The chapter ID is parsed to an int and passed back as a string to get the display ID, which
	/// names the map resource and selects the color at display ID minus 1, so display ID 3 uses
	/// fieldColor[2]; the loaded prefab is then replaced by its instance.
	/// </summary>
	private void InitField() {
		// We must process this first
		int chapterID = int.Parse(BelviriaGameData.currentSelectedChapterData.chapterID);

		// Load Background Map
		string bgPath = "GameMaps/FieldMaps/field_" + BelviriaGameData.GetOptimizedChapterIDDisplay(chapterID.ToString());
		fieldRenderer = Resources.Load(bgPath, typeof(SpriteRenderer)) as SpriteRenderer;
		fieldRenderer = Instantiate(fieldRenderer);

		// Change field color
		fieldCamera.backgroundColor = fieldColor[int.Parse(BelviriaGameData.GetOptimizedChapterIDDisplay(chapterID.ToString())) - 1];
	}

	private void InitHeroes() {
		// The hero comes from the save's used character, is spawned from the villager prefab at
		// the unit data's dataIndex, and is placed at the first left spawn point.
		BelviriaSaveCharacter charData = savPlayer.GetCharacterData(savPlayer.usedCharacterID);

		// Instantiate unit
		SOUnitData unitData = SOGameDatabase.core.GetUnitData(charData.charID);
		BelviriaUnit unit = battlePool.Spawn(BelviriaResource.core.villagers[unitData.dataIndex].transform).GetComponent<BelviriaUnit>();
		unit.unitData = unitData;
		unit.animator.FlipX(false);

		// Set position
		unit.transform.position = teamLeftSpawnPositions[0].position;

		// Process all
		unit.Spawn();
		unit.SetSkin(savPlayer.usedCharacterID);
		unit.SetInBattleField(true);

		// Remove all equipment
		unit.RemoveAllDisplayEquipment();

		// Instantiate equipments if any
		int count = charData.equipments.Length;
		for(int i = 0; i < count; i++) {
			// Equipment slots with null data are skipped.
			if(charData.equipments[i].data != null) {
				unit.SetEquipment(charData.equipments[i].data.item);
			}
		}

		// Check for any active skills which can be equipped to 2048 mode skill
		int unitSkill2048Count = unit.unitData.skill2048s.Length;
		for(int s = 0; s < unitSkill2048Count; s++) {
			BelviriaSaveCharacter.Skills2048 skill = charData.GetCharacterSkill2048Data(unit.unitData.skill2048s[s].id);
			// Only the first active 2048 skill found is equipped, at its saved level; passive
			// skills are passed over.
			if(skill != null && skill.data.skillCategory == Skill2048Category.Active) {
				skill2048Mgr.SetActiveSkill(skill.data, skill.level);
				break;
			}
		}

		// Finalize
		allActiveUnits.Add(unit);
	}

	/// <summary>
	/// Gets an active unit inside the battledfield.
	/// </summary>
	/// <returns>The active unit.</returns>
	/// <param name="index">Index.</param>
	public BelviriaUnit GetActiveUnit(int index = 0) {
		// With the default index 0 this returns the hero added by InitHeroes.
		return allActiveUnits[index];
	}

	IEnumerator IELoadExternalLevelXML(string url) {
		WWW www = new WWW(url); 
		yield return www;

		// If the request is still not done after the yield, the loop waits up to about 5 seconds
		// of frame time; a request that is unfinished or has an error closes the dialog and the
		// game never starts.
		float elapsedTime = 0.0f;
		while (!www.isDone) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= 5.0f) break;
			yield return null;
		}

		if(!www.isDone || !string.IsNullOrEmpty(www.error)) {
			Debug.Log("Load Failed");
			BelviriaDialogController.core.RemoveAllDialog();
			yield break;
		}

		Debug.Log("Load Success");
		Debug.Log(www.text);
		BelviriaDialogController.core.RemoveAllDialog();

		BelviriaGameData.InitGameLevelData(www.text, LevelDifficulty.EASY);
		InitializeGame();
		StartGame();
	}

	public void InitializeGame() {
		InitField();
		InitHeroes();
	}

	public void StartGame() {
		if(gameMode == GameMode.Adventure2048) {
			_2048Mgr.Init();
		}
	}

	/// <summary>
	/// Gameover the current game match.
	/// </summary>
	/// <param name="gameOverType">Game over type (Win/Loss/Draw).</param>
	public void GameOver(GameEndType gameOverType) {
		// The early return and the reset of IsGamePlaying at the end mean only the first call
		// during a match has any effect.
		if(!_2048Mgr.IsGamePlaying) return;
		uiCamera.depth = 0f;

		if(gameOverType == GameEndType.SOLVED) {
			// The win effect gets WinBonusFillAllEmptyArea as its completion callback.
			winPanelEffect.Activate(_2048Mgr.WinBonusFillAllEmptyArea);
		} else {
			ShowGameOverMenu(gameOverType);
		}

		gameplayUI.giveUpBtn.interactable = false;
		_2048Mgr.IsGamePlaying = false;
	}

	/// <summary>
	/// Shows gameover menu.
	/// </summary>
	/// <param name="gameOverType">Game over type (Win/Loss/Draw).</param>
	public void ShowGameOverMenu(GameEndType gameOverType) {
		// The check keeps an open menu from being activated again.
		if(!gameOverMenu.gameObject.activeSelf) {
			// Calculate star
			int star = 0;
			int totalStarConditions = _2048Mgr.currentLevelData.starScores.Length;
			// Thresholds are scanned from the highest down, and the first one reached gives i + 1
			// stars: with starScores {1000, 2000, 3000} and a score of 2500, index 2 fails and
			// index 1 passes, giving 2 stars; a score below every threshold gives 0.
			for(int i = totalStarConditions - 1; i >= 0; --i) {
				if(_2048Mgr.currentScore >= _2048Mgr.currentLevelData.starScores[i]) {
					star = i + 1;
					break;
				}
			}

			// Activate gameOvermenu
			gameOverMenu.Activate(_2048Mgr.currentLevelDifficulty, _2048Mgr.currentChapterData, _2048Mgr.currentLevelData, _2048Mgr.currentScore, star, gameOverType);
		}
	}

	/// <summary>
	/// Raises the give up triggered event.
	/// </summary>
	public void OnGiveUpTriggered() {
		if(!gameplayUI.giveUpBtn.interactable) return;
		BelviriaDialogController.core.AddDialog(DialogType.TwoButtons, string.Empty, "Give Up?", 2, OnGiveUpConfirm, null, "Ok", "Cancel");
		if(BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Runs only when the Ok button of the give-up dialog is pressed.
	/// </summary>
	private void OnGiveUpConfirm() {
		_2048Mgr.GiveUp();
	}
}
