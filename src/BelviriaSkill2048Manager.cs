/*
 * Drives the hero skills of a 2048 battle: it charges and shows the skill bar, plays a banner
 * animation and then runs a skill through the 2048 manager. Active skills start from the skill
 * button once the charge reaches full. Passive skills come from buildings, equipment and the
 * character and run at a given execution time. Some skills need the player to tap tiles or
 * obstacles, which Update feeds into registration counters. IsActive, IsManualExecutionActive and
 * IsSkillAnimationPlaying are the shared state that gates these flows. Each execution path ends
 * with SkillExecutionFinish, directly, through a callback or through ManualExecutionFinish, and
 * that call clears IsActive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using HGC;
using PathologicalGames;

public class BelviriaSkill2048Manager : MonoBehaviour {
    public AudioClip skillSfx;
    public AudioClip executeSkillSfx;
    public AudioClip skillReadySfx;
    public AudioClip skillExecuteManualSfx;

    /// <summary>
    /// The battle manager supplies the active unit whose save data drives passive skills. The 2048
    /// manager does the grid work and calls SkillExecutionFinish back when an effect ends.
    /// </summary>
    public BelviriaBattleFieldMgr gameMgr;
    public Belviria2048Manager _2048Mgr;
    public BelviriaSmartGridWithEdge gridBase;
    
    /// <summary>
    /// True while a manual skill waits for taps. Update reads it to route clicks, and
    /// CanExecuteSkill reads it to block new skills.
    /// </summary>
    public bool IsManualExecutionActive;
    /// <summary>
    /// Set by ExecuteSkill and cleared by SkillExecutionFinish. While it is true, no other skill
    /// can start.
    /// </summary>
    public bool IsActive = false;
    public bool IsPassiveSkillInitializing = false;
    /// <summary>
    /// Set by the button before the banner animation starts and cleared by ExecuteSkill. This stops
    /// a second button press from queuing another animation.
    /// </summary>
    public bool IsSkillAnimationPlaying = false;

    /// <summary>
    /// During manual execution, totalRegistrationIndex is the number of taps needed and
    /// curRegistrationIndex counts the taps accepted so far. Reaching the total ends the selection.
    /// </summary>
    public int totalRegistrationIndex = 0;
    public int curRegistrationIndex = 0;

    public Transform doubleWayCircleParticleUI;
    public Transform doubleWayPointParticleTF;

    [Header("UI Refs")]
    public Transform skillPanel;
    public Button skillBtn;
    public Image skillBarBack;
    public Image skillBarOverlay;
    public Image skillImg;
    public Image skillImgAdd;

    [Header("Skill Visual")]
    public Transform skillVisualTF;
    public CanvasGroup skillBGCG;
    public CanvasGroup skillTextCG;
    public TextMeshProUGUI skillName;
    public TextMeshProUGUI skillCategory;

    public Transform skillInfoTF;
    public CanvasGroup skillInfoCG;
    public TextMeshProUGUI skillInfoText;
    public TextMeshProUGUI skillInfoRemainingMovesText;

    public Transform skillErrorTF;
    public CanvasGroup skillErrorCG;
    public TextMeshProUGUI skillErrorText;

    [Header("Cur Skill Params")]
    private SOSkill2048Data curActiveSkill;
    /// <summary>
    /// Ranges from 0 to 1, where 1 means ready. Each ChargeSkill call adds chargeAmount to it.
    /// </summary>
    [SerializeField] private float curChargeAmount = 0;
    /// <summary>
    /// Tiles picked for a swap, in tap order. IESwapTiles swaps the first two.
    /// </summary>
    [SerializeField] private List<Belviria2048Tile> registeredTiles = new List<Belviria2048Tile>();
    /// <summary>
    /// Marker particles spawned from the pool, one per registered tile. ClearAllRegisteredTile
    /// despawns them.
    /// </summary>
    private List<Transform> selectionTF = new List<Transform>();
    /// <summary>
    /// The level of the button skill, set by SetActiveSkill. A level of 1 maps to index 0 of each
    /// per-level value array.
    /// </summary>
    private int skillLevel = 1;

    /// <summary>
    /// The amount added per ChargeSkill call. SetActiveSkill replaces the default when the skill
    /// has charge values. For example, 0.25 reaches full after four charges.
    /// </summary>
    public float chargeAmount = 0.1f;
    public bool IsSkillEnabled = false;
    private SpawnPool battlePool;

    public GameObject tutorialSkillPanel;
    public GameObject canvasTutorial;
    public Image canvasOverlay;

    void Start() {
        // tutorial logic
        int chID = int.Parse(_2048Mgr.currentChapterData.chapterID);
        int levelID = int.Parse(_2048Mgr.currentLevelData.levelID);

        // The skill is enabled if the tutorial event is done, the chapter is past 1, or the level
        // is 5 or higher. Otherwise it is disabled. int.Parse throws if either ID is not numeric.
        if(BelviriaMenuEvents.core.IsEventCompleted("TutorialSkill")) EnableSkill();
        else if(chID > 1) EnableSkill();
        else if(levelID >= 5) EnableSkill();
        else DisableSkill();

        // Fetches the pool that RegisterSelectedTile spawns markers from and
        // ClearAllRegisteredTile returns them to.
        battlePool = PoolManager.Pools["Battle"];
    }

    /// <summary>
    /// Runs every passive skill that matches executionTime. The callback still fires immediately
    /// when a run is already in progress or skills are disabled, so callers are never left waiting.
    /// </summary>
    public void InitializePassiveSkills(Skill2048Time executionTime, System.Action finishCallback = null) {
        if(IsPassiveSkillInitializing) {
            if (finishCallback != null) finishCallback();
            return;
        }
        if(!IsSkillEnabled) {
            if (finishCallback != null) finishCallback();
            return;
        }

        IsPassiveSkillInitializing = true;
        StartCoroutine(IEInitializePassiveSkills(executionTime, finishCallback));
    }

    public void EnableSkill() {
        IsSkillEnabled = true;
        skillPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// In developer mode this enables the skill instead of disabling it.
    /// </summary>
    public void DisableSkill() {
        if(BelviriaGameConfig.DeveloperMode) {
            EnableSkill();
            return;
        }

        IsSkillEnabled = false;
        skillPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Walks three sources in order: buildings, then equipment, then the character. Each matching
    /// passive skill waits for its banner and execution before the next one starts. The skill must
    /// be marked Passive and have the requested execution time.
    /// </summary>
    private IEnumerator IEInitializePassiveSkills(Skill2048Time executionTime, System.Action finishCallback) {
        BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
        BelviriaUnit curUnit = gameMgr.GetActiveUnit(0);
        BelviriaSaveCharacter savChar = savPlayer.GetCharacterData(curUnit.unitData.id);

        int len, i, skillLn, s;

        // Building First
        len = savPlayer.buildingSaveData.Count;
        for(i = 0; i < len; i++) {
            BelviriaSavePlayer.BuildingSaveData savData = savPlayer.buildingSaveData[i];
            SOBuildingData curBuildingData = SOGameDatabase.core.GetBuildingData(savData.buildingID);

            if (curBuildingData == null) continue;

            int level = savData.level - 1;
            if (curBuildingData.skill2048s == null) continue;

            skillLn = curBuildingData.skill2048s.Length;
            if (skillLn <= 0) continue;

            // Building skills always run at level 1, whatever the building's saved level is.
            for(s = 0; s < skillLn; s++) {
                SOSkill2048Data curBuildingSkill = curBuildingData.skill2048s[s];
                if (curBuildingSkill == null) continue;
                if (curBuildingSkill.skillCategory != Skill2048Category.Passive) continue;
                if (curBuildingSkill.skillExecutionTime != executionTime) continue;
                
                yield return StartCoroutine(
                    IEAnimateSkillVisual(curBuildingSkill, 1)
                    );
            }
        }

        // Character Equipments
        len = savChar.equipments.Length;
        // Equipment entries without data or without an item are skipped.
        for(i = 0; i < len; i++) {
            BelviriaSaveCharacter.Equipments curEquipment = savChar.equipments[i];
            if (savChar.equipments[i].data == null) continue;

            SOItemData eqItem = savChar.equipments[i].data.item;
            if (eqItem == null) continue;
            if (eqItem.skill2048s == null) continue;

            skillLn = eqItem.skill2048s.Length;
            if (skillLn <= 0) continue;

            for(s = 0; s < skillLn; s++) {
                SOSkill2048Data curItemSkill = eqItem.skill2048s[s];
                if (curItemSkill == null) continue;
                if (curItemSkill.skillCategory != Skill2048Category.Passive) continue;
                if (curItemSkill.skillExecutionTime != executionTime) continue;

                // The upgrade level picks the trigger chance and is shown as level plus one. For
                // example, upgrade level 2 runs the skill at level 3.
                int _sLevel = savChar.equipments[i].data.upgradeLevel;
                float percentage = 100f;
                
                // The upgrade level is clamped to the last entry. With chances {0.2, 0.5} and
                // upgrade level 4, index 1 is used, so the percentage is 50.
                if(curItemSkill.executionPercentage.Length > 0) {
                    int _a = _sLevel;
                    if (_a >= curItemSkill.executionPercentage.Length) _a = curItemSkill.executionPercentage.Length - 1;
                    percentage = curItemSkill.executionPercentage[_a] * 100f;
                }

                // Random.Range with integers excludes the upper bound, so the roll is 1 to 100. A
                // 50 percentage passes on rolls 1 to 50, a 50% chance. 100 always passes.
                int randPerc = Random.Range(1, 101);
                if(randPerc <= (int)percentage) {
                    yield return StartCoroutine(
                        IEAnimateSkillVisual(curItemSkill, _sLevel + 1)
                        );
                }
            }
        }

        // Character
        len = curUnit.unitData.skill2048s.Length;
        // Looks up each unit skill in the character save by ID. Skills the save does not hold are
        // skipped, and the saved level is passed on.
        for(i = 0; i < len; i++) {
            BelviriaSaveCharacter.Skills2048 curUnitSkill = savChar.GetCharacterSkill2048Data(curUnit.unitData.skill2048s[i].id);
            if (curUnitSkill == null) continue;
            if (curUnitSkill.data.skillCategory != Skill2048Category.Passive) continue;
            if (curUnitSkill.data.skillExecutionTime != executionTime) continue;

            yield return StartCoroutine(
                IEAnimateSkillVisual(curUnitSkill.data, curUnitSkill.level)
                );
        }

        // Waits one frame before clearing the flag and calling back.
        yield return null;
        IsPassiveSkillInitializing = false;

        if(finishCallback != null) finishCallback();
    }

    /// <summary>
    /// Stores the skill and level used by the button, sets the icons and resets the charge to
    /// empty.
    /// </summary>
    public void SetActiveSkill(SOSkill2048Data skill, int skillLevel) {
        this.skillLevel = skillLevel;

        curActiveSkill = skill;
        skillImg.sprite = skill.icon;
        
        if(skill.additionalIcon != null) {
            skillImgAdd.gameObject.SetActive(true);
            skillImgAdd.sprite = skill.additionalIcon;
            skillImgAdd.SetNativeSize();
        }
        else {
            skillImgAdd.gameObject.SetActive(false);
        }

        // The charge per step is chosen by level, clamped to the last entry. When the array is
        // empty, the current chargeAmount stays.
        if(skill.skillChargeValue.Length > 0) {
            int _iCL = skillLevel - 1;
            if (_iCL >= skill.skillChargeValue.Length) _iCL = skill.skillChargeValue.Length - 1;
            chargeAmount = skill.skillChargeValue[_iCL];
        }

        ResetSkillCharge();
    }

    /// <summary>
    /// Adds one step of charge and caps it at 1, so extra charges past full change nothing.
    /// </summary>
    public void ChargeSkill() {
        if (!IsSkillEnabled) return;
        if(_2048Mgr.currentChapterData.chapterID == "1" && _2048Mgr.currentLevelData.levelID == "5") {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial13_2");
        }

        curChargeAmount += chargeAmount;
        if(curChargeAmount > 1f) curChargeAmount = 1f;

        UpdateSkillBar();
    }

    /// <summary>
    /// Plays the name banner for about 1.1 seconds and then runs the skill. Yielding on
    /// ExecuteSkill's Coroutine makes a caller waiting on this coroutine also wait for the effect.
    /// When ExecuteSkill returns null, as with manual skills, the wait ends after a frame.
    /// </summary>
    private IEnumerator IEAnimateSkillVisual(SOSkill2048Data skill, int level) {
        BelviriaResource.core.PlaySE(executeSkillSfx);

        #region UI Animation
        // Levels up to 10 display as they are. Higher levels display one less with an Ex suffix,
        // so level 11 shows "Lv. 10 Ex".
        if(level <= 10) {
            skillName.text = skill.skillName + " Lv. " + level;
        }
        else {
            skillName.text = skill.skillName + " Lv. " + (level - 1) + " Ex";
        }
        skillCategory.text = skill.skillCategory + " Skill";

        // Resets the banner to its start state: text hidden and offset, background flattened
        // vertically. This is needed so each run starts from the same pose.
        skillTextCG.alpha = 0;
        skillBGCG.transform.localScale = new Vector3(1f, 0f, 1f);
        RectTransform textTF = skillTextCG.GetComponent<RectTransform>();
        textTF.anchoredPosition = new Vector2(-550f, -7.5f);

        skillVisualTF.gameObject.SetActive(true);
        skillBGCG.transform.DOScaleY(1f, 0.25f);
        skillTextCG.DOFade(1f, 0.2f);
        textTF.DOAnchorPosX(-20f, 0.25f);

        // These waits match the tween durations, so each phase finishes before the next starts.
        yield return new WaitForSeconds(0.25f); // delay

        textTF.DOAnchorPosX(20f, 0.6f);

        yield return new WaitForSeconds(0.6f); // delay

        skillBGCG.transform.DOScaleY(0, 0.25f);
        skillTextCG.DOFade(0, 0.25f);
        textTF.DOAnchorPosX(550f, 0.25f);

        // The skill runs only after the banner has fully closed.
        yield return new WaitForSeconds(0.25f); // delay
        #endregion

        // execute skill
        yield return ExecuteSkill(skill, level);
    }

    /// <summary>
    /// On mouse release during a manual skill, maps the click to a grid cell and picks a valid tile
    /// or obstacle there. The active skill's type then decides what is done with it.
    /// </summary>
    void Update() {
        if(IsActive && IsManualExecutionActive && curActiveSkill != null && Input.GetMouseButtonUp(0)) {
            Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The world y is passed first and the x second. The result's x is used as the column
            // and its y as the row for the lookups below.
            Vector2 gridTouch = _2048Mgr.WorldToGrid(mPos.y, mPos.x);
            int roundColTouch = Mathf.RoundToInt(gridTouch.x);
            int roundRowTouch = Mathf.RoundToInt(gridTouch.y);

            Belviria2048Tile validTileToRegister = null;
            Belviria2048Obstacle validObsToRegister = null;

            // Only in-area cells whose map value is 1 are examined. Other clicks select nothing.
            if(_2048Mgr.IsInArea(roundColTouch, roundRowTouch) && gridBase.mapGrid[roundColTouch][roundRowTouch] == 1) {
                Belviria2048Tile tilePos = _2048Mgr.tiles[roundColTouch][roundRowTouch];
                if(tilePos != null) {
                    // A tile qualifies for a swap only if it is not a Diamond, not a rainbow tile,
                    // and IsPlacableByTile passes.
                    if(tilePos.tileType != LevelTileTypeCombo.Diamond && !tilePos.IsRainbowTile && tilePos.IsPlacableByTile()) {
                        validTileToRegister = tilePos;
                    }
                    
                    // A breakable obstacle on the tile takes priority and cancels the tile choice.
                    // Obstacles that are immortal but not traps are passed over.
                    if(tilePos.obstacle != null) {
                        int ln = tilePos.obstacle.Count;
                        if(ln > 0) {
                            for(int i = 0; i < ln; i++) {
                                Belviria2048Obstacle curObs = tilePos.obstacle[i];
                                if(curObs.IsImmortal && !curObs.IsTrap) continue;
                                if(!curObs.IsBreakable) continue;

                                validTileToRegister = null;
                                validObsToRegister = curObs;

                                break;
                            }
                        }
                    }
                }

                // The obstacle grid is checked only when the tile gave no obstacle. A breakable
                // one there also cancels the tile. A breakable-in-place one is chosen but leaves
                // the tile choice as it was.
                Belviria2048Manager.ObstacleData obs = _2048Mgr.obstacles[roundColTouch][roundRowTouch];
                if(obs != null && validObsToRegister == null) {
                    int ln = obs.obstacle.Count;
                    if(ln > 0) {
                        for(int i = 0; i < ln; i++) {
                            Belviria2048Obstacle curObs = obs.obstacle[i];
                            if(curObs.IsImmortal && !curObs.IsTrap) continue;

                            if(curObs.IsBreakable) {
                                validTileToRegister = null;
                                validObsToRegister = curObs;
                                break;
                            }

                            if(curObs.IsBreakableInPlace) {
                                validObsToRegister = curObs;
                                break;
                            }
                        }
                    }
                }
            }

            // Field skills use only the tile choice, and DestroyObstacle skills use only the
            // obstacle choice.
            if(curActiveSkill.skillType == Skill2048Type.Field) {
                if(validTileToRegister != null) {
                    RegisterSelectedTile(validTileToRegister);
                }
            }
            else if(curActiveSkill.skillType == Skill2048Type.DestroyObstacle) {
                // Damage per tap comes from the skill level, clamped to the last entry, and
                // defaults to 1 when the array is empty.
                if(validObsToRegister != null) {
                    int _iDL = skillLevel - 1;
                    if (_iDL >= curActiveSkill.damageValue.Length) _iDL = curActiveSkill.damageValue.Length - 1;
                    int skillDamage = 1;

                    if(curActiveSkill.damageValue.Length > 0) skillDamage = curActiveSkill.damageValue[_iDL];
                    DamageSelectedObstacle(validObsToRegister, skillDamage);
                }
            }
        }
    }

    /// <summary>
    /// Empties the charge and refreshes the bar, which disables the button again.
    /// </summary>
    private void ResetSkillCharge() {
        curChargeAmount = 0;
        UpdateSkillBar();
    }

    /// <summary>
    /// The overlay covers the uncharged part. At a charge of 0.3, the overlay fills 0.7 and the
    /// back fills 0.3.
    /// </summary>
    private void UpdateSkillBar() {
        skillBarOverlay.fillAmount = 1f - curChargeAmount;
        // The state below changes only when the back fill differs. Because of this, the ready
        // sound and button enable fire once on reaching full, not on every later charge at 1.
        if(skillBarBack.fillAmount != curChargeAmount) {
            skillBarBack.fillAmount = curChargeAmount;

            if (curChargeAmount < 1f) {
                skillBarOverlay.gameObject.SetActive(true);
                skillBtn.enabled = false;
                doubleWayCircleParticleUI.gameObject.SetActive(false);
            }
            else {
                BelviriaResource.core.PlaySE(skillReadySfx);
                skillBarOverlay.gameObject.SetActive(false);
                skillBtn.enabled = true;
                doubleWayCircleParticleUI.gameObject.SetActive(true);

                // The follow-up tutorial event fires only while the game runs with moves and goal
                // points left.
                if (_2048Mgr.IsGamePlaying && _2048Mgr.CurrentMoveRemaining > 0 && _2048Mgr.GoalObjectivePointRemaining > 0) {
                    if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial13_2")) {
                        BelviriaMenuEvents.core.ExecuteEvent("Tutorial14");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles the skill button. A skill starts only while the game plays, CanExecuteSkill passes
    /// and no banner animation is running.
    /// </summary>
    public void ExecuteSkillFromButtonTrigger() {
        if(!_2048Mgr.IsGamePlaying) return;
        if(!CanExecuteSkill()) return;

        if(curActiveSkill != null && !IsSkillAnimationPlaying) {
            IsSkillAnimationPlaying = true;

            // The first use triggers a tutorial event. Later uses close the tutorial panel if it
            // is still showing.
            if(BelviriaMenuEvents.core.IsEventCompleted("Tutorial14_2") == false) {
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial14_2");
            }
            // special tutorial
            else if(tutorialSkillPanel.activeSelf) {
                tutorialSkillPanel.SetActive(false);
                canvasTutorial.SetActive(false);
                canvasOverlay.DOFade(0f, 0.5f)
                    .OnComplete(() => {
                        canvasOverlay.gameObject.SetActive(false);
                    });
            }

            // Analytics and the achievement are recorded here, when the banner starts. This
            // happens even if ExecuteSkill later refuses because conditions changed.
            StartCoroutine(
                IEAnimateSkillVisual(curActiveSkill, skillLevel)
                );

            if(BelviriaServiceAnalytics.core != null) {
                BelviriaServiceAnalytics.core.Log("UseSkill_" + curActiveSkill.id, "Debug");
            }
            BelviriaUserData.GetSelectedPlayerData().ProgressAchievement("acv_hero_useSkill", 1, 0);
        }
    }

    /// <summary>
    /// Enables skills, sets the given skill at level 1 and fires it as if the button were pressed.
    /// This resets any stored charge.
    /// </summary>
    public void ExecuteSkillFromButtonTrigger(SOSkill2048Data skillData) {
        EnableSkill();
        SetActiveSkill(skillData, 1);
        ExecuteSkillFromButtonTrigger();
    }

    /// <summary>
    /// A skill can start only when none is active, no grid effect plays, no manual selection is
    /// pending and skills are enabled.
    /// </summary>
    private bool CanExecuteSkill() {
        return !IsActive && !_2048Mgr.IsEffectPlaying && !IsManualExecutionActive && IsSkillEnabled;
    }

    /// <summary>
    /// Runs one skill by type and returns the coroutine to wait on, or null. IsActive stays true
    /// until SkillExecutionFinish runs. An error path shows a message for 1.5 seconds first. Charge
    /// is reset only on paths that actually act.
    /// </summary>
    public Coroutine ExecuteSkill(SOSkill2048Data skillData, int _skillLevel) {
        if(!CanExecuteSkill()) {
            IsSkillAnimationPlaying = false;
            return null;
        }

        BelviriaResource.core.PlaySE(skillSfx);
        IsActive = true;
        IsSkillAnimationPlaying = false;

        // Each per-level lookup below uses level minus one, clamped to the last array entry. Count
        // and damage default to 1 and percentages to 0 when an array is empty.
        int _iDL = 0;
        Skill2048Category skillCategory = skillData.skillCategory;
        BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();

        // A SpawnTile skill whose tile type matches neither branch falls through to return null
        // with IsActive left set.
        if (skillData.skillType == Skill2048Type.SpawnTile) {
            if (skillData.skillTileType == Skill2048TileType.MultipleTheSmallestTile) {
                // Multiplying needs at least one eligible tile. Otherwise error 3 is shown.
                if (_2048Mgr.GetTotalAvailableAffectedSkillTiles() <= 0) {
                    return StartCoroutine(IESkillExecutionError(3));
                }

                ResetSkillCharge();
                return StartCoroutine(_2048Mgr.IEMultipleTheSmalestTiles(SkillExecutionFinish));
            }

            if(skillData.skillTileType == Skill2048TileType.Any) {
                _iDL = _skillLevel - 1;
                if (_iDL >= skillData.totalCountValue.Length) _iDL = skillData.totalCountValue.Length - 1;
                int spawnCount = 1;

                if(skillData.totalCountValue.Length > 0) spawnCount = skillData.totalCountValue[_iDL];

                _iDL = _skillLevel - 1;
                if (_iDL >= skillData.tileTypeValue.Length) _iDL = skillData.tileTypeValue.Length - 1;
                // The tile type is read without an emptiness check, unlike the count above.
                LevelTileTypeCombo spawnType = skillData.tileTypeValue[_iDL];
                
                if (!_2048Mgr.IsThereIsEmptySlot()) {
                    return StartCoroutine(IESkillExecutionError(2));
                }

                ResetSkillCharge();
                return StartCoroutine(_2048Mgr.IESpawnRandomTile(spawnType, spawnCount, SkillExecutionFinish));
            }
        }
        else if(skillData.skillType == Skill2048Type.DestroyObstacle) {
            _iDL = _skillLevel - 1;
            if (_iDL >= skillData.totalCountValue.Length) _iDL = skillData.totalCountValue.Length - 1;
            int destroyCount = 1;

            if(skillData.totalCountValue.Length > 0) destroyCount = skillData.totalCountValue[_iDL];

            _iDL = _skillLevel - 1;
            if (_iDL >= skillData.damageValue.Length) _iDL = skillData.damageValue.Length - 1;
            int skillDamage = 1;

            if(skillData.damageValue.Length > 0) skillDamage = skillData.damageValue[_iDL];

            // Auto mode hits random obstacles. The count is lowered to the total remaining
            // obstacle health when that is smaller. For example, a count of 5 against 3 health
            // hits 3 times, and 0 health shows error 0.
            if (skillData.skillExecuteMode == Skill2048ExecuteMode.Auto) {
                int totalObstacleHealth = _2048Mgr.GetTotalAvailableAffectedSkillObstaclesHealth();
                if(totalObstacleHealth >= destroyCount) {
                    ResetSkillCharge();
                    return StartCoroutine(_2048Mgr.IEDestroyRandomObstacle(destroyCount, skillDamage, LevelObstacle.Any, SkillExecutionFinish));
                }
                else {
                    if (totalObstacleHealth > 0) {
                        ResetSkillCharge();
                        destroyCount = totalObstacleHealth;
                        return StartCoroutine(_2048Mgr.IEDestroyRandomObstacle(destroyCount, skillDamage, LevelObstacle.Any, SkillExecutionFinish));
                    }
                    else {
                        return StartCoroutine(IESkillExecutionError(0));
                    }
                }
            }
            else if(skillData.skillExecuteMode == Skill2048ExecuteMode.Manual)  {
                int totalObstacleHealth = _2048Mgr.GetTotalAvailableAffectedSkillObstaclesHealth();
                if (totalObstacleHealth >= destroyCount) {
                    ResetSkillCharge();
                    ActivateManualExecution(destroyCount);
                }
                else {
                    if (totalObstacleHealth > 0) {
                        ResetSkillCharge();
                        destroyCount = totalObstacleHealth;
                        ActivateManualExecution(destroyCount);
                    }
                    else {
                        return StartCoroutine(IESkillExecutionError(0));
                    }
                }
            }
        }
        else if(skillData.skillType == Skill2048Type.Field) {
            if(skillData.skillFieldType == Skill2048FieldType.ReArrangeTiles) {
                if (_2048Mgr.GetTotalAvailableAffectedSkillTiles() <= 0) {
                    return StartCoroutine(IESkillExecutionError(4));
                }

                ResetSkillCharge();
                return StartCoroutine(_2048Mgr.IERearrangeAllTiles(SkillExecutionFinish));
            }

            if(skillData.skillFieldType == Skill2048FieldType.ShuffleTiles) {
                if (_2048Mgr.GetTotalAvailableAffectedSkillTiles() <= 0) {
                    return StartCoroutine(IESkillExecutionError(5));
                }

                ResetSkillCharge();
                return StartCoroutine(_2048Mgr.IEShuffleAllTiles(SkillExecutionFinish));
            }

            // Swapping needs two eligible tiles and then waits for two taps through
            // RegisterSelectedTile.
            if(skillData.skillFieldType == Skill2048FieldType.SwapAnyDesirableTiles) {
                if (_2048Mgr.GetTotalAvailableAffectedSkillTiles() < 2) {
                    return StartCoroutine(IESkillExecutionError(1));
                }

                ResetSkillCharge();
                ActivateManualExecution(2);
            }
        }
        else if(skillData.skillType == Skill2048Type.Movement) {
            _iDL = _skillLevel - 1;
            if (_iDL >= skillData.totalCountValue.Length) _iDL = skillData.totalCountValue.Length - 1;
            int moveCount = 1;

            if(skillData.totalCountValue.Length > 0) moveCount = skillData.totalCountValue[_iDL];

            ResetSkillCharge();
            return StartCoroutine(_2048Mgr.IEAddMove(moveCount, SkillExecutionFinish));
        }
        else if(skillData.skillType == Skill2048Type.Score) {
            _iDL = _skillLevel - 1;
            if (_iDL >= skillData.percentageValue.Length) _iDL = skillData.percentageValue.Length - 1;
            float scorePercentage = 0;

            if(skillData.percentageValue.Length > 0) scorePercentage = skillData.percentageValue[_iDL];

            ResetSkillCharge();
            return StartCoroutine(_2048Mgr.IEAddScore(scorePercentage, SkillExecutionFinish));
        }
        else if(skillData.skillType == Skill2048Type.Gold) {
            _iDL = _skillLevel - 1;
            if (_iDL >= skillData.percentageValue.Length) _iDL = skillData.percentageValue.Length - 1;
            float goldPercentage = 0;

            if(skillData.percentageValue.Length > 0) goldPercentage = skillData.percentageValue[_iDL];

            ResetSkillCharge();
            return StartCoroutine(_2048Mgr.IEAddGold(goldPercentage, SkillExecutionFinish));
        }

        // Reached by manual paths and unmatched types.
        return null;
    }

    /// <summary>
    /// Frees the skill lock so CanExecuteSkill can pass again.
    /// </summary>
    public void SkillExecutionFinish(){
        IsActive = false;
    }

    /// <summary>
    /// Shows the message matching errorType, fades it in, holds it and fades it out. The lock is
    /// released after 1.5 seconds, before the fade-out ends.
    /// </summary>
    private IEnumerator IESkillExecutionError(int errorType) {
        skillErrorCG.alpha = 0f;
        skillErrorTF.gameObject.SetActive(true);

        if (errorType == 0) {
            skillErrorText.text = "There are no available obstacle(s) to damage.";
        }
        else if(errorType == 1) {
            skillErrorText.text = "There are no available tile(s) to swap.";
        }
        else if(errorType == 2) {
            skillErrorText.text = "There is no available space to spawn a tile(s)";
        }
        else if(errorType == 3) {
            skillErrorText.text = "There are no available tile(s) to multiply.";
        }
        else if(errorType == 4) {
            skillErrorText.text = "There are no available tile(s) to rearrange.";
        }
        else if(errorType == 5) {
            skillErrorText.text = "There are no available tile(s) to shuffle.";
        }

        skillErrorCG.DOFade(1f, 0.5f);
        skillErrorCG.DOFade(0f, 0.5f).SetDelay(1.5f)
            .OnComplete(() => {
                skillErrorTF.gameObject.SetActive(false);
            });
        
        yield return new WaitForSeconds(1.5f);
        SkillExecutionFinish();
    }

    /// <summary>
    /// Starts tap selection with a fresh counter. Taps are then handled by Update until the counter
    /// reaches registerCount.
    /// </summary>
    public void ActivateManualExecution(int registerCount) {
        curRegistrationIndex = 0;
        totalRegistrationIndex = registerCount;
        
        IsManualExecutionActive = true;

        skillInfoTF.gameObject.SetActive(true);
        skillInfoCG.alpha = 0;
        UpdateSkillInfoText();
        skillInfoCG.DOFade(1f, 0.5f);
    }

    /// <summary>
    /// Obstacle mode shows the taps left. For example, a total of 3 with 1 tap done shows "2
    /// Remaining." Field mode shows progress such as "1/2".
    /// </summary>
    private void UpdateSkillInfoText() {
        if(curActiveSkill.skillType == Skill2048Type.DestroyObstacle) {
            skillInfoText.text = "Damage any unwanted Obstacle(s).";
            skillInfoRemainingMovesText.text = (totalRegistrationIndex - curRegistrationIndex) + " Remaining.";
        }
        else if(curActiveSkill.skillType == Skill2048Type.Field) {
            if (curRegistrationIndex == 0) {
                skillInfoText.text = "Choose a normal tile to swap.";
            }
            else if(curRegistrationIndex == 1) {
                skillInfoText.text = "Choose another normal tile to begin swapping.";
            }

            skillInfoRemainingMovesText.text = curRegistrationIndex + "/" + totalRegistrationIndex + " tile(s) selected.";
        }
    }

    /// <summary>
    /// Drops the tile selections and markers, leaves tap mode, hides the info panel and releases
    /// the skill lock.
    /// </summary>
    public void ManualExecutionFinish() {
        ClearAllRegisteredTile();
        IsManualExecutionActive = false;
        skillInfoCG.DOFade(0f, 0.5f)
            .OnComplete(() => {
                skillInfoTF.gameObject.SetActive(false);
            });

        SkillExecutionFinish();
    }

    /// <summary>
    /// Each tap counts once whatever the damage dealt, and the goal is checked after the hit. The
    /// final tap ends manual mode.
    /// </summary>
    public void DamageSelectedObstacle(Belviria2048Obstacle obstacle, int damage = 1) {
        BelviriaResource.core.PlaySE(obstacle.damageSfx);

        obstacle.GetDamage(damage);
        _2048Mgr.CheckGoal(obstacle);

        curRegistrationIndex++;

        BelviriaResource.core.PlaySE(skillExecuteManualSfx);

        UpdateSkillInfoText();
        if (curRegistrationIndex >= totalRegistrationIndex) {
            ManualExecutionFinish();
        }
    }

    /// <summary>
    /// Adds a tap-selected tile for a swap. Once the total is reached, the first two tiles are
    /// swapped, and ManualExecutionFinish runs when the swap ends.
    /// </summary>
    public void RegisterSelectedTile(Belviria2048Tile tile) {
        int ln = registeredTiles.Count;
        // Tapping an already selected tile again is ignored, so the same tile cannot fill both
        // slots.
        for(int i = 0; i < ln; i++) {
            if(registeredTiles[i] == tile) {
                return;
            }
        }

        // Taps after the total is reached are ignored while the swap runs.
        if(curRegistrationIndex >= totalRegistrationIndex) return;

        registeredTiles.Add(tile);
        Transform particleTF = battlePool.Spawn(doubleWayPointParticleTF);
        particleTF.position = tile.transform.position;
        selectionTF.Add(particleTF);
        curRegistrationIndex++;

        BelviriaResource.core.PlaySE(skillExecuteManualSfx);

        UpdateSkillInfoText();
        if(curRegistrationIndex >= totalRegistrationIndex) {
            BelviriaResource.core.PlaySE(skillSfx);
            StartCoroutine(_2048Mgr.IESwapTiles(registeredTiles[0], registeredTiles[1], ManualExecutionFinish));
        }
    }

    /// <summary>
    /// Despawns every marker from the front until the list is empty, then the tiles are forgotten.
    /// This lets the next manual skill start clean.
    /// </summary>
    public void ClearAllRegisteredTile() {
        registeredTiles.Clear();
        while(selectionTF.Count > 0) {
            battlePool.Despawn(selectionTF[0]);
            selectionTF.RemoveAt(0);
        }
    }
}
