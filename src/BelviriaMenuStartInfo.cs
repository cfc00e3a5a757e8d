using UnityEngine;
using System;
using DG.Tweening;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// This menu appears in the game panel as it is very critical and we wanted to keep it all be together in one window
/// </summary>
public class BelviriaMenuStartInfo : BelviriaCustomDialog
{
	/// <summary>
	/// Current mission object to be animated
	/// </summary>
	Transform currentMissionObject;
	
	/// <summary>
	/// The Mission Object parent. It will be used to parentize the recently created 'currentMissionObject'
	/// </summary>
	public Transform missionObjectParent;
	
	/// <summary>
	/// This will only be used as a decorative text
	/// </summary>
	public TextMeshProUGUI missionObjectiveCountText;
	
	/// <summary>
	/// Text that will inform the player what is he about to do in this stage
	/// </summary>
	public TextMeshProUGUI missionDescription;
	
	/// <summary>
	/// This will be used as the animation source where all the textures will fade out or fade in
	/// </summary>
	public CanvasGroup canvasGroup;

    /// <summary>
    /// The content of this menu
    /// </summary>
    public Transform midPanel;
	
	/// <summary>
	/// Our caller callback that will be notified when this menu is finished
	/// </summary>
	public Action finishCallback;
	
	SpawnPool battlePool;
	
	/// <summary>
	/// An transform that where we will offset our mission object to animate its movement towards that target.
	/// </summary>
	public Transform missionObjectUITarget;
    public AudioClip missionTileLaunchSfx;
    public AudioClip missionTileLaunchFinishSfx;

    public Transform tileCombineEffect;

    /// <summary>
    /// Activate this menu and start animating.
    /// </summary>
    /// <param name="callback">Callback.</param>
	public void Activate(Action callback)
	{
		gameObject.SetActive(true);
		// The "Battle" pool must already exist when the panel opens, because the effect spawned at
		// the end of the idle sequence comes from this cached reference.
		battlePool = PoolManager.Pools["Battle"];
		// Set the 'finish' callback delegate
		finishCallback = callback;
		
		// Make midpanel invisible
		canvasGroup.alpha = 0f;
		
		// Set the midpanel to be outside of the screen
		midPanel.localPosition = new Vector3(-650, 0, 0);
		
		// Disable deactivate current mission object
		Belviria2048Manager.core.gameplayUI.currentMissionObject.gameObject.SetActive(false);
		
		// Disable the objective count
		Belviria2048Manager.core.gameplayUI.missionObjectiveCountText.gameObject.SetActive(false);
		
		// Start the animation
		Invoke("Animate", 0.5f);
	}
	
	private void Animate()
	{
        // The fade and the slide start together, and only the slide's completion moves on to Idle.
        canvasGroup.DOFade(1f, 0.3f);
        midPanel.DOLocalMove(Vector3.zero, 0.6f).SetEase(Ease.OutBack).OnComplete(Idle);
	}
	
	/// <summary>
	/// This will announce the timer with idle animation
	/// </summary>
	public void Idle()
	{
        StartCoroutine(IEIdle());
	}
	
	IEnumerator IEIdle()
	{
        yield return new WaitForSeconds(1.5f);
        
        // Removing the follow component frees the tile from missionObjectParent, so the DOMove
        // below is not overridden every frame.
        Destroy(currentMissionObject.GetComponent<BelviriaObjectFollowTargetSimple>());

        BelviriaResource.core.PlaySE(missionTileLaunchSfx);

		// ensure it is proper size
		currentMissionObject.localScale = Vector3.one;
        
		// Get the target
		Vector3 targetPos = missionObjectUITarget.position;
		// Only x and y fly toward the HUD target, and keeping the tile's own depth stops it from
		// sliding behind or in front of the UI plane.
		targetPos.z = currentMissionObject.position.z;

		// Fly to the target
		currentMissionObject.DOMove(targetPos, 1.2f).SetEase(Ease.InOutQuad);

		// Sway the tile
		currentMissionObject.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.6f).SetLoops(2, LoopType.Yoyo);
		
		// Hide the objective count
		missionObjectiveCountText.gameObject.SetActive(false);
		
		// Wait for the count down
		yield return new WaitForSeconds(1.0f);
        
