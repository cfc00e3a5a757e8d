using UnityEngine;

/// <summary>
/// This menu is for showing UI in tutorial mode. Initially was planned for BelviriaRoot only. but we used it to all tutorials (basic tutorial, merge tiles, etc)
/// </summary>
public class BelviriaRootTutorialUI : MonoBehaviour 
{
    /// <summary>
    /// Holds the last instance that ran Awake; it is never cleared, so it can point at a destroyed
    /// object after the scene unloads.
    /// </summary>
    public static BelviriaRootTutorialUI core;
    public Transform handPointer;
    public CanvasGroup overlay;

    void Awake()
    {
        // Any other instance that awakes later replaces this reference.
        core = this;
    }
}
