/*
 * Drives the chapter map screen. On Start it binds the chapter data for a difficulty, places the
 * selected hero on its last stand point and scrolls the view to it. When loadGameLevelExternalXML
 * is set, it first fetches level XML from a server. After a battle, InitializeParameters may
 * advance the saved progress, and a chain of Invoke and DOTween callbacks then plays XP drops,
 * fills the XP bar with level-ups, walks the hero to the new stand point and shows the level info.
 * coverBlockOverlay acts as a shared input lock for these sequences, while a coroutine switches
 * nearby map sections and their background images on and off by screen position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Facebook.Unity;
using PathologicalGames;

public class BelviriaMapLevelSelectionController : MonoBehaviour {
	/// <summary>
	/// Assigned in Start, so other objects can reach this controller only after it has started.
	/// </summary>
	public static BelviriaMapLevelSelectionController core;

	public BelviriaMapLevelSelectMenu mapSelectMenu;
    public Transform rewardItemRoot;

    public AudioClip bgm;
    public Sprite platformYellow;
    public Sprite platformGrey;
    public Sprite easyMapLevelListSprite;
    public Sprite mediumMapLevelListSprite;
    public Sprite hardMapLevelListSprite;

    public Canvas scrollCanvas;
    public ScrollRect scrollView;
    public Transform scrollViewContent;

    public AudioClip missionTileLaunchSfx;

    public Transform energyAnimTransform;
    public Transform energyAnimStart;
    public Transform energyAnimTarget;
    public AudioClip energyAnimFinishSfx;
    public Transform energyAnimFinishEffect;

    public RectTransform energyminoneTextTransform;

    public Button scrollToCharacterPositionBtn;

    private SpawnPool mapPool;
	public BelviriaMapList[] mapList;

	/// <summary>
	/// One entry per playable hero; InitCharacter keeps only the entry at the unit's dataIndex
	/// active, and every later animation addresses characterMainCharacter[curUnitDataIndex].
	/// </summary>
	public BelviriaUnit[] characterMainCharacter;
	private int curUnitDataIndex = 0;

	/// <summary>
	/// When true, Start defers chapter setup until IELoadExternalLevelXML has fetched and parsed
	/// the level data.
	/// </summary>
	public bool loadGameLevelExternalXML = false;

    /// <summary>
    /// Shown while a scripted sequence runs; CanOpenMenu refuses every menu and LateUpdate leaves
    /// the scroll button alone while it is active.
    /// </summary>
    public Transform coverBlockOverlay;

	[Header("Main References")]
	public Image levelBar;
	public TextMeshProUGUI levelText;

	public TextMeshProUGUI goldText;
	public TextMeshProUGUI diamondText;
	public TextMeshProUGUI energyText;

	public Image xpBar;
	public Image unitCharacterGraphics;

	public BelviriaObjectToUISpawner dropSpawner;

    private bool cheatDetected;

    /// <summary>
    /// Set by AnimationComplete when the level-up dialog is still open, in place of showing the
    /// level info; Start resets it.
    /// </summary>
    public bool IsTriggeringNextLevelMenu;

    /// <summary>
    /// Set when InitializeParameters advanced the saved progress; AnimateEXP reads it to decide
    /// whether the hero walks to the new stand point, then clears it.
    /// </summary>
    private bool animateCharacter;

    public BelviriaInsufficientEnergyMenu energyMenu;

    /// <summary>
    /// Normalized scroll position that puts the hero in view, computed in InitCharacter and used by
    /// LateUpdate and ScrollToCurrentCharacterPosition.
    /// </summary>
    private float targetVerticalNormalizePositionCharacter;

	// Use this for initialization
	void Start () {
		core = this;
        IsTriggeringNextLevelMenu = false;
        animateCharacter = false;

        // PoolManager must already hold a pool named Map when this runs.
        if (mapPool == null) {
			mapPool = PoolManager.Pools["Map"];
		}

        this.Invoke("FadeOutScreen", 0.5f);

        BelviriaResource.core.PlayBGM(bgm);

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();

		BelviriaSavePlayer.LevelSaveData saveData;
		// When this particular MEDIUM save entry is finished, entry 1 of chapter 1002 is unlocked;
		// the call repeats on every visit to the map.
		saveData = savePlayer.GetLevelSaveData(HGC.LevelDifficulty.MEDIUM, "1001", "20");
		if (saveData.finished) {
			savePlayer.UnlockLevel(HGC.LevelDifficulty.MEDIUM, "1002", "1");
		}

		// The external path shows a waiting dialog and leaves chapter setup to the coroutine; the
		// local path sets up at once from the last selected difficulty.
		if (loadGameLevelExternalXML) {
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlaySelectSFX();
            }
            BelviriaDialogController.core.AddDialog(HGC.DialogLayout.StatusError, "Please Wait", "Fetching Custom Level from Server...");
			StartCoroutine(IELoadExternalLevelXML("http://203.0.113.10/conn_fantasy_story/GameLevel.xml"));
		} else {
			UpdateChapterData(savePlayer.lastSelectedDifficulty);
			InitializeParameters();
		}

		// Runs immediately in both paths, so tutorial events can start while external level data
		// is still loading.
		CheckAvailableEvent();
	}

    public void OnChangeEasyDifficulty() {
        OnChangeLevelDifficulty(HGC.LevelDifficulty.EASY);
    }

    public void OnChangeMediumDifficulty() {
        OnChangeLevelDifficulty(HGC.LevelDifficulty.MEDIUM);
    }

    public void OnChangeHardDifficulty() {
        OnChangeLevelDifficulty(HGC.LevelDifficulty.HARD);
    }

    /// <summary>
    /// Only the map entries are rebound; the hero's stand point and the scroll target are not
    /// recomputed here.
    /// </summary>
    public void OnChangeLevelDifficulty(HGC.LevelDifficulty levelDifficulty) {
        UpdateChapterData(levelDifficulty);

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

	/// <summary>
	/// Each check runs in this order and more than one event can fire; Tutorial03 fires whenever
	/// EASY chapter 1 level 1 is unfinished.
	/// </summary>
	private void CheckAvailableEvent() {
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial15_0")) {
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial15");
		}
		
		// Tutorial27 needs all three: Tutorial26 completed, EASY chapter 1 level 10 finished, and
		// no inn owned.
		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial26")) {
			BelviriaSavePlayer.LevelSaveData saveData;
			saveData = savePlayer.GetLevelSaveData(HGC.LevelDifficulty.EASY, "1", "10");
			if (saveData.finished) {
				if (savePlayer.GetTotalOwnedBuilding("inn") == 0) {
					BelviriaMenuEvents.core.ExecuteEvent ("Tutorial27");
				}
			}
		}

		if (!savePlayer.GetLevelSaveData(HGC.LevelDifficulty.EASY, "1", "1").finished) {
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial03");
		}
	}

	/// <summary>
	/// Changes stored energy by one without refreshing the header display.
	/// </summary>
	public void UseEnergy() {
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		savePlayer.UseEnergy(1);
	}

	public void GetEnergy() {
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		savePlayer.GetEnergy(1);
	}

	/// <summary>
	/// InitCharacter runs first because the stand position and scroll target come from it.
	/// </summary>
	private void InitializeParameters() {
		InitCharacter();
		BelviriaGameData.fromMapSelection = true;
        coverBlockOverlay.gameObject.SetActive(false);

		// Only right after a battle; fromGameplay is cleared so the reward sequence plays once.
		if (BelviriaGameData.fromGameplay) {
			BelviriaGameData.fromGameplay = false;

			BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
			// Furthest progress arrives as chapter-level text such as "3-5"; both parts must parse
			// as integers or int.Parse throws.
			string[] currentData = savePlayer.GetFurthesChapterLevelProgress(false).Split ('-');
			int currentChapter = int.Parse(currentData[0]);
			int currentLevel = int.Parse(currentData[1]);

			int curChapter = int.Parse(BelviriaGameData.nextSelectedChapterData.chapterID);
			int curLevel = int.Parse(BelviriaGameData.nextSelectedLevelData.levelID);

			// Trace with furthest 3-5: a next level of 2-8 becomes 2-5 here, so the test below
			// passes only on a higher difficulty; a next level of 3-6 passes because 6 > 5 and
			// becomes the saved progress.
			if (curChapter < currentChapter) {
				curLevel = currentLevel;
			}

			// Difficulties are compared by their enum order.
			if (curChapter > currentChapter || curLevel > currentLevel || BelviriaGameData.nextSelectedLevelDifficulty > savePlayer.lastSelectedDifficulty) {
				savePlayer.lastSelectedDifficulty = BelviriaGameData.nextSelectedLevelDifficulty;
				// HARD is stored back as MEDIUM, so the saved last difficulty is never HARD after
				// this step.
				if (savePlayer.lastSelectedDifficulty == HGC.LevelDifficulty.HARD) {
					savePlayer.lastSelectedDifficulty = HGC.LevelDifficulty.MEDIUM;
				}

				BelviriaGameData.currentSelectedChapterData = BelviriaGameData.nextSelectedChapterData;
				BelviriaGameData.currentSelectedLevelData = BelviriaGameData.nextSelectedLevelData;

				savePlayer.lastProgressChapter = BelviriaGameData.currentSelectedChapterData.chapterID;
				savePlayer.lastProgressLevel = BelviriaGameData.currentSelectedLevelData.levelID;

				savePlayer.SaveWorldData();

                animateCharacter = true;
			}

            // Input stays blocked while the reward sequence plays; it starts half a second later.
            coverBlockOverlay.gameObject.SetActive(true);
            this.Invoke("AnimateNextToTheNextStage", 0.5f);
		}

		RefreshPlayerInfo();
		StartCoroutine(OptimizeMapList());
	}

	/// <summary>
	/// Loops until the coroutine is stopped or the object is destroyed, yielding after each map
	/// entry, so with N entries each one is rechecked every N frames.
	/// </summary>
	private IEnumerator OptimizeMapList() {
		int l = mapList.Length;
		string imgRootPath = "GameMaps/ChapterMaps/";
        while (true)
        {
            for (int i = 0; i < l; i++)
            {
                BelviriaMapList curMapList = mapList[i];
                // Sections whose world y lies between -60 and 30 stay active; all others are
                // switched off.
                if (curMapList.transform.position.y <= 30f && curMapList.transform.position.y >= -60f)
                {
                    if (!curMapList.gameObject.activeSelf)
                    {
                        curMapList.gameObject.SetActive(true);
                    }
                }
                else if (curMapList.gameObject.activeSelf)
                {
                    curMapList.gameObject.SetActive(false);
                }

                if (curMapList.gameObject.activeSelf)
                {
                    // Background art exists only inside a tighter band, ±26 for the bottom slot
                    // and ±18 for the upper one: it is instantiated when a slot enters the band
                    // and destroyed when it leaves.
                    if (curMapList.backgroundBottom.position.y <= 26f && curMapList.backgroundBottom.position.y >= -26f)
                    {
                        if (curMapList.currentImgAGO == null)
                        {
                            // Loaded from Resources/GameMaps/ChapterMaps by the slot transform's
                            // name; the asset must carry an Image component, and its clone is
                            // parented with worldPositionStays false and reset to the slot origin.
                            curMapList.currentImgA = Resources.Load(imgRootPath + "" + curMapList.backgroundBottom.name, typeof(Image)) as Image;
                            curMapList.currentImgAGO = Instantiate(curMapList.currentImgA.gameObject);
                            curMapList.currentImgAGO.transform.SetParent(curMapList.backgroundBottom, false);
                            curMapList.currentImgAGO.transform.localScale = Vector3.one;
                            curMapList.currentImgAGO.transform.localPosition = Vector3.zero;
                        }
                    }
                    else if (curMapList.currentImgAGO != null)
                    {
                        Destroy(curMapList.currentImgAGO);
                        curMapList.currentImgAGO = null;
                        curMapList.currentImgA = null;
                    }

                    if (curMapList.backgroundUpper.position.y <= 18f && curMapList.backgroundUpper.position.y >= -18f)
                    {
                        if (curMapList.currentImgBGO == null)
                        {
                            curMapList.currentImgB = Resources.Load(imgRootPath + "" + curMapList.backgroundUpper.name, typeof(Image)) as Image;
                            curMapList.currentImgBGO = Instantiate(curMapList.currentImgB.gameObject);
                            curMapList.currentImgBGO.transform.SetParent(curMapList.backgroundUpper, false);
                            curMapList.currentImgBGO.transform.localScale = Vector3.one;
                            curMapList.currentImgBGO.transform.localPosition = Vector3.zero;
                        }
                    }
                    else if (curMapList.currentImgBGO != null)
                    {
                        Destroy(curMapList.currentImgBGO);
                        curMapList.currentImgBGO = null;
                        curMapList.currentImgB = null;
                    }
                }

                yield return null;
            }
        }
	}

    /// <summary>
    /// Duration grows with distance: from 0.2 away it takes 0.5 + 4.5 × 0.2 = 1.4 s, and a
    /// full-range jump takes 5 s. Input stays blocked until ScrollToCurrentCharacterFinish.
    /// </summary>
    public void ScrollToCurrentCharacterPosition() {
        coverBlockOverlay.gameObject.SetActive(true);
        scrollToCharacterPositionBtn.interactable = false;

        float dif = 0.5f + 4.5f * Mathf.Abs(scrollView.verticalNormalizedPosition - targetVerticalNormalizePositionCharacter);
        scrollView.DOVerticalNormalizedPos(targetVerticalNormalizePositionCharacter, dif).OnComplete(() => {
            ScrollToCurrentCharacterFinish();
        });

        BelviriaResource.core.PlaySelectSFX();
    }

    /// <summary>
    /// While the overlay is up, the button keeps whatever state the running sequence gave it.
    /// </summary>
    void LateUpdate() {
        if (coverBlockOverlay.gameObject.activeSelf) {
            return;
        }

        float diff = scrollView.verticalNormalizedPosition - targetVerticalNormalizePositionCharacter;
        diff = diff > 0 ? diff : -diff;

        // Usable only when the view is more than 0.03 of the range from the hero; 0.52 against a
        // target of 0.50 keeps it disabled.
        scrollToCharacterPositionBtn.interactable = diff > 0.03f;
    }

    private void ScrollToCurrentCharacterFinish() {
        coverBlockOverlay.gameObject.SetActive(false);
        scrollToCharacterPositionBtn.interactable = true;
    }

	/// <summary>
	/// With energy, one point is spent and saved before the animation, which then loads the battle
	/// scene; without energy the refill menu opens, told whether a rewarded video is available.
	/// </summary>
	public void CheckEnergy() {
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();

		if (savePlayer.energy > 0) {
			savePlayer.UseEnergy(1);
			RefreshPlayerInfo();

			AnimateEnergy();

			savePlayer.ProgressAchievement("acv_daily_play", 1, 0);
			savePlayer.Save();
			// The level menu's own overlay is shown as well, on top of coverBlockOverlay set in
			// AnimateEnergy.
			mapSelectMenu.coverOverlay.SetActive(true);
		} else {
			if (BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo")) {
				if (BelviriaResource.core != null) {
					BelviriaResource.core.PlaySelectSFX();
				}
				
				energyMenu.Activate(true);
			} else {
				if (BelviriaResource.core != null) {
					BelviriaResource.core.PlaySelectSFX();
				}
				
				energyMenu.Activate(false);
			}
		}

        BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Closes the refill menu before the video plays; GetEnergyFinish is the video's callback.
	/// </summary>
	public void GetEnergyAction() {
		if (energyMenu.gameObject.activeSelf) {
			energyMenu.Deactivate();
		}

		BelviriaServiceVideoAds.core.PlayVideo(true, GetEnergyFinish, "MapSelection");
	}

	/// <summary>
	/// Grants 2 energy through the rewards menu, saves, and refreshes the header.
	/// </summary>
	private void GetEnergyFinish(int _val) {
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		
		BelviriaRewardsMenu.core.Activate();
		BelviriaRewardsMenu.core.AddItem(SOGameDatabase.core.GetItemData("energy"), 2);
		BelviriaRewardsMenu.core.SaveAllItem();
		
		savePlayer.Save();
		
		RefreshPlayerInfo();
	}

	/// <summary>
	/// The icon flies for 1.2 s while the scale tween grows it to 1.5 and back in two 0.6 s yoyo
	/// loops, so both tweens end together.
	/// </summary>
	private void AnimateEnergy() {
        coverBlockOverlay.gameObject.SetActive(true);

        BelviriaResource.core.PlaySE(missionTileLaunchSfx);

		energyAnimTransform.position = energyAnimStart.position;
		energyAnimTransform.gameObject.SetActive(true);

		Vector3 endPoint = energyAnimTarget.position;
        // z is forced to 10 rather than taken from the target transform.
        endPoint.z = 10.0f;
		energyAnimTransform.localScale = Vector3.one;
		energyAnimTransform.DOMove(endPoint, 1.2f).SetEase(Ease.InOutQuad).OnComplete(() => {
			energyAnimTransform.gameObject.SetActive(false);

			BelviriaResource.core.PlaySE(energyAnimFinishSfx);
			// Switching the effect off and on restarts it even if it is still active from an
			// earlier run.
			energyAnimFinishEffect.gameObject.SetActive(false);
			energyAnimFinishEffect.gameObject.SetActive(true);

			// show anim textminone
			energyminoneTextTransform.gameObject.SetActive(true);
			energyminoneTextTransform.DOAnchorPosY(energyminoneTextTransform.anchoredPosition.y + 15, 0.8f).OnComplete(() => {
				energyminoneTextTransform.gameObject.SetActive(false);
			});

            // The battle scene loads 1.5 s after the icon lands, and the overlay stays on until
            // then.
            this.Invoke("MoveToBattleField", 1.5f);
		});
		energyAnimTransform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.6f).SetLoops(2, LoopType.Yoyo);
	}

	private void MoveToGameplay() {
	}

	/// <summary>
	/// The level bar shows exp over the amount needed for the next level, e.g. 40 of 200 fills 0.2;
	/// the float cast avoids integer division.
	/// </summary>
	public void RefreshPlayerInfo() {
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		int l = SOGameDatabase.core.villageData.upgradeData.Count;
		levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL", false) + " " + savePlayer.level;
		levelBar.fillAmount = ((int)savePlayer.exp) / (float)BelviriaGameData.GetEXPToLevelPlayer(savePlayer.level + 1);

		goldText.text = savePlayer.golds + "";
		goldText.ConvertToMoneyFormat();

		diamondText.text = savePlayer.diamonds + "";
		diamondText.ConvertToMoneyFormat();

		BelviriaEnergyTimeSync.core.UpdateEnergyDisplay();

		// SetNativeSize resizes the portrait to each card sprite's own size.
		SOUnitData charData = SOGameDatabase.core.GetUnitData(savePlayer.usedCharacterID);
		unitCharacterGraphics.sprite = charData.cardSprite;
		unitCharacterGraphics.SetNativeSize();
	}

	/// <summary>
	/// Sets the gained XP and runs the reward sequence directly, without the overlay or the
	/// progress checks in InitializeParameters.
	/// </summary>
	public void _CheatAddEXP(float xp) {
		BelviriaGameData.lastGameObtainedXP = xp;
		AnimateNextToTheNextStage();
	}

	/// <summary>
	/// One drop per 20 XP, rounded and clamped to 1..10: 100 XP gives 5 drops, 10 XP rounds to 0
	/// and becomes 1, and 500 XP gives 25 and becomes 10. The bar fill starts 1.3 s later; with no
	/// XP the overlay is released at once.
	/// </summary>
	private void AnimateNextToTheNextStage() {
		dropSpawner.Clear();
		if (BelviriaGameData.lastGameObtainedXP > 0) {
			int val = Mathf.RoundToInt(BelviriaGameData.lastGameObtainedXP / 20);
			if (val < 1) {
				val = 1;
			} else if (val > 10) {
				val = 10;
			}
			for (int i = 0; i < val; ++i) {
				dropSpawner.AddItem(BelviriaGameResource.core.xpItem.icon, dropSpawner.transform, BelviriaGameResource.core.expTargetLeftTransform, BelviriaGameResource.core.expTargetRightTransform);
			}
			dropSpawner.Spawn();

            this.Invoke("AnimateEXP", 1.3f);
		} else {
            coverBlockOverlay.gameObject.SetActive(false);
		}

        // The greeting animation plays in both cases, named from the unit's animId.
        characterMainCharacter[curUnitDataIndex].animator.SetAnimation("greeting_" + characterMainCharacter[curUnitDataIndex].unitData.animId, true);
	}

	/// <summary>
	/// Tweens the shown XP from saved exp to exp plus gained XP over half a second per 20 XP,
	/// clamped to 0.5..5 s, so 100 XP takes 2.5 s.
	/// </summary>
	private void AnimateEXP() {
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
		int lastVal = (int)savPlayer.exp;
		float xpToLevel = BelviriaGameData.GetEXPToLevelPlayer(savPlayer.level + 1);
		float target = (lastVal + BelviriaGameData.lastGameObtainedXP);
		float overExpVal = 0;
		float dif = BelviriaGameData.lastGameObtainedXP / 20;
		if (dif < 1) {
			dif = 1;
		} else if (dif > 10) {
			dif = 10;
		}
        // Example: exp 80, 100 needed, 50 gained. The tween runs 80 to 130; at 100 the level
        // rises, overExpVal becomes 100 and curVal 0, and at 130 the bar shows 30 of the next
        // level's requirement.
        DOVirtual.Float((int)savPlayer.exp, target, dif * 0.5f, delegate(float value) {
			float curVal = value - overExpVal;
			// When the animated value passes the current threshold, the player gains a level. The
			// threshold amount is then moved into overExpVal, so the bar carries any excess into
			// the next level.
			if (curVal >= xpToLevel) {
				savPlayer.level++;
				// At the last level in upgradeData the level is held there and overExpVal is not
				// raised, so curVal and exp keep growing past the threshold.
				if (savPlayer.level > SOGameDatabase.core.villageData.upgradeData.Count) {
					savPlayer.level = SOGameDatabase.core.villageData.upgradeData.Count;
				} else {
					// overExpVal grows by the threshold only, so curVal keeps the excess right
					// after the level-up.
					overExpVal += xpToLevel;
					xpToLevel = BelviriaGameData.GetEXPToLevelPlayer(savPlayer.level + 1);
					curVal = value - overExpVal;
					levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL", false) + " " + savPlayer.level;
					// Reuses an open level-up dialog or loads one from resources, calling Activate
					// once for each level gained.
					if (!cheatDetected) {
						BelviriaLevelUpMenu menu = null;

						GameObject menuObject = BelviriaMenuResourcesRef.core.GetActiveMenu(BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog);
						if (menuObject != null) {
							menu = menuObject.GetComponent<BelviriaLevelUpMenu>();
						}

						if (menu == null) {
							GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog);
							if (go != null) {
								BelviriaLevelUpMenu levelUpMenu = go.GetComponent<BelviriaLevelUpMenu>();
								levelUpMenu.IsLoadFromResource = true;
								levelUpMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog;
								levelUpMenu.Activate(savPlayer.level);
							}
						} else {
							menu.Activate(savPlayer.level);
						}
					}
				}
			}

			// exp is written on every tick, so the save object follows the tween; it is persisted
			// on completion.
			savPlayer.exp = Mathf.RoundToInt(curVal);

			xpBar.fillAmount = curVal / xpToLevel;
        }).SetEase(Ease.OutQuint).OnComplete(() => {
            savPlayer.SaveLevelAndEXP();
            savPlayer.Save();
        });

		// Cleared right after the tween starts; the tween already holds its own target, so the
		// animation is unaffected.
		BelviriaGameData.lastGameObtainedXP = 0;

        // The walk starts after a fixed 1.8 s, which can come before a long XP tween ends.
        if (animateCharacter) {
            this.Invoke("AnimateSequenceNext", 1.8f);
        } else {
            coverBlockOverlay.gameObject.SetActive(false);
        }
        animateCharacter = false;
	}

    public void OpenNextLevelMenu() {
    }

	/// <summary>
	/// The follow component is disabled so it does not fight the DOMove. The hero faces the target
	/// by the sign of the x offset and walks there in 1 s, and the overlay drops at the same 1 s
	/// mark.
	/// </summary>
	private void AnimateSequenceNext() {
        characterMainCharacter[curUnitDataIndex].GetComponent<BelviriaObjectFollowTargetSimple>().enabled = false;

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		Transform targetPos = GetPlayerStandPosition(savePlayer.lastSelectedDifficulty, savePlayer.lastProgressChapter, savePlayer.lastProgressLevel);
		float xDif = targetPos.position.x - characterMainCharacter[curUnitDataIndex].transform.position.x;
		characterMainCharacter[curUnitDataIndex].animator.FlipX(xDif < 0);
		characterMainCharacter[curUnitDataIndex].animator.SetAnimation(HGC.UnitState.walk.ToString(), true, 0, true);
		characterMainCharacter[curUnitDataIndex].transform.DOMove(targetPos.position, 1).SetEase(Ease.Linear).OnComplete(() => {
			AnimationComplete(targetPos);
		});

		this.Invoke("DisableCoverOverlay", 1);
	}

	private void DisableCoverOverlay() {
		coverBlockOverlay.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns the hero to the follow component at the new stand point; if the level-up dialog is
	/// open, IsTriggeringNextLevelMenu is set instead of showing the level info.
	/// </summary>
	private void AnimationComplete(Transform target) {
        characterMainCharacter[curUnitDataIndex].animator.SetAnimation(HGC.UnitState.idle.ToString(), true, 0, false);
        characterMainCharacter[curUnitDataIndex].GetComponent<BelviriaObjectFollowTargetSimple>().SetTarget(target.gameObject);
        characterMainCharacter[curUnitDataIndex].GetComponent<BelviriaObjectFollowTargetSimple>().enabled = true;

		if (BelviriaMenuResourcesRef.core.IsMenuActive(BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog) == false) {
			ShowCurrentLevelInfo(0.5f);
		} else {
			IsTriggeringNextLevelMenu = true;
            coverBlockOverlay.gameObject.SetActive(false);
		}
	}

    public void ShowCurrentLevelInfo(float delay) {
		Invoke("ShowCurrentLevelInfo", delay);
	}

	/// <summary>
	/// Does nothing while a menu event plays. The outer break stops at the first chapter match even
	/// if its level is absent, and nothing opens when either lookup fails.
	/// </summary>
	public void ShowCurrentLevelInfo() {
		if (BelviriaMenuEvents.core.IsPlaying()) {
			return;
		}

        coverBlockOverlay.gameObject.SetActive(false);
        int l = mapList.Length;
		BelviriaMapLevelList target = null;
		for (int i = 0; i < l; i++) {
			if (mapList[i].chapterData.chapterID == BelviriaGameData.currentSelectedChapterData.chapterID) {
				int ll = mapList[i].levelList.Length;
				for (int j = 0; j < ll; j++) {
					if (mapList[i].levelList[j].levelData.levelID == BelviriaGameData.currentSelectedLevelData.levelID) {
						target = mapList[i].levelList[j];
						break;
					}
				}
				break;
			}
		}
		if (target != null) {
			SelectLevel(target);
		}
	}

	/// <summary>
	/// Only the hero at the unit's dataIndex stays active; it then receives the unit data, skin, a
	/// 1.3 animator scale, its stand target and its equipped items.
	/// </summary>
	private void InitCharacter() {
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter charData = savePlayer.GetCharacterData(savePlayer.usedCharacterID);
		SOUnitData unitData = SOGameDatabase.core.GetUnitData(savePlayer.usedCharacterID);
		curUnitDataIndex = unitData.dataIndex;
        int l = characterMainCharacter.Length;
        for (int i = 0; i < l; i++) {
            characterMainCharacter[i].gameObject.SetActive(i == curUnitDataIndex);
        }
		characterMainCharacter[curUnitDataIndex].unitData = unitData;
		characterMainCharacter[curUnitDataIndex].SetSkin(savePlayer.usedCharacterID);
		characterMainCharacter[curUnitDataIndex].Spawn();
        characterMainCharacter[curUnitDataIndex].animator.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

		Debug.Log(savePlayer.lastSelectedDifficulty + " - " + savePlayer.lastProgressChapter + " - " + savePlayer.lastProgressLevel);
		// The saved chapter and level must exist in mapList; a null result makes the t.gameObject
		// access below throw.
		Transform t = GetPlayerStandPosition(savePlayer.lastSelectedDifficulty, savePlayer.lastProgressChapter, savePlayer.lastProgressLevel);
		characterMainCharacter[curUnitDataIndex].GetComponent<BelviriaObjectFollowTargetSimple>().SetTarget(t.gameObject);

		characterMainCharacter[curUnitDataIndex].RemoveAllDisplayEquipment();
		int le = charData.equipments.Length;
		for (int i = 0; i < le; i++) {
			if (charData.equipments[i].data != null) {
				characterMainCharacter[curUnitDataIndex].SetEquipment(charData.equipments[i].data.item);
			}
		}

        // The view starts on the hero, and that position becomes the scroll target.
        scrollView.verticalNormalizedPosition = GetScrollViewCharacterPositionNormalizePosition(t.position);
        targetVerticalNormalizePositionCharacter = scrollView.verticalNormalizedPosition;
	}

    /// <summary>
    /// Maps a world y to the 0..1 scroll range over a 368-unit span offset by 2.75: y 181.25 gives
    /// 184 / 368 = 0.5, and any y below -2.75 clamps to 0.
    /// </summary>
    private float GetScrollViewCharacterPositionNormalizePosition(Vector3 playerPosition) {
        float totalHeight = 368f;
        float padding = 2.75f;
        float origin = playerPosition.y + padding;
        float normalizedPos = origin / totalHeight;

        return Mathf.Clamp01(normalizedPos);
    }

	/// <summary>
	/// Returns the playerPosition of the first matching chapter's matching level, or null; the
	/// difficulty argument takes no part in the match.
	/// </summary>
	private Transform GetPlayerStandPosition(HGC.LevelDifficulty levelDifficulty, string chapterID, string levelID) {
		Transform f = null;
        int l = mapList.Length;
		for (int i = 0; i < l; i++) {
			if (mapList[i].chapterData.chapterID == chapterID) {
				int ll = mapList[i].levelList.Length;
				for (int j = 0; j < ll; j++) {
					if (mapList[i].levelList[j].levelData.levelID == levelID) {
						f = mapList[i].levelList[j].playerPosition;
						break;
					}
				}
				break;
			}
		}
		return f;
	}

	private void FadeOutScreen() {
		if (BelviriaSceneCover.core != null) {
			BelviriaSceneCover.core.FadeOut(0.5f);
		}
	}

	/// <summary>
	/// yield return www already waits for the request, so the 5 s loop only matters if it is still
	/// unfinished. On error the dialog is removed and the coroutine ends before any chapter setup.
	/// </summary>
	private IEnumerator IELoadExternalLevelXML(string url) {
		WWW www = new WWW(url);

		yield return www;

		float elapsedTime = 0.0f;
		while (!www.isDone) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= 5.0f) {
				break;
			}

			yield return null;
		}

		if (www.isDone == false || !string.IsNullOrEmpty(www.error)) {
			Debug.Log("Load Failed");
			BelviriaDialogController.core.RemoveAllDialog();
			yield break;
		}

		Debug.Log("Load Success");
		Debug.Log(www.text);

		BelviriaDialogController.core.RemoveAllDialog();
		// The XML is parsed as EASY data, and the save's world data is rebuilt before the normal
		// setup runs.
		BelviriaGameData.InitGameLevelData(www.text, HGC.LevelDifficulty.EASY);

		BelviriaUserData.GetSelectedPlayerData().InitWorldData();
		BelviriaUserData.GetSelectedPlayerData().SetFakeChapterData();
		BelviriaUserData.GetSelectedPlayerData().LoadPlayerData();

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		UpdateChapterData(savePlayer.lastSelectedDifficulty);
		InitializeParameters();
	}

	/// <summary>
	/// Map entry i binds to worldData.chapterData[i], so chapterData needs at least as many entries
	/// as mapList, and each levelList needs as many slots as its levelData; chapters with an empty
	/// ID leave their entry unchanged.
	/// </summary>
	public void UpdateChapterData(HGC.LevelDifficulty levelDifficulty) {
		BelviriaGameData.currentLevelDifficulty = levelDifficulty;

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		savePlayer.currentSelectedDifficulty = BelviriaGameData.currentLevelDifficulty;

		int l = mapList.Length;

		BelviriaWorldData worldData = BelviriaGameData.GetWorldData(BelviriaGameData.currentLevelDifficulty);
		for (int i = 0; i < l; i++) {
			BelviriaChapterData cData = worldData.chapterData[i];
			if (!string.IsNullOrEmpty(cData.chapterID)) {
				BelviriaSavePlayer.ChapterSaveData csData = savePlayer.GetChapterSaveData(BelviriaGameData.currentLevelDifficulty, cData.chapterID);

				mapList[i].levelDifficulty = BelviriaGameData.currentLevelDifficulty;
				mapList[i].chapterData = cData;

				int ll = cData.levelData.Length;
				for (int j = 0; j < ll; j++) {
					mapList[i].levelList[j].SetData(cData.levelData[j], BelviriaGameData.currentLevelDifficulty);
				}
			}
		}
	}

	/// <summary>
	/// Sets the shared current chapter and level before the menu opens, so the menu and a later
	/// MoveToBattleField both read this choice.
	/// </summary>
	public void SelectLevel(BelviriaMapLevelList levelList) {
		BelviriaGameData.currentSelectedChapterData = levelList.mapList.chapterData;
		BelviriaGameData.currentSelectedLevelData = levelList.levelData;

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}

		if (mapSelectMenu != null) {
			BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
			// Tutorial04 fires only while EASY chapter 1 level 1 is unfinished.
			if (!savePlayer.GetLevelSaveData(HGC.LevelDifficulty.EASY, "1", "1").finished) {
				BelviriaMenuEvents.core.ExecuteEvent("Tutorial04");
			}

            mapSelectMenu.Activate();
            mapSelectMenu.SetData(BelviriaGameData.currentLevelDifficulty, BelviriaGameData.currentSelectedChapterData, BelviriaGameData.currentSelectedLevelData);
		}
	}

	/// <summary>
	/// DOTween.KillAll stops every running tween, including pending OnComplete chains, before the
	/// battle scene loads; the active menu list is then emptied.
	/// </summary>
	public void MoveToBattleField() {
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}

		Debug.Log("Move To Gameplay " + BelviriaGameData.currentSelectedChapterData.chapterID + " - " + BelviriaGameData.currentSelectedLevelData.levelID);
		StopCoroutine(OptimizeMapList());
        DOTween.KillAll();
        BelviriaRootController.instance.LoadScene("BattleField2048", 3f, false, true, true, true);
        BelviriaMenu.activeMenus.Clear();
	}

	public void Deactivate() {
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlayCancelSFX();
		}

		StopCoroutine(OptimizeMapList());
		BelviriaRootController.instance.LoadScene("Gameplay", 2f, false, true, true, true);
	}

    public void BackToVillage() {
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }

        // Deactivate is passed as the dialog's callback, so the scene changes only through the
        // dialog.
        BelviriaDialogController.core.AddDialog(HGC.DialogLayout.WarningYesNoExit, string.Empty, "Back to Village?", 2, Deactivate);
    }

	/// <summary>
	/// Ignored when the shop is already open or the overlay is up; otherwise the shop is loaded
	/// from resources on the given tab.
	/// </summary>
	public void OnPremiumShopBtnTriggered(int tabIndex) {
		if (BelviriaMenuResourcesRef.core.IsMenuActive(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop)) {
			return;
		}
		if (CanOpenMenu() == false) {
			return;
		}

		GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop);
        if (go != null) {
            BelviriaPremiumShopMenu menu = go.GetComponent<BelviriaPremiumShopMenu>();
            menu.IsLoadFromResource = true;
            menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop;
            menu.Activate(null, tabIndex);
        }

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnHeroesBtnTriggered() {
		if (CanOpenMenu() == false) {
			return;
		}
		
		GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroes);
        if (go != null) {
            BelviriaHeroesMenu menu = go.GetComponent<BelviriaHeroesMenu>();
            menu.IsLoadFromResource = true;
            menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroes;

            menu.Activate(null, string.Empty);
        }
		
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnPlayerProfileBtnTriggered() {
		if (CanOpenMenu() == false) {
			return;
		}

		GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile);
        if (go != null) {
            BelviriaPlayerProfileMenu menu = go.GetComponent<BelviriaPlayerProfileMenu>();
            menu.IsLoadFromResource = true;
            menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile;

			// The profile menu receives the newest active menu, or null when none is open.
			int t = BelviriaMenu.activeMenus.Count;
			if (t == 0) {
				menu.Activate(null);
			} else {
				menu.Activate(BelviriaMenu.activeMenus[t - 1].gameObject);
			}
        }
		
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnBagBtnTriggered() {
		if (CanOpenMenu() == false) {
			return;
		}

		GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);
        if (go != null) {
            BelviriaInventoryMenu menu = go.GetComponent<BelviriaInventoryMenu>();
            menu.IsLoadFromResource = true;
            menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_Inventory;

            menu.Activate(null, HGC.ItemCategory.All, HGC.ItemSubCategory.All, null);
        }
		
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}
	}

    /// <summary>
    /// level is 1-based: level 1 reads upgradeData[0], while 0 or a level above the list's count
    /// throws.
    /// </summary>
    public void LevelUp(int level) {
        if (CanOpenMenu() == false) {
            return;
        }

        BelviriaVillageUpgradeData data = SOGameDatabase.core.villageData.upgradeData[level - 1];

        GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog);
        if (go != null) {
            BelviriaLevelUpMenu menu = go.GetComponent<BelviriaLevelUpMenu>();
            menu.IsLoadFromResource = true;
            menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog;
            menu.Activate(level);
        }

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

	/// <summary>
	/// CanOpenMenu runs here and again inside OnPremiumShopBtnTriggered; when the shop is already
	/// open, only the sound plays.
	/// </summary>
	public void OnMoreGoldBtnTriggered() {
		if (CanOpenMenu() == false) {
			return;
		}
		
		OnPremiumShopBtnTriggered(1);
		
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}
	}
	
	public void OnMoreDiamondBtnTriggered() {
		if (CanOpenMenu() == false) {
			return;
		}
		
		OnPremiumShopBtnTriggered(0);
		
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnMoreGoodsBtnTriggered() {
		if (CanOpenMenu() == false) {
			return;
		}

		// The energy refill menu closes before the shop opens on tab 2.
		if (energyMenu.gameObject.activeSelf) {
			energyMenu.Deactivate();
		}
		
		OnPremiumShopBtnTriggered(2);
		
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	/// <summary>
	/// The overlay is the only condition, so any sequence that shows it blocks every menu button.
	/// </summary>
	private bool CanOpenMenu() {
		if (coverBlockOverlay.gameObject.activeSelf) {
			return false;
		}

		return true;
	}
}