        // Reset the layer of the mission object
        currentMissionObject.gameObject.SetLayerRecursively(LayerMask.NameToLayer("Default"));

		// Despawn the mission object
		PoolManager.Pools["Battle"].Despawn(currentMissionObject);
        
        // Spawn the effect
        BelviriaResource.core.PlaySE(missionTileLaunchFinishSfx);
        Transform vfx = battlePool.Spawn(tileCombineEffect);
        vfx.position = missionObjectUITarget.position;
        // The HUD goal tile and count that Activate hid are shown again only once the flying copy
        // has landed and been despawned.
        Belviria2048Manager.core.gameplayUI.currentMissionObject.gameObject.SetActive(true);
        Belviria2048Manager.core.gameplayUI.missionObjectiveCountText.gameObject.SetActive(true);

		yield return new WaitForSeconds(1.0f);
		
		canvasGroup.DOFade(0.0f, 0.6f);
		
		// The panel leaves on the opposite side to where it entered (-650 in, +650 out), and the
		// caller is only notified once it is off screen.
		midPanel.DOLocalMove(new Vector3(650.0f, 0, 0), 0.6f).SetEase(Ease.InBack).OnComplete(Finish);
	}
	
	/// <summary>
	/// Finishes this menu and notify our caller
	/// </summary>
	void Finish()
	{
		// The callback runs before Deactivate, so the caller acts while this dialog is still
		// active.
		if (finishCallback != null) 
		{
			finishCallback();
		}
		
		Deactivate();
	}
	
	/// <summary>
	/// Sets the mission object.
	/// </summary>
	/// <param name="_obj">Mission object transform.</param>
	/// <param name="count">Required count to finish the stage</param>
	/// <param name="goalType">Goal type of this stage</param>
	/// <param name="obstacleType">If this stage is about destroy some obstacle, put the type here</param>
	public void SetMissionObject(Transform _obj, int count, HGC.GoalType goalType, HGC.LevelObstacle obstacleType = HGC.LevelObstacle.None)
	{
		// SetMissionObject must be called before Idle runs, since IEIdle uses this tile without a
		// null check.
		currentMissionObject = _obj;
        // The tile must be on the "UI" layer while it shows inside the panel; IEIdle resets it
        // before it goes back to the pool.
        currentMissionObject.gameObject.SetLayerRecursively(LayerMask.NameToLayer("UI"));
        
		// get the mission object component
		BelviriaObjectFollowTargetSimple comp = currentMissionObject.GetOrAddComponent<BelviriaObjectFollowTargetSimple>();

		// set this missionobject game object as the target parent
		comp.SetTarget(missionObjectParent.gameObject);
		
		// Start the scale to 0, we will animate it later
		currentMissionObject.localScale = Vector3.zero;
		
		// Animate the scale
		currentMissionObject.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f);
		
		// Prepare the description
		if(goalType == HGC.GoalType.Score2048)
		{
		    // Score2048 and GatherResource read TileValue, so the object passed in must carry a
		    // Belviria2048Tile; a goal type not listed here leaves the previous description in
		    // place.
		    missionDescription.text = "Collect " + _obj.GetComponent<Belviria2048Tile>().TileValue + "-Tile " + count + " time(s)";
		}
		else if(goalType == HGC.GoalType.CollectDiamonds)
		{
		    missionDescription.text = "Collect Any Diamond Tiles " + count + " time(s)";
		}
		else if(goalType == HGC.GoalType.GatherResource)
		{
		    missionDescription.text = "Gather Resource " + _obj.GetComponent<Belviria2048Tile>().TileValue + " " + count + " time(s)";
		}
		else if(goalType == HGC.GoalType.DefeatBoss)
		{
		    missionDescription.text = "Defeat the Boss!";
		}
		else if(goalType == HGC.GoalType.Obstacles)
		{
		    missionDescription.text = "Destroy " + obstacleType.ToString() + " " + count + " time(s)";
		}
		UpdateObjectivesRemaining(count);
	}

    /// <summary>
    /// Just need to change the text (count)
    /// </summary>
    /// <param name="count">new count number</param>
	public void UpdateObjectivesRemaining(int count)
	{
		// A negative count is clamped to zero, so the text never reads "x-1".
		if(count < 0) { count = 0; }
		missionObjectiveCountText.text = "x" + count;
	}
}
