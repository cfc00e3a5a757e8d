/*
 * Runs one placed building on the map: its payout and upgrade timers, the pick-up and drop
 * animation in edit mode, and collecting its rewards. Every timer path reads or writes the
 * selected player's building record through UpdateBuilding, then persists it with
 * SaveAllBuildings. Two timer components are used, timeSync for payouts and upgradeTimeSync for
 * upgrades. StartUpgradeTimer and StartPayoutTimer stop both timers before starting one, so only
 * one runs at a time. Finishing an upgrade replaces this object with the next level's prefab,
 * which continues with a payout timer. Farms share these paths but plant seeds instead of running
 * a payout timer when loaded.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class BelviriaBuilding : MonoBehaviour {

    /// <summary>
    /// Identity copied to the replacement object in UpgradeFinish, so the saved record stays linked
    /// across upgrades.
    /// </summary>
    [NonSerialized]
    public string saveID;

    /// <summary>
    /// Null means the timer setup in InitializePayoutAndUpgradeTimer and the payout and upgrade
    /// paths do nothing.
    /// </summary>
    [NonSerialized]
    public SOBuildingData buildingData;
    /// <summary>
    /// scaleX multiplies the horizontal scale (see StopEditorAnimation and UpgradeFinish); tileX
    /// and tileY are copied unchanged to an upgraded replacement.
    /// </summary>
    [NonSerialized]
    public int scaleX = 1,tileX,tileY;
    [NonSerialized]
    public int level = 1;

    public Collider2D collider;

    /// <summary>
    /// Set by PayoutReady, cleared when a timer starts or a payout is collected.
    /// </summary>
    [NonSerialized]
    public bool IsPayoutReady;
    [NonSerialized]
    public bool IsUpgrading;
    /// <summary>
    /// When set, UpgradeFinish spawns the level-1 prefab instead of level + 1.
    /// </summary>
    [NonSerialized]
    public bool IsNewbuilding;

    /// <summary>
    /// Visual child that is moved, tinted and followed by notices; it also carries upgradeTimeSync.
    /// </summary>
    public Transform renderer;
    /// <summary>
    /// May hold sprites or particle systems; SetRenderingOrder, PlayParticles and StopParticles
    /// handle each kind.
    /// </summary>
    public Transform[] additionalRenderers;
    /// <summary>
    /// Resting local position that the drop animation returns to; first captured in Awake,
    /// refreshed by StartEditorAnimation.
    /// </summary>
    protected Vector3 lastRendererPosition;
    protected Vector2 lastColliderSize;
    /// <summary>
    /// Colour saved by StartEditorAnimation and restored by StopEditorAnimation.
    /// </summary>
    protected Color lastRendererColor;
    protected Sequence dropSequence;
    /// <summary>
    /// The "Game" pool, fetched lazily by the first method that needs it.
    /// </summary>
    protected SpawnPool gamePool;
    /// <summary>
    /// Only assigned in PayoutReady, after gamePool has been fetched, so gamePool is set whenever
    /// this is non-null.
    /// </summary>
    protected BelviriaBuildingPayoutInfo currentPayoutNotif;
    protected BelviriaBuildingUpgradeInfo upgradeInfo;
    /// <summary>
    /// Separate components: timeSync lives on this object, upgradeTimeSync on the renderer, so
    /// GetComponent cannot return the same one for both.
    /// </summary>
    public BelviriaTimeSync timeSync,upgradeTimeSync;
    public BelviriaObjectToUISpawner dropSpawner;

    void Awake()
    {
        // Captured before any editor animation moves the renderer.
        lastRendererPosition = renderer.localPosition;
        InitializeTimeSync();

        // Reuses an existing spawner rather than adding a second one.
        if (dropSpawner == null)
        {
            if (GetComponent<BelviriaObjectToUISpawner>() == null)
            {
                dropSpawner = gameObject.AddComponent<BelviriaObjectToUISpawner>();
            }
            else
            {
                dropSpawner = GetComponent<BelviriaObjectToUISpawner>();
            }
        }
        // The spawner is always reconfigured, whether it was assigned, found or added.
        dropSpawner.spawnDelay = 0.05f;
        dropSpawner.forceZPos = 5f;
    }

    /// <summary>
    /// Attaches or finds the two timer components; it must run before any timer method, which all
    /// dereference both.
    /// </summary>
    public void InitializeTimeSync()
    {
        if (timeSync == null)
        {
            if (GetComponent<BelviriaTimeSync>() == null)
            {
                timeSync = gameObject.AddComponent<BelviriaTimeSync>();
            }
            else
            {
                timeSync = GetComponent<BelviriaTimeSync>();
            }
        }

        // Looked up on the renderer's object, so it never collides with the payout timer on the
        // building.
        if (upgradeTimeSync == null)
        {
            if (renderer.GetComponent<BelviriaTimeSync>() == null)
            {
                upgradeTimeSync = renderer.gameObject.AddComponent<BelviriaTimeSync>();
            }
            else
            {
                upgradeTimeSync = renderer.GetComponent<BelviriaTimeSync>();
            }
        }
    }

    /// <summary>
    /// Restores timers from the saved record; it also runs as the timers' enable callback. Decor
    /// never gets a timer.
    /// </summary>
    public void InitializePayoutAndUpgradeTimer()
    {
        if (buildingData == null)
            return;

        BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
        // The record is assumed to exist for this building.
        BelviriaSavePlayer.BuildingSaveData savBuild = savPlayer.GetSavedBuildingData(this);

        if (buildingData.subCategory != HGC.ShopSubCategory.Decor)
        {
            // Farms only restart when the record holds a seed id known to the database; an empty
            // id leaves the plot idle.
            if (buildingData.buildingType == HGC.BuildingType.Farm)
            {
                string seedID = savBuild.param;

                if (!string.IsNullOrEmpty(seedID))
                {
                    SOFarmSeedData farmData = SOGameDatabase.core.GetFarmSeedData(seedID);
                    if (farmData != null)
                    {
                        // Assumes any Farm-type building is a BelviriaBuildingFarm; otherwise farm
                        // is null.
                        BelviriaBuildingFarm farm = this as BelviriaBuildingFarm;

                        // A non-zero upgrade value or the upgrading flag means an upgrade was
                        // still in progress when saved.
                        if (savBuild.upgradeElapsed > 0 || savBuild.IsUpgrading)
                        {
                            farm.StartUpgradeTimer(savBuild);
                        }
                        else
                        {
                            farm.Plant(savBuild, seedID);
                        }
                    }
                }
            }
            else
            {
                if (savBuild.upgradeElapsed > 0 || savBuild.IsUpgrading)
                {
                    StartUpgradeTimer(savBuild);
                }
                else
                {
                    StartPayoutTimer(savBuild);
                }
            }
        }
    }

    public void ActivateCollider()
    {
        collider.enabled = true;
    }

    public void DeactivateCollider()
    {
        collider.enabled = false;
    }

    public void ShowCurrentActiveNotif()
    {
        if (currentPayoutNotif != null)
        {
            currentPayoutNotif.gameObject.SetActive(true);
        }
    }

    public void HideCurrentActiveNotif()
    {
        if (currentPayoutNotif != null)
        {
            currentPayoutNotif.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Creates the progress notice once and re-targets it on every call, so repeated calls never
    /// stack notices.
    /// </summary>
    public void ShowUpgradeInfo()
    {
        if (upgradeInfo == null)
        {
            upgradeInfo = Instantiate(BelviriaGameResource.core.buildingUpgradeInfo);
            upgradeInfo.timeLabel.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, true);
            // Level 0 is shown as first-time construction, any other level as an upgrade.
            if (level == 0)
            {
                upgradeInfo.headLabel.text = "Constructing";
            }
            else
            {
                upgradeInfo.headLabel.text = "Upgrading";
            }
            upgradeInfo.timeBar.fillAmount = 0;
        }

        if (upgradeInfo != null)
        {
            upgradeInfo.followTarget.SetTarget(renderer.gameObject);
        }
    }

    /// <summary>
    /// Tick callback of upgradeTimeSync; it does nothing while the notice is hidden.
    /// </summary>
    void UpgradeTickCallback()
    {
        if (upgradeInfo != null)
        {
            upgradeInfo.timeLabel.text = BelviriaMath.GetSmartElapsedWithTimeFormat(upgradeTimeSync.timeElapsed, true);
            // The stored upgrade value counts down to zero (Upgrade stores the full wait, and zero
            // finishes it), so the bar fills up. With a 120 s total and 30 s left, the fill is 1 -
            // 30/120 = 0.75.
            upgradeInfo.timeBar.fillAmount = 1 - (upgradeTimeSync.timeElapsed / upgradeTimeSync.totalTime);
        }
    }

    /// <summary>
    /// Nulling the reference lets ShowUpgradeInfo build a fresh notice next time.
    /// </summary>
    public void HideUpgradeInfo()
    {
        if (upgradeInfo != null)
        {
            Destroy(upgradeInfo.gameObject);
            upgradeInfo = null;
        }
    }

    public void SetLayer(int layer)
    {
        gameObject.layer = layer;
        renderer.gameObject.layer = layer;
        for (int i=0, j=additionalRenderers.Length; i<j; i++)
        {
            additionalRenderers[i].gameObject.layer = layer;
        }
    }

    /// <summary>
    /// The main renderer must have a SpriteRenderer; extra renderers that are neither a sprite nor
    /// a particle system are left untouched.
    /// </summary>
    public void SetRenderingOrder(int order)
    {
        renderer.GetComponent<SpriteRenderer>().sortingOrder = order;

        for (int i=0,j=additionalRenderers.Length;i<j;i++)
        {
            SpriteRenderer renderer = additionalRenderers[i].GetComponent<SpriteRenderer>();
            if (renderer != null)
            {
                renderer.sortingOrder = order;
            }
            else
            {
                ParticleSystem particle = additionalRenderers[i].GetComponent<ParticleSystem>();

                if (particle != null)
                {
                    particle.GetComponent<Renderer>().sortingOrder = order;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing at the top level: levels run from 1 to upgradeData.Length.
    /// </summary>
    public void Upgrade()
    {
        if (buildingData != null && level < buildingData.upgradeData.Length)
        {
            // Stops the payout timer so no payout fires during the upgrade.
            timeSync.DeInitialized();
            int next = level + 1;
            // The next level's data is upgradeData[level]; for example, level 1 waits
            // upgradeData[1].upgradeTime.
            float nextWaitTime = buildingData.upgradeData[next - 1].upgradeTime;
            BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
            // Stores the full wait as the upgrade value with the upgrading flag set, before the
            // timer reads it back.
            BelviriaSavePlayer.BuildingSaveData savBuildingData = savPlayer.UpdateBuilding(this, 0, nextWaitTime, true, false);
            StartUpgradeTimer(savBuildingData);
            
            savPlayer.SaveAllBuildings();
        }
    }

    public void SetLevel(int level)
    {
        this.level = level;
    }

    /// <summary>
    /// Lifts the building out for editing. StopEditorAnimation relies on the position and colour
    /// saved here.
    /// </summary>
    public virtual void StartEditorAnimation()
    {
        Vector3 target = renderer.localPosition;
        lastRendererPosition = target;

        target.y += 0.2f;
        // Moves the renderer toward the camera so it draws above the other buildings while held.
        target.z -= 30;
        renderer.localPosition = target;

        // The kinematic body is removed again in StopEditorAnimation.
        Rigidbody2D rigidbody = renderer.gameObject.AddComponent<Rigidbody2D>();
        rigidbody.isKinematic = true;

        BelviriaObjectZigZag zigZag = renderer.gameObject.AddComponent<BelviriaObjectZigZag>();
        zigZag.zigzagDirection = BelviriaObjectZigZag.ZigZagDirection.Y_DIRECTION;
        zigZag.zigZagSpeed = 3;
        zigZag.zigZagThreshold = 0.05f;
        zigZag.localPosition = true;

        SpriteRenderer spriteRenderer = renderer.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            Color color = spriteRenderer.color;
            lastRendererColor = color;
            // Semi-transparent (alpha 0.8) while held; the colour is saved only when a
            // SpriteRenderer exists.
            color.a = 0.8f;
            spriteRenderer.color = color;
        }

        // Particles come back in PlacingEffect, partway through the drop.
        StopParticles();
    }

    /// <summary>
    /// Drops the building back into place and removes the components added by StartEditorAnimation.
    /// </summary>
    public virtual void StopEditorAnimation()
    {
        BelviriaObjectZigZag zigZag = renderer.GetComponent<BelviriaObjectZigZag>();
        if (zigZag != null)
        {
            Destroy(zigZag);
        }

        Rigidbody2D rigidbody = renderer.GetComponent<Rigidbody2D>();
        if (rigidbody != null)
        {
            Destroy(rigidbody);
        }

        Vector3 target = renderer.localPosition;
        // Only depth is restored at once; x and y are tweened by the sequence below.
        target.z = lastRendererPosition.z;
        renderer.localPosition = target;

        // Steps run in order: a 0.4 s move, the placing effect, a 0.2 s squash, then a 0.4 s
        // bounce back to scale.
        dropSequence = DOTween.Sequence();
        dropSequence.OnComplete(SequenceComplete);

        dropSequence.Append(renderer.DOLocalMove(lastRendererPosition, 0.4f, false).SetEase(Ease.InOutQuad));
        dropSequence.AppendCallback(PlacingEffect);
        // Squash scaled by scaleX keeps any horizontal flip: with scaleX -1 the scale goes to
        // (-1.1, 0.9), then back to (-1, 1).
        dropSequence.Append(transform.DOScale(new Vector3(scaleX * 1.1f, 0.9f, 1), 0.2f));
        dropSequence.Append(transform.DOScale(new Vector3(scaleX, 1, 1), 0.4f).SetEase(Ease.OutBounce));

        SpriteRenderer spriteRenderer = renderer.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.color = lastRendererColor;
        }
    }

    /// <summary>
    /// Runs midway through the drop sequence: plays the sound, spawns the pooled effect at the
    /// renderer's world position and turns particles back on.
    /// </summary>
    void PlacingEffect()
    {
        BelviriaResource.core.PlaySE(BelviriaResource.core.placeBuildingSfx);

        if (gamePool == null)
        {
            gamePool = PoolManager.Pools["Game"];
        }

        Transform effect = gamePool.Spawn(BelviriaResource.core.placeBuildingEffect);
        Vector3 target = renderer.position;
        effect.transform.position = target;

        PlayParticles();
    }

    /// <summary>
    /// Completion handler of the drop sequence; it kills the tween and clears the field.
    /// </summary>
    void SequenceComplete()
    {
        dropSequence.Kill(false);
        dropSequence = null;
    }

    public void PlayParticles()
    {
        for (int i = 0, j = additionalRenderers.Length; i < j; i++)
        {
            ParticleSystem particle = additionalRenderers[i].GetComponent<ParticleSystem>();
            if (particle != null)
            {
                // Only inactive particle objects are switched on, so running systems are not
                // restarted.
                if (!particle.gameObject.activeSelf)
                    particle.gameObject.SetActive(true);
            }
        }
    }

    public void StopParticles()
    {
        for (int i=0,j=additionalRenderers.Length;i<j;i++)
        {
            ParticleSystem particle = additionalRenderers[i].GetComponent<ParticleSystem>();
            if (particle != null)
            {
                particle.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts or resumes an upgrade from saved data. An upgrade value of zero finishes it at once.
    /// </summary>
    public virtual void StartUpgradeTimer(BelviriaSavePlayer.BuildingSaveData savData)
    {
        IsPayoutReady = false;

        // Stopping the payout timer as well leaves the upgrade timer as the only one running.
        timeSync.DeInitialized();
        upgradeTimeSync.DeInitialized();

        // UpgradeFinish is the timer's completion callback, and UpgradeTickCallback refreshes the
        // notice.
        upgradeTimeSync.Initialize(savData.upgradeElapsed, savData.upgradeEncryptedDate, false, EnableCallback, DisableCallback, UpgradeTickCallback, UpgradeFinish);
        // Zero here is treated as time run out.
        float elapsed = upgradeTimeSync.CalculateElapsedBasedOnLastTimeDate();

        int next = level + 1;
        float nextWaitTime = buildingData.upgradeData[next - 1].upgradeTime;
        // The total comes from the next level's data, as in Upgrade.
        upgradeTimeSync.totalTime = nextWaitTime;

        if (elapsed == 0)
        {
            UpgradeFinish();
        }
        else
        {
            IsUpgrading = true;
            BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
            if(savPlayer != null)
            {
                // Persists the recalculated value so a reload resumes from it.
                savPlayer.UpdateBuilding(this, 0, elapsed, IsUpgrading, IsNewbuilding);
                savPlayer.SaveAllBuildings();
            }
            ShowUpgradeInfo();
            // One immediate tick draws the label and bar without waiting for the timer.
            UpgradeTickCallback();
        }
    }

    /// <summary>
    /// Re-enable handler: rebuilds the timers from the saved record.
    /// </summary>
    public void EnableCallback()
    {
        InitializePayoutAndUpgradeTimer();
    }

    /// <summary>
    /// Disable handler: writes both timers' current values to the record before stopping them, then
    /// arms re-enable to restore them.
    /// </summary>
    public void DisableCallback()
    {
        BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
        if (savPlayer != null)
        {
            savPlayer.UpdateBuilding(this, timeSync.timeElapsed, upgradeTimeSync.timeElapsed, IsUpgrading, IsNewbuilding);

            savPlayer.SaveAllBuildings();
        }

        timeSync.DeInitialized();
        upgradeTimeSync.DeInitialized();

        timeSync.SetEnableCallback(EnableCallback);
        upgradeTimeSync.SetEnableCallback(EnableCallback);
    }

    /// <summary>
    /// Replaces this object with the next level's prefab, carries over its identity, starts the new
    /// payout timer and destroys this one.
    /// </summary>
    public virtual void UpgradeFinish()
    {
        IsUpgrading = false;
        
        if (gamePool == null)
            gamePool = PoolManager.Pools["Game"];

        if (buildingData != null)
        {
            int next = level + 1;
            // A building under construction becomes level 1 rather than level + 1.
            if (IsNewbuilding)
            {
                IsNewbuilding = false;
                next = 1;
            }
            // The prefab is chosen by id, category, subcategory and target level.
            BelviriaBuilding upgradedBuilding = Instantiate(BelviriaResource.core.GetBuildingObject(buildingData.id, buildingData.category, buildingData.subCategory, next));
            if (upgradedBuilding != null)
            {
                IsUpgrading = false;
                upgradeTimeSync.DeInitialized();
                upgradedBuilding.SetLevel(next);

                upgradedBuilding.IsNewbuilding = false;
                upgradedBuilding.saveID = saveID;
                upgradedBuilding.buildingData = buildingData;
                upgradedBuilding.tileX = tileX;
                upgradedBuilding.tileY = tileY;
                upgradedBuilding.scaleX = scaleX;

                // Multiplies the prefab's own x scale by the flip factor, for example 1 × -1 = -1.
                Vector3 scale = upgradedBuilding.transform.localScale;
                scale.x *= upgradedBuilding.scaleX;
                
                BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
                // The record gets the new level's restock time as its payout value and zero
                // upgrade value; both flags are false at this point. From level 2, for example,
                // next is 3 and upgradeData[2].restockTime is used.
                BelviriaSavePlayer.BuildingSaveData savBuild = savPlayer.UpdateBuilding(upgradedBuilding, buildingData.upgradeData[next - 1].restockTime, 0, IsUpgrading, IsNewbuilding);

                upgradedBuilding.transform.position = transform.position;
                upgradedBuilding.transform.localScale = scale;

                // The main controller's list is updated to the replacement before this object is
                // destroyed.
                BelviriaMainController.core.UpdateBuildingList(upgradedBuilding);
                upgradedBuilding.StartPayoutTimer(savBuild);

                savPlayer.SaveAllBuildings();

                HideUpgradeInfo();
                // Destroyed last, after the replacement has taken over the record and its timers.
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Starts or resumes the payout countdown from the saved record. PayoutReady is its completion
    /// callback, and it has no tick callback.
    /// </summary>
    public virtual void StartPayoutTimer(BelviriaSavePlayer.BuildingSaveData savData)
    {
        timeSync.DeInitialized();
        upgradeTimeSync.DeInitialized();

        timeSync.Initialize(savData.payoutElapsed, savData.encryptedDate, false, EnableCallback, DisableCallback, null, PayoutReady);
        float elapsed = timeSync.CalculateElapsedBasedOnLastTimeDate();
        // Uses the current level's restock time.
        float nextWaitTime = buildingData.upgradeData[level - 1].restockTime;
        upgradeTimeSync.totalTime = nextWaitTime;

        // A value of zero means the payout came due, possibly while the building was inactive, so
        // it is marked ready at once.
        if (elapsed == 0)
        {
            PayoutReady();
        }
        else
        {
            // Saves the recalculated remaining time and clears both upgrade flags in the record.
            IsPayoutReady = false;
            BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
            if (savPlayer != null)
            {
                savPlayer.UpdateBuilding(this, elapsed, 0, false, false);
                savPlayer.SaveAllBuildings();
            }
        }
    }

    /// <summary>
    /// Marks the payout ready, shows the notice, and stores a payout value of zero so a reload
    /// finds it ready.
    /// </summary>
    public virtual void PayoutReady()
    {
        // The flag is set before the generateResourcesAndPayout check, so it holds even for
        // buildings that pay nothing.
        IsPayoutReady = true;

        if (gamePool == null)
            gamePool = PoolManager.Pools["Game"];

        SOBuildingData buildingData = this.buildingData;
        if (buildingData != null)
        {
            if (!buildingData.generateResourcesAndPayout)
                return;

            // Reuses an existing notice so repeated calls spawn only one.
            if (currentPayoutNotif == null)
            {
                currentPayoutNotif = gamePool.Spawn(BelviriaGameResource.core.buildingPayoutInfo.transform).GetComponent<BelviriaBuildingPayoutInfo>();
            }
            currentPayoutNotif.followTarget.SetTarget(renderer.gameObject);

            // The notice is spawned but hidden while edit mode is on; ShowCurrentActiveNotif
            // brings it back.
            if (BelviriaMainController.core.IsEditingModeActivated)
                HideCurrentActiveNotif();

            BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
            if (savPlayer != null)
            {
                savPlayer.UpdateBuilding(this, 0, 0, false, false);

                savPlayer.SaveAllBuildings();
            }
        }
    }

    /// <summary>
    /// Collects the reward. Farms add goods and seed loot and leave the plot idle; other buildings
    /// grant their level's drops and restart the payout timer.
    /// </summary>
    public virtual void CollectPayout()
    {
        SOBuildingData buildingData = this.buildingData;
        if (buildingData != null)
        {
            if (!buildingData.generateResourcesAndPayout)
                return;

            BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
            if (buildingData.buildingType == HGC.BuildingType.Farm)
            {
                BelviriaBuildingFarm farm = this as BelviriaBuildingFarm;
                // Assumes a Farm-type building is a BelviriaBuildingFarm; no seed or an unknown
                // seed makes the collection do nothing.
                if (!string.IsNullOrEmpty(farm.seedID))
                {
                    SOFarmSeedData farmData = SOGameDatabase.core.GetFarmSeedData(farm.seedID);
                    if (farmData != null)
                    {
                        IsPayoutReady = false;

                        // goods is converted to float for the addition and assigned back.
                        savPlayer.goods = (float)savPlayer.goods + farmData.goodsPayout;
                        if (currentPayoutNotif != null)
                        {
                            gamePool.Despawn(currentPayoutNotif.transform);
                            currentPayoutNotif = null;
                        }

                        // Clears items queued from an earlier collection before queuing the new
                        // ones.
                        dropSpawner.Clear();

                        if (farmData.loots != null)
                        {
                            int seedloot = farmData.loots.Length;
                            if (seedloot > 0)
                            {
                                for (int j = 0; j < seedloot; j++)
                                {
                                    BelviriaMaterialData material = farmData.loots[j];
                                    int quantity = material.quantity;
                                    // Gold is credited at 50 times the listed quantity, but icons
                                    // follow the listed quantity: 3 gold credits 150 and flies 3
                                    // icons.
                                    if (material.item.subCategory == HGC.ItemSubCategory.Golds)
                                        quantity *= 50;
                                    savPlayer.GetNewItemData(material.item.id, quantity);
                                    // Each icon flies to the HUD target of its currency, or to the
                                    // inventory for anything else.
                                    for (int k = 0; k < material.quantity; k++)
                                    {
                                        if (material.item.subCategory == HGC.ItemSubCategory.Golds)
                                        {
                                            dropSpawner.AddItem(material.item.icon, renderer, BelviriaGameResource.core.goldTargetTransform, null);
                                        }
                                        else if (material.item.subCategory == HGC.ItemSubCategory.Diamonds)
                                        {
                                            dropSpawner.AddItem(material.item.icon, renderer, BelviriaGameResource.core.gemsTargetTransform, null);
                                        }
                                        else if (material.item.subCategory == HGC.ItemSubCategory.Energy)
                                        {
                                            dropSpawner.AddItem(material.item.icon, renderer, BelviriaGameResource.core.energyTargetTransform, null);
                                        }
                                        else
                                        {
                                            dropSpawner.AddItem(material.item.icon, renderer, BelviriaGameResource.core.inventoryTargetTransform, null);
                                        }
                                    }
                                }
                                savPlayer.SaveAllItems();

                                dropSpawner.Spawn();
                            }
                        }

                        BelviriaMainController.core.RefreshPlayerInfo();

                        savPlayer.SaveGoods();

                        if (BelviriaResource.core != null)
                            BelviriaResource.core.PlaySE(BelviriaResource.core.getGoldSfx);

                        // Zero values clear the record; the farm is not replanted here.
                        savPlayer.UpdateBuilding(this, 0, 0, false, false);
                        savPlayer.SaveAllBuildings();
                    }
                }
            }
            else
            {
                // Drops come from the current level's data.
                BelviriaBuildingUpgradeData upgradeData = buildingData.upgradeData[level - 1];
                bool spawnParticle = true;
                if (buildingData.buildingType == HGC.BuildingType.House)
                {
                    spawnParticle = false;
                }
                IsPayoutReady = false;

                dropSpawner.Clear();

                if (upgradeData.drops != null)
                {
                    int seedloot = upgradeData.drops.Length;
                    if (seedloot > 0)
                    {
                        for (int j = 0; j < seedloot; j++)
                        {
                            BelviriaMaterialData material = upgradeData.drops[j];
                            int quantity = material.quantity;
                            // Same 50× gold credit as the farm branch.
                            if (material.item.subCategory == HGC.ItemSubCategory.Golds)
                                quantity *= 50;
                            savPlayer.GetNewItemData(material.item.id, quantity);
                            for (int k = 0; k < material.quantity; k++)
                            {
                                if (material.item.subCategory == HGC.ItemSubCategory.Golds)
                                {
                                    dropSpawner.AddItem(material.item.icon, renderer, BelviriaGameResource.core.goldTargetTransform, null);
                                }
                                else if (material.item.subCategory == HGC.ItemSubCategory.Diamonds)
                                {
                                    dropSpawner.AddItem(material.item.icon, renderer, BelviriaGameResource.core.gemsTargetTransform, null);
                                }
                                else if (material.item.subCategory == HGC.ItemSubCategory.Energy)
                                {
                                    dropSpawner.AddItem(material.item.icon, renderer, BelviriaGameResource.core.energyTargetTransform, null);
                                }
                                else
                                {
                                    dropSpawner.AddItem(material.item.icon, renderer, BelviriaGameResource.core.inventoryTargetTransform, null);
                                }
                            }
                        }
                        savPlayer.SaveAllItems();

                        dropSpawner.Spawn();
                    }
                }

                if (currentPayoutNotif != null)
                {
                    gamePool.Despawn(currentPayoutNotif.transform);
                    currentPayoutNotif = null;
                }
                BelviriaMainController.core.RefreshPlayerInfo();

                // Goods are not changed here, so only gold is saved before the record update.
                savPlayer.SaveGold();

                // The record gets the full restock time, and the timer restarts from it straight
                // away.
                BelviriaSavePlayer.BuildingSaveData savDrop = savPlayer.UpdateBuilding(this, upgradeData.restockTime, 0, false, false);
                savPlayer.SaveAllBuildings();
                timeSync.DeInitialized();
                StartPayoutTimer(savDrop);

                savPlayer.Save();

                if (BelviriaResource.core != null)
                    BelviriaResource.core.PlaySE(BelviriaResource.core.getGoldSfx);
            }
        }
    }
}
