/*
 * Wraps a Spine SkeletonGraphic for UI units, switching skins and restarting it with a given
 * starting animation.
 */
using UnityEngine;
using Spine.Unity;

public class BelviriaUnitUI : MonoBehaviour {

    public string unitID;
    public Transform graphics;    
    public SkeletonGraphic animator;
    
    private PathologicalGames.SpawnPool uiPool;

	void Awake () {
        uiPool = PathologicalGames.PoolManager.Pools["UI"];
	}

    public void SetSkin(string id)
    {
        animator.Skeleton.SetSkin(id);
        // Resetting the slots to setup pose makes the new skin's attachments show at once.
        animator.Skeleton.SetSlotsToSetupPose();
    }

    public void Animate(string animID)
    {
        animator.startingAnimation = animID;
        // Initialize with overwrite rebuilds the graphic so that the new starting animation is
        // applied.
        animator.Initialize(true);
    }
}
