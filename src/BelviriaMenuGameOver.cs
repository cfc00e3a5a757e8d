/*
 * Drives the end-of-level dialog: it records the result, unlocks what comes next and plays the win
 * or loss presentation, then handles retry, next-level and shop buttons. Activate does the
 * bookkeeping and labels at once, then schedules DelayBaseActivate half a second later, which
 * shows the player's unit, adds experience and branches to either the score, stars, medal and
 * buttons chain or the lose buttons. The fields basicObtainedEXP, totalStar, currentScore and
 * gameOverType are written by Activate and read by that later chain. Retry runs through a confirm
 * dialog, CheckEnergy and the energy animation before the battle scene reloads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using TMPro;
using UnityEngine.Advertisements;

public class BelviriaMenuGameOver : BelviriaCustomDialog
{
	/// <summary>
	/// Supplies bonusGoldPercent, which DisplayLoots adds on top of gold drops.
	/// </summary>
	public Belviria2048Manager _2048Mgr;

	/// <summary>
	/// Fetched lazily from the "Battle" pool in Activate; reward items are spawned from it and
	/// returned to it by RemoveAllLoots.
	/// </summary>
	private PathologicalGames.SpawnPool battlePool;
	public AudioClip fanfareSfx;
	public AudioClip fanfareFailedSfx;
	public AudioClip[] starSfx;
	public AudioClip medalSfx;
	public Sprite[] medalSprites;
	/// <summary>
	/// Final scale for each star in order, indexed by star position, so it needs at least as many
	/// entries as the highest star count.
	/// </summary>
	public float[] starScales = new float[] { 0.8f, 1f, 0.8f };

	public Transform topPlayerMenuTF;
	public Transform[] stars;
	public Transform[] buttons;
	public Transform[] loseButtons;
	public Transform winPanel;
	public Transform losePanel;
	public Transform medalParticle;
	public TextMeshProUGUI levelUpText;
	public Transform levelUpParticle;
	public AudioClip levelUpSfx;
	public BelviriaUnit[] characterDisplay;
	public Image medalImage;
	public Image background;
	public TextMeshProUGUI headerText;
	public TextMeshProUGUI levelDifficultyText;
	public TextMeshProUGUI scoreLabel;
	public TextMeshProUGUI scoreValue;
	public TextMeshProUGUI failedText;
	public Transform rewardItemRoot;
	public Transform lootsTF;
	public Button retryBtn;
	public Button loseRetryBtn;
	public Button levelSelectionBtn;
	public Button nextBtn;

	/// <summary>
	/// Reward items spawned for the current result; cleared and despawned by RemoveAllLoots, and
	/// scanned by IEAnimateButtons for crest items.
	/// </summary>
	private List<BelviriaRewardItem> rewardItems = new List<BelviriaRewardItem>();
	private HGC.GameEndType gameOverType;
	/// <summary>
	/// Index into characterDisplay of the one unit shown, taken from the used character's
	/// dataIndex.
	/// </summary>
	private int unitDisplayIndex;
	private int currentScore;
	private int totalStar;
	private BelviriaChapterData chapterData;
	private BelviriaLevelData levelData;

	public AudioClip missionTileLaunchSfx;
	public Transform energyAnimTransform;
	public Transform energyAnimStart;
	public Transform energyAnimTarget;
	public AudioClip energyAnimFinishSfx;
	public Transform energyAnimFinishEffect;
	public RectTransform energyminoneTextTransform;
	public Transform blockCoverTF;

	[Header("Main References")]
	public Image levelBar;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI goldText;
	public TextMeshProUGUI diamondText;
	public TextMeshProUGUI energyText;
	public Image xpBar;
	public Image unitCharacterGraphics;
	public BelviriaObjectUIShowAndHide topPanelUI;

	/// <summary>
	/// Base experience chosen in Activate (first clear, repeat or loss) and scaled by stars in
	/// DelayBaseActivate.
	/// </summary>
	private float basicObtainedEXP;

	/// <summary>
	/// Set on every Activate call, so it points at the most recently activated instance.
	/// </summary>
	public static BelviriaMenuGameOver core;

	public GameObject skillPanel;
	public GameObject canvasTutorial;
	public Image canvasOverlay;
	public BelviriaInsufficientEnergyMenu energyMenu;

	/// <summary>
	/// Editor-only replay: closes the dialog and reruns the full win path for easy chapter 1 level
	/// 1 with score 200 and 3 stars, which also records and saves that level's progress.
	/// </summary>
	[ContextMenu("Re Animate")]
	public void ReAnimate()
	{
		Deactivate();

		BelviriaWorldData worldData = BelviriaGameData.GetWorldData(HGC.LevelDifficulty.EASY);
		BelviriaChapterData chapter = worldData.GetChapterData("1");
		BelviriaLevelData level = chapter.GetLevelData("1");
		Activate(HGC.LevelDifficulty.EASY, chapter, level, 200, 3, HGC.GameEndType.SOLVED);
	}

	/// <summary>
	/// Does all data work immediately and defers the visible dialog; the delayed call reads fields
	/// set further down in this method, so they must be assigned before the half second elapses.
	/// </summary>
	public void Activate(HGC.LevelDifficulty levelDifficulty, BelviriaChapterData chapterData, BelviriaLevelData levelData, int score, int totalStar, HGC.GameEndType type)
	{
		// Invoked by name, so renaming DelayBaseActivate silently stops the dialog from appearing.
		Invoke("DelayBaseActivate", 0.5f);
		core = this;

		if (battlePool == null)
		{
			battlePool = PoolManager.Pools["Battle"];
		}

		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}

		this.chapterData = chapterData;
		this.levelData = levelData;
		this.gameOverType = type;

		if (BelviriaBattleFieldMgr.core.fieldRenderer != null)
		{
			background.sprite = BelviriaBattleFieldMgr.core.fieldRenderer.sprite;
		}

		blockCoverTF.gameObject.SetActive(false);

		BelviriaResource.core.bgmSource.Stop();

		topPlayerMenuTF.gameObject.SetActive(false);

		HideAllButtons();
		HideAllStars();

		#region 1. Win/Loss Display

		if (this.gameOverType == HGC.GameEndType.SOLVED)
		{
			winPanel.gameObject.SetActive(true);
			losePanel.gameObject.SetActive(false);

			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
			playerData.currentSelectedDifficulty = BelviriaGameData.currentLevelDifficulty;

			BelviriaSavePlayer.LevelSaveData pastSavedData = playerData.GetLevelSaveData(levelDifficulty, chapterData.chapterID, levelData.levelID);
			// Read before FinishLevel marks the level finished, so a first clear still earns
			// xpFirst rather than xpRepeat.
			if (pastSavedData.finished)
			{
				basicObtainedEXP = chapterData.xpRepeat;
			}
			else
			{
				basicObtainedEXP = chapterData.xpFirst;
			}

			playerData.FinishLevel(levelDifficulty, chapterData.chapterID, levelData.levelID, score, totalStar);

			#region ----- NEXT LEVEL PROGRESS [START] -----

			// IDs are strings in the data; int.Parse throws on a non-numeric ID.
			int curLevelID = int.Parse(levelData.levelID);
			int nextLevelID = curLevelID + 1;

			// One-based difficulty used with the chapter offsets below: chapter IDs of one-based
			// difficulty 2 start at 1001 and of 3 at 10001, matching the chapters unlocked further
			// down.
			int nextDiff = (int)playerData.currentSelectedDifficulty + 1;

			int curChapterID = int.Parse(chapterData.chapterID);
			int nextChapterID = curChapterID + 1;

			// With one added, the test below passes while nextLevelID is at most the level count;
			// for a 20-level chapter, clearing level 19 unlocks 20, clearing 20 moves on to
			// chapters.
			int totalLevelData = chapterData.levelData.Length + 1;


			if (nextLevelID < totalLevelData)
			{
				playerData.UnlockLevel(levelDifficulty, chapterData.chapterID, nextLevelID.ToString());

			}
			else
			{
				int chapterDivider = 0;
				int nextOrCurDiff = nextDiff;
				switch(nextOrCurDiff)
				{
					case 2: { chapterDivider = 1000; } break;
					case 3: { chapterDivider = 10000; } break;
				}

				// Offset chapter IDs need the offset added to the bound: with 10 medium chapters,
				// clearing in chapter 1009 gives 1010 < 10 + 1 + 1000 and unlocks 1010, while
				// clearing in 1010 gives 1011, which fails and moves to the next difficulty.
				if (nextChapterID < BelviriaGameData.GetWorldData(levelDifficulty).chapterData.Length + 1 + chapterDivider)
				{
					playerData.UnlockChapter(levelDifficulty, nextChapterID.ToString());
					playerData.UnlockLevel(levelDifficulty, nextChapterID.ToString(), "1");
				}
				else
				{
					// val - 1 below equals the current difficulty's enum value plus one, the next
					// difficulty, and the guard keeps it within the number of worlds.
					int val = nextDiff + 1;
					if (val < BelviriaGameData.allWorldData.Length + 1)
					{
						HGC.LevelDifficulty nextAvailableDifficulty = (HGC.LevelDifficulty)(val - 1);
						switch (nextAvailableDifficulty)
						{
							case HGC.LevelDifficulty.MEDIUM:
							{
								playerData.UnlockChapter(nextAvailableDifficulty, 1001.ToString());
								playerData.UnlockLevel(nextAvailableDifficulty, 1001.ToString(), "1");
								playerData.lastProgressChapter = "1001";
								playerData.lastProgressLevel = "1";
							}
							break;

							case HGC.LevelDifficulty.HARD:
							{
								playerData.UnlockChapter(nextAvailableDifficulty, 10001.ToString());
								playerData.UnlockLevel(nextAvailableDifficulty, 10001.ToString(), "1");
								playerData.lastProgressChapter = "10001";
								playerData.lastProgressLevel = "1";
							}
							break;
						}
						
						// Reaching the last difficulty points the player's saved position at
						// medium chapter 1010 level 20 rather than at the hard chapter just
						// unlocked; OnNextTriggered applies the same redirect.
						playerData.lastSelectedDifficulty = nextAvailableDifficulty;
						if (playerData.lastSelectedDifficulty == HGC.LevelDifficulty.HARD) {
							playerData.lastSelectedDifficulty = HGC.LevelDifficulty.MEDIUM;
							playerData.lastProgressChapter = "1010";
							playerData.lastProgressLevel = "20";
						}
					}
				}
			}
			
			#endregion ----- NEXT LEVEL PROGRESS [END] -----

			#region ----- ACHIEVEMENT PROGRESS [START] -----

			// Matches the raw parsed chapter ID, so only chapters 1 to 10 progress these; offset
			// chapters such as 1001 match none of them.
			if (curChapterID == 1)
			{
				// Each chapter achievement is passed the smallest star count across that chapter's
				// levels.
				playerData.ProgressAchievement("acv_ch_prairie", 1, playerData.GetSmallestStarChapterLevel(levelDifficulty, chapterData.chapterID));
			}
			else if (curChapterID == 2)
			{
				playerData.ProgressAchievement("acv_ch_beach", 1, playerData.GetSmallestStarChapterLevel(levelDifficulty, chapterData.chapterID));
			}
			else if (curChapterID == 3)
			{
				playerData.ProgressAchievement("acv_ch_undersea", 1, playerData.GetSmallestStarChapterLevel(levelDifficulty, chapterData.chapterID));
			}
			else if (curChapterID == 4)
			{
				playerData.ProgressAchievement("acv_ch_desert", 1, playerData.GetSmallestStarChapterLevel(levelDifficulty, chapterData.chapterID));
			}
			else if (curChapterID == 5)
			{
				playerData.ProgressAchievement("acv_ch_forest", 1, playerData.GetSmallestStarChapterLevel(levelDifficulty, chapterData.chapterID));
			}
			else if (curChapterID == 6)
			{
				playerData.ProgressAchievement("acv_ch_ruin", 1, playerData.GetSmallestStarChapterLevel(levelDifficulty, chapterData.chapterID));
			}
			else if (curChapterID == 7)
			{
				playerData.ProgressAchievement("acv_ch_maze", 1, playerData.GetSmallestStarChapterLevel(levelDifficulty, chapterData.chapterID));
			}
			else if (curChapterID == 8)
			{
				playerData.ProgressAchievement("acv_ch_hills", 1, playerData.GetSmallestStarChapterLevel(levelDifficulty, chapterData.chapterID));
			}
			else if (curChapterID == 9)
			{
				playerData.ProgressAchievement("acv_ch_peak", 1, playerData.GetSmallestStarChapterLevel(levelDifficulty, chapterData.chapterID));
			}
			else if (curChapterID == 10)
			{
				playerData.ProgressAchievement("acv_ch_fort", 1, playerData.GetSmallestStarChapterLevel(levelDifficulty, chapterData.chapterID));
			}
			
			
			int targetChapter = playerData.GetAchievementTarget("acv_lvl_chapter");
			// Progresses only when this level is exactly the chapter and level stored as the
			// achievement's target.
			if (curChapterID == targetChapter && curLevelID == playerData.GetAchievementIntValue("acv_lvl_chapter"))
			{
				playerData.ProgressAchievement("acv_lvl_chapter", 1, targetChapter);
			}
			
			#endregion ----- ACHIEVEMENT PROGRESS [END] -----


			// One save after unlocks and achievements, so all of them are persisted together.
			playerData.SaveWorldData();

			BelviriaResource.core.PlaySE(fanfareSfx);

			// The energy animation in AnimateEnergy flies toward whichever retry button this
			// branch shows.
			energyAnimTarget = retryBtn.transform;
			energyAnimFinishEffect.position = retryBtn.transform.position;
			energyminoneTextTransform.position = retryBtn.transform.position;
		}
		else
		{
			// A loss still earns xpLose, scaled by stars later in DelayBaseActivate.
			basicObtainedEXP = chapterData.xpLose;

			winPanel.gameObject.SetActive(false);
			losePanel.gameObject.SetActive(true);

			// An end type not listed here leaves failedText with whatever text it already had.
			if (this.gameOverType == HGC.GameEndType.OUT_OF_MOVES)
			{
				this.failedText.text = "Out of Moves!";
			}
			else if (this.gameOverType == HGC.GameEndType.STUCK)
			{
				this.failedText.text = "Stuck!";
			}
			else if (this.gameOverType == HGC.GameEndType.TIMES_UP)
			{
				this.failedText.text = "Times Up!";
			}
			else if (this.gameOverType == HGC.GameEndType.GIVE_UP)
			{
				this.failedText.text = "Give Up!";
			}

			BelviriaResource.core.PlaySE(fanfareFailedSfx);

			energyAnimTarget = loseRetryBtn.transform;
			energyAnimFinishEffect.position = loseRetryBtn.transform.position;
			energyminoneTextTransform.position = loseRetryBtn.transform.position;

			// On a loss the top player bar appears at once; on a win it waits until
			// IEAnimateButtons finishes.
			topPlayerMenuTF.gameObject.SetActive(true);
			topPanelUI.Show();

			RefreshPlayerInfo();
		}
		#endregion

		this.medalParticle.gameObject.SetActive(false);
		this.levelUpParticle.gameObject.SetActive(false);
		this.medalImage.gameObject.SetActive(false);
		this.currentScore = score;
		this.totalStar = totalStar;

		#region ----- 2. TEXT LABELING [START] -----

		// Builds a header such as the translated "level" word, the chapter as shown by
		// GetOptimizedChapterIDDisplay, a hyphen and the level ID.
		this.headerText.text = HinolanguageMgr.core.GetTranslateFromID("level") + " " + BelviriaGameData.GetOptimizedChapterIDDisplay(chapterData.chapterID) + "-" + levelData.levelID;
		this.levelDifficultyText.text = levelDifficulty.ToString();
		this.levelDifficultyText.color = SOGameDatabase.core.GetDifficultyData(levelDifficulty).color;

		#endregion ----- TEXT LABELING [END] -----

		#region ----- 3. TELEMETRY [START] -----

		if (BelviriaServiceAnalytics.core != null)
		{
			// Telemetry Event : Progress Game
			BelviriaServiceAnalytics.core.Log("ChapterLevel_" + type + "_" + chapterData.chapterID + "-" + levelData.levelID);
		}

		#endregion ----- TELEMETRY [END] -----
	}

	/// <summary>
	/// Runs half a second after Activate through Invoke; shows the base dialog, then the unit and
	/// the result animations.
	/// </summary>
	void DelayBaseActivate()
	{
		base.Activate();

		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter charData = playerData.GetCharacterData(playerData.usedCharacterID);
		SOUnitData charProperties = SOGameDatabase.core.GetUnitData(playerData.usedCharacterID);

		unitDisplayIndex = charProperties.dataIndex;

		#region ----- 1. ACTIVATE UNITS [START] -----

		int len1 = characterDisplay.Length;
		for (int i = 0; i < len1; i++)
		{
			// Only the display slot matching the unit's dataIndex stays active; the others are
			// hidden.
			characterDisplay[i].gameObject.SetActive(i == unitDisplayIndex);
		}

		characterDisplay[charProperties.dataIndex].unitData = charProperties;
		characterDisplay[charProperties.dataIndex].Spawn();
		characterDisplay[charProperties.dataIndex].SetSkin(playerData.usedCharacterID);
		// Equipment is cleared before the loop adds the current set, so items from an earlier
		// showing do not remain.
		characterDisplay[charProperties.dataIndex].RemoveAllDisplayEquipment();

		int len2 = charData.equipments.Length;
		for (int i = 0; i < len2; i++)
		{
			// Empty equipment slots have null data and are skipped.
			if (charData.equipments[i].data != null)
			{
				characterDisplay[charProperties.dataIndex].SetEquipment(charData.equipments[i].data.item);
			}
		}

		#endregion ----- ACTIVATE UNITS [END] -----

		#region ----- 2. OBTAINED EXPERIENCE CALCULATION [START] -----

		// Stars scale a bonus on the base: with base 100, 3 stars give 200, 1 star about 133.3 and
		// 0 stars 100.
		float obtainedExp = basicObtainedEXP + (basicObtainedEXP * ((float)this.totalStar / 3f));

		// Added to a static total rather than assigned, so experience from several results
		// accumulates there until other code consumes it.
		BelviriaGameData.lastGameObtainedXP += obtainedExp;

		#endregion ----- OBTAINED EXPERIENCE CALCULATION [END] -----

		#region ----- 3. DISPLAY BASED ON WIN/LOSS [START] -----

		if (this.gameOverType == HGC.GameEndType.SOLVED)
		{
			// The score count-up starts a quarter second later and ends by starting the star
			// animation.
			Invoke("AnimateScore", 0.25f);
			DisplayLoots();
		}
		else
		{
			characterDisplay[unitDisplayIndex].animator.SetAnimation("lose_" + characterDisplay[unitDisplayIndex].unitData.animId, true, 0, true);
			StartCoroutine(IEAnimateLoseButtons());
		}

		#endregion ----- DISPLAY BASED ON WIN/LOSS [END] -----

		// Runs on both win and loss, after the result display is started.
		CheckSkillTutorialBugs();
	}

	/// <summary>
	/// If Tutorial14 is done but Tutorial14_2 is not, runs Tutorial14_2; otherwise, if the skill
	/// panel is still open, closes it with the tutorial canvas and fades the overlay out over half
	/// a second before hiding it.
	/// </summary>
	private void CheckSkillTutorialBugs()
	{
		if (BelviriaMenuEvents.core != null)
		{
			if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial14") && !BelviriaMenuEvents.core.IsEventCompleted("Tutorial14_2"))
			{
				BelviriaMenuEvents.core.ExecuteEvent("Tutorial14_2");
			}
			else if (skillPanel.activeSelf)
			{
				skillPanel.SetActive(false);
				canvasTutorial.SetActive(false);
				canvasOverlay.DOFade(0f, 0.5f).OnComplete(() => {
					canvasOverlay.gameObject.SetActive(false);
				});
			}
		}
	}

	private void LevelUpTextFinished()
	{
		levelUpText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Rolls every loot entry of the level, spawns a reward item for each one that drops, grants it
	/// to the player and saves items once at the end; does nothing when loots is null or empty.
	/// </summary>
	void DisplayLoots()
	{
		if (levelData.loots != null)
		{
			int len = levelData.loots.Length;
			if (len > 0)
			{
				BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();

				rewardItems.Clear();
				for (int i = 0; i < len; i++)
				{
					BelviriaMaterialLootsData loot = levelData.loots[i];

					bool wideningTutorial = false;
					// Before Tutorial15 is completed, crestWarrior always drops with quantity 3,
					// skipping the roll and random quantity.
					if (loot.item.id == "crestWarrior" && !BelviriaMenuEvents.core.IsEventCompleted("Tutorial15"))
					{
						wideningTutorial = true;
					}

					// The integer range gives 0 to 100 inclusive; with percentage 30, rolls 0
					// through 30 succeed, 31 of 101 outcomes.
					int percentageChance = UnityEngine.Random.Range(0, 101);
					if (percentageChance <= loot.percentage || wideningTutorial)
					{
						int quantity = loot.quantity;
						if (loot.randomizeValue)
						{
							// Randomized quantity falls between 1 and the listed quantity
							// inclusive.
							quantity = UnityEngine.Random.Range(1, quantity + 1);
						}

						if (wideningTutorial)
						{
							quantity = 3;
						}

						if (loot.item.subCategory == HGC.ItemSubCategory.Golds)
						{
							if (_2048Mgr.bonusGoldPercent > 0f)
							{
								// Gold bonus is a percent rounded to whole units: 50 gold with a
								// 20 percent bonus becomes 50 + 10 = 60.
								quantity = quantity + Mathf.RoundToInt(quantity * _2048Mgr.bonusGoldPercent * 0.01f);
							}
						}

						BelviriaRewardItem reward = battlePool.Spawn(rewardItemRoot).GetComponent<BelviriaRewardItem>();

						reward.SetItemData(loot.item, quantity);

						// Passing false keeps the local transform values when moving under lootsTF
						// rather than preserving the world position.
						reward.transform.SetParent(lootsTF, false);

						Vector3 tmp = reward.transform.localPosition;
						// Z is zeroed so the item sits on the layout plane of its new parent.
						tmp.z = 0;
						reward.transform.localPosition = tmp;

						rewardItems.Add(reward);

						// The reward is granted here; the single SaveAllItems after the loop
						// persists all grants.
						player.GetNewItemData(loot.item.id, quantity);
					}
				}

				player.SaveAllItems();
			}
		}
	}

	private void AnimateScore()
	{
		// Counts the displayed score from 0 to currentScore over one second, fast at first and
		// slowing at the end, then chains into AnimateStars.
		DOVirtual.Float(0, currentScore, 1f, (value) =>
		{
			scoreValue.text = Mathf.RoundToInt(value).ToString();
			scoreValue.ConvertToMoneyFormat();
		})
		.SetEase(Ease.OutQuint)
		.OnComplete(AnimateStars);
	}

	private void HideAllStars()
	{
		int len = stars.Length;
		for (int i = 0; i < len; i++)
		{
			stars[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Empties rewardItems front to back, returning each item to the pool only if the pool still
	/// lists it as spawned.
	/// </summary>
	public void RemoveAllLoots()
	{
		while (rewardItems.Count > 0)
		{
			if (battlePool.IsSpawned(rewardItems[0].transform))
			{
				battlePool.Despawn(rewardItems[0].transform);
			}
			rewardItems.RemoveAt(0);
		}
		rewardItems.Clear();
	}

	private void HideAllButtons()
	{
		int len = buttons.Length;
		for (int i = 0; i < len; i++)
		{
			buttons[i].gameObject.SetActive(false);
		}

		len = loseButtons.Length;
		for (int i = 0; i < len; i++)
		{
			loseButtons[i].gameObject.SetActive(false);
		}
	}

	#region ----- 2. ANIMATE STARS [START] -----

	private void AnimateStars()
	{
		StartCoroutine(IEAnimateStars());
	}

	/// <summary>
	/// Shows stars one by one: each pops from scale 3 to its starScales entry, and after 0.3
	/// seconds the unit greets and a star sound plays, with 0.15 seconds more before the next;
	/// stars, starScales and starSfx must cover totalStar.
	/// </summary>
	IEnumerator IEAnimateStars()
	{
		int currentStar = 0;
		while (currentStar < totalStar)
		{
			// Killing tweens on the star first stops an earlier pop from fighting this one when
			// the dialog is replayed.
			DOTween.Kill(stars[currentStar]);
			stars[currentStar].transform.localScale = new Vector3(3f, 3f, 3f);
			stars[currentStar].gameObject.SetActive(true);
			stars[currentStar].DOScale(starScales[currentStar], 1f).SetEase(Ease.OutElastic);
			yield return new WaitForSeconds(0.3f);
			AnimateCharacterDisplay(currentStar);
			++currentStar;
			yield return new WaitForSeconds(0.15f);
		}

		// For no stars obtained
		if (totalStar == 0) {
			StartCoroutine(IEAnimateButtons());
		}
		else {
			StartCoroutine(IEAnimateMedal());
		}
	}
	#endregion ----- ANIMATE STARS [END] -----

	private void AnimateCharacterDisplay(int currentStar)
	{
		characterDisplay[unitDisplayIndex].animator.SetAnimation("greeting_" + characterDisplay[unitDisplayIndex].unitData.animId, false, 0, true);

		BelviriaResource.core.PlaySE(starSfx[currentStar]);
	}

	/// <summary>
	/// Only reached with at least one star; the sprite index is star count minus one, so 3 stars
	/// use medalSprites[2].
	/// </summary>
	IEnumerator IEAnimateMedal()
	{
		medalParticle.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.6f);
		DOTween.Kill(medalImage.transform);
		medalImage.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		medalImage.sprite = medalSprites[totalStar - 1];
		medalImage.gameObject.SetActive(true);

		BelviriaResource.core.PlaySE(medalSfx);

		medalImage.transform.DOScale(1f, 1f).SetEase(Ease.OutElastic);
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(IEAnimateButtons());
	}

	/// <summary>
	/// The do-while shows one button before testing, so buttons must hold at least one entry; each
	/// appears 0.1 seconds after the last and pops from 0.3 to full scale.
	/// </summary>
	IEnumerator IEAnimateButtons()
	{
		int ln = buttons.Length;
		int curIndex = 0;
		do
		{
			yield return new WaitForSeconds(0.1f);
			DOTween.Kill(buttons[curIndex]);
			buttons[curIndex].localScale = new Vector3(0.3f, 0.3f, 0.3f);
			buttons[curIndex].gameObject.SetActive(true);
			buttons[curIndex].DOScale(1f, 1f).SetEase(Ease.OutElastic);
			++curIndex;
		} while (curIndex < ln);

		topPlayerMenuTF.gameObject.SetActive(true);
		topPanelUI.Show();

		RefreshPlayerInfo();

		// TUTORIAL TO EQUIPMENT SCENE
		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial08"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial09");
		}

		// EXECUTE WIDEN/SWING TROOP TUTORIAL
		int rewardCount = rewardItems.Count;
		if (rewardCount > 0)
		{
			for (int i=0; i<rewardCount; i++)
			{
				BelviriaRewardItem item = rewardItems[i];
				// Any reward whose item ID contains "crest" starts Tutorial15_0 once, then the
				// scan stops.
				if (item.itemData.id.Contains("crest"))
				{
					BelviriaMenuEvents.core.ExecuteEvent("Tutorial15_0");
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same staggered pop as IEAnimateButtons for the lose buttons, which must also be non-empty;
	/// it refreshes the top bar without calling topPanelUI.Show.
	/// </summary>
	IEnumerator IEAnimateLoseButtons()
	{
		int ln = loseButtons.Length;
		int curIndex = 0;
		do
		{
			yield return new WaitForSeconds(0.1f);
			DOTween.Kill(loseButtons[curIndex]);
			loseButtons[curIndex].localScale = new Vector3(0.3f, 0.3f, 0.3f);
			loseButtons[curIndex].gameObject.SetActive(true);
			loseButtons[curIndex].DOScale(1f, 1f).SetEase(Ease.OutElastic);
			++curIndex;
		} while (curIndex < ln);

		topPlayerMenuTF.gameObject.SetActive(true);

		RefreshPlayerInfo();
	}

	#region ----- ON MENU DEACTIVATE [START] -----

	/// <summary>
	/// Returns spawned loot to the pool, then kills every DOTween tween in the scene, not just this
	/// dialog's.
	/// </summary>
	public override void Deactivate() {
		RemoveAllLoots();
		// KILL ONGOING ANIMASTION
		DOTween.KillAll();
	}

	#endregion ----- ON MENU DEACTIVATE [END] -----

	#region ----- EVENTS [START] -----

	/// <summary>
	/// Computes the level after the current selection, stores it in the static next-selection
	/// fields and loads the map scene, which reads them.
	/// </summary>
	public void OnNextTriggered()
	{
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}

		// The next target comes from the static current selection in BelviriaGameData, not from
		// the data passed to Activate. nextDiff is one-based, with the same chapter offsets as
		// above.
		int nextDiff = (int)BelviriaGameData.currentLevelDifficulty + 1;
		int nextChapterID = int.Parse(BelviriaGameData.currentSelectedChapterData.chapterID);
		int nextLevelID = int.Parse(BelviriaGameData.currentSelectedLevelData.levelID);
		Debug.Log(nextDiff + " - " + nextChapterID + " - " + nextLevelID);

		int chapterDivider = 0;
		switch (nextDiff)
		{
			case 2: { chapterDivider = 1000; } break;
			case 3: { chapterDivider = 10000; } break;
		}

		nextLevelID++;
		BelviriaWorldData worldData = BelviriaGameData.GetWorldData(BelviriaGameData.currentLevelDifficulty);
		// Past the last level, moves to the next chapter; for an easy chapter of 10 levels, level
		// 10 gives 11, so the chapter increases and, if it exists, the level resets to 1.
		if (nextLevelID > BelviriaGameData.currentSelectedChapterData.levelData.Length)
		{
			nextChapterID++;
			Debug.Log(nextDiff + " - " + nextChapterID + " - " + nextLevelID);

			// Past the last chapter of this difficulty, the target first clamps to the current
			// last chapter and level and the difficulty steps up.
			if (nextChapterID > worldData.chapterData.Length + chapterDivider)
			{
				nextChapterID = worldData.chapterData.Length + chapterDivider;
				nextLevelID = BelviriaGameData.currentSelectedChapterData.levelData.Length;
				nextDiff++;
				Debug.Log(nextDiff + " - " + nextChapterID + " - " + nextLevelID);

				// No further difficulty: the target stays clamped at the last chapter and level.
				if (nextDiff > BelviriaGameData.allWorldData.Length)
				{
					nextDiff = BelviriaGameData.allWorldData.Length;
					nextChapterID = worldData.chapterData.Length + chapterDivider;
					nextLevelID = BelviriaGameData.currentSelectedChapterData.levelData.Length;
				}
				else
				{
					switch (nextDiff)
					{
						case 2: { chapterDivider = 1000; } break;
						case 3: { chapterDivider = 10000; } break;
					}

					// Otherwise the target is the first level of the next difficulty's first
					// chapter, such as 1001 level 1 for one-based difficulty 2.
					nextChapterID = 1 + chapterDivider;
					nextLevelID = 1;
				}
			}
			else
			{
				nextLevelID = 1;
			}
		}

		BelviriaGameData.fromGameplay = true;
		Debug.Log(nextDiff + " - " + nextChapterID + " - " + nextLevelID);

		// Same redirect as at the end of Activate: any target on one-based difficulty 3 becomes
		// medium chapter 1010 level 20.
		if (nextDiff == 3)
		{
			nextDiff = 2;
			nextChapterID = 1010;
			nextLevelID = 20;
		}

		// Converting back from one-based to the enum value.
		BelviriaGameData.nextSelectedLevelDifficulty = (HGC.LevelDifficulty)(nextDiff - 1);
		BelviriaGameData.nextSelectedChapterData = BelviriaGameData.GetWorldData(BelviriaGameData.nextSelectedLevelDifficulty).GetChapterData(nextChapterID.ToString());
		BelviriaGameData.nextSelectedLevelData = BelviriaGameData.nextSelectedChapterData.GetLevelData(nextLevelID.ToString());

		Deactivate();
		blockCoverTF.gameObject.SetActive(true);
		// The block cover stops further taps on the dialog while the scene loads after the 2
		// second argument.
		BelviriaRootController.instance.LoadScene("MapSelection", 2f);
	}

	public void OnLevelSelectionTriggered()
	{
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}

		Deactivate();
		blockCoverTF.gameObject.SetActive(true);
		BelviriaRootController.instance.LoadScene("MapSelection", 2f);
	}

	public void OnRetryTriggered()
	{
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}

		// CheckEnergy is the callback run by the confirm dialog, so retrying always passes through
		// the energy check.
		BelviriaDialogController.core.AddDialog(2, string.Empty, "Retry Game?", 2, CheckEnergy);
	}

	/// <summary>
	/// Invoked by name from AnimateEnergy after the energy flight finishes.
	/// </summary>
	void Retry()
	{
		Deactivate();
		BelviriaRootController.instance.LoadScene("BattleField2048", 0);
	}

	#endregion ----- EVENTS [END] -----

	public void RefreshPlayerInfo()
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

		int tribeVillCount = SOGameDatabase.core.villageData.upgradeData.Count;

		levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl") + " " + playerData.level;
		// Experience is truncated to a whole number before division: 45.7 of the 100 needed for
		// the next level shows 0.45.
		levelBar.fillAmount = (float)(int)playerData.exp / (float)BelviriaGameData.GetEXPToLevelPlayer((int)playerData.level + 1);

		goldText.text = playerData.golds.ToString();
		goldText.ConvertToMoneyFormat();

		diamondText.text = playerData.diamonds.ToString();
		diamondText.ConvertToMoneyFormat();

		BelviriaEnergyTimeSync.core.UpdateEnergyDisplay();

		unitCharacterGraphics.sprite = SOGameDatabase.core.GetUnitData(playerData.usedCharacterID).cardSprite;
		unitCharacterGraphics.SetNativeSize();

		Debug.Log("Refresh : " + playerData.level);
	}

	/// <summary>
	/// With energy left, spends one, progresses the daily play achievement, saves and plays the
	/// energy flight that ends in Retry; without energy, opens the energy menu, passing true when a
	/// rewarded video can be shown.
	/// </summary>
	public void CheckEnergy()
	{
			BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
			if (player.energy > 0)
			{
				player.UseEnergy();
				player.ProgressAchievement("acv_daily_play");
				player.Save();
				
				RefreshPlayerInfo();

				AnimateEnergy();

				// Covering input here prevents a second retry while the animation and delayed
				// Retry are pending.
				blockCoverTF.gameObject.SetActive(true);
				
				if (BelviriaServiceAnalytics.core != null)
				{
					BelviriaServiceAnalytics.core.Log("Debug_RetryGame");
				}
			}
			else if (BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo"))
			{
				if (BelviriaResource.core != null)
				{
					BelviriaResource.core.PlaySelectSFX();
				}

				this.energyMenu.Activate(true);
			}
			else
			{
				if (BelviriaResource.core != null)
				{
					BelviriaResource.core.PlaySelectSFX();
				}

				this.energyMenu.Activate(false);
			}

		BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Closes the energy menu if open and plays a rewarded video that calls GetEnergyFinish.
	/// </summary>
	public void GetEnergyAction()
	{
		if (this.energyMenu.gameObject.activeSelf)
		{
			this.energyMenu.Deactivate();
		}

		BelviriaServiceVideoAds.core.PlayVideo(true, GetEnergyFinish, "GameOver");
	}

	/// <summary>
	/// Grants 2 energy through the rewards menu, saves and refreshes the bar; the callback's
	/// integer argument is not used.
	/// </summary>
	void GetEnergyFinish(int _val)
	{
		BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
		
		BelviriaRewardsMenu.core.Activate();
		BelviriaRewardsMenu.core.AddItem(SOGameDatabase.core.GetItemData("energy"), 2);
		BelviriaRewardsMenu.core.SaveAllItem();
		
		player.Save();
		RefreshPlayerInfo();
	}

	/// <summary>
	/// Flies the energy icon from its start point to the visible retry button over 1.2 seconds
	/// while it scales up and back, two 0.6 second yoyo loops that match the flight; on arrival it
	/// plays the finish effect and rising minus text, then calls Retry 1.5 seconds later.
	/// </summary>
	private void AnimateEnergy()
	{
		BelviriaResource.core.PlaySE(missionTileLaunchSfx);

		this.energyAnimTransform.position = energyAnimStart.position;
		this.energyAnimTransform.gameObject.SetActive(true);

		Vector3 energyTarget = this.energyAnimTarget.position;
		// Z is forced to 10 for the flight's end point instead of taking the button's own depth.
		energyTarget.z = 10f;

		this.energyAnimTransform.localScale = Vector3.one;
		this.energyAnimTransform.DOMove(energyTarget, 1.2f).SetEase(Ease.InOutQuad)
			.OnComplete(()=> {
				this.energyAnimTransform.gameObject.SetActive(false);
				BelviriaResource.core.PlaySE(energyAnimFinishSfx);
				// Turned off and on again so the effect restarts even if it was still active from
				// a previous run.
				this.energyAnimFinishEffect.gameObject.SetActive(false);
				this.energyAnimFinishEffect.gameObject.SetActive(true);

				this.energyminoneTextTransform.gameObject.SetActive(true);
				this.energyminoneTextTransform.DOAnchorPosY(this.energyminoneTextTransform.anchoredPosition.y + 15f, 0.8f)
					.OnComplete(()=> {
						this.energyminoneTextTransform.gameObject.SetActive(false);
					});

				Invoke("Retry", 1.5f);
		});
		this.energyAnimTransform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.6f).SetLoops(2, LoopType.Yoyo);
	}

	/// <summary>
	/// Opens the premium shop on the given tab unless it is already open; callers use 0 for
	/// diamonds, 1 for gold and 2 for goods.
	/// </summary>
	public void OnPremiumShopBtnTriggered(int tabIndex)
	{
		if (BelviriaMenuResourcesRef.core.IsMenuActive(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop))
		{
			return;
		}

		GameObject shopGO = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop);
		if (shopGO != null)
		{
			BelviriaPremiumShopMenu premiumShop = shopGO.GetComponent<BelviriaPremiumShopMenu>();
			premiumShop.IsLoadFromResource = true;
			premiumShop.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop;
			premiumShop.Activate(null, tabIndex);
		}

		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnMoreGoldBtnTriggered()
	{
		OnPremiumShopBtnTriggered(1);
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnMoreDiamondBtnTriggered()
	{
		OnPremiumShopBtnTriggered(0);
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnMoreGoodsBtnTriggered()
	{
		if (this.energyMenu.gameObject.activeSelf)
		{
			this.energyMenu.Deactivate();
		}

		OnPremiumShopBtnTriggered(2);
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnPlayerProfileBtnTriggered()
	{
		GameObject playerProfileGO = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile);
		if (playerProfileGO != null)
		{
			BelviriaPlayerProfileMenu profile = playerProfileGO.GetComponent<BelviriaPlayerProfileMenu>();
			profile.IsLoadFromResource = true;
			profile.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile;
			// The profile opens with the topmost active menu as the object passed to Activate, or
			// null when none is open.
			int ln = BelviriaMenu.activeMenus.Count;
			if (ln == 0)
            {
	            profile.Activate(null);
            }
            else
            {
	            profile.Activate(BelviriaMenu.activeMenus[ln - 1].gameObject);
            }
		}

		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}
}
