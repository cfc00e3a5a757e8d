using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Base of the full-screen menus. Open menus are kept in activeMenus in opening order, so the
/// last one is the top. A menu opened from another one hides that one once it has popped in and
/// shows it again when it closes. The village's animations pause while any menu is open, and its
/// main UI comes back when the last one closes.
/// </summary>
public class BelviriaMenu : MonoBehaviour
{
	public static List<BelviriaMenu> activeMenus = new List<BelviriaMenu>();

	/// <summary>
	/// Set while an animation or purchase must not be interrupted; the back key is ignored then.
	/// </summary>
	public static bool freezeEscapeBtn;

	public static bool IsActive {
		get { return activeMenus.Count > 0; }
	}

	public bool IsInited;
	public bool IsLoadFromResource;
	public BelviriaMenuResourcesRef.MenuName resourceMenuName;

	protected GameObject lastActiveGO;

	const float ANIMATION_TIME = 0.2f;

	/// <summary>
	/// Closes every open menu except the keepCount topmost ones. The kept menus no longer go back
	/// to a menu under them, since those are closed.
	/// </summary>
	public static void RemoveAllActiveMenu(int keepCount)
	{
		for (int i = activeMenus.Count - 1 - keepCount; i >= 0; i--) {
			activeMenus[i].Deactivate();
		}
		for (int i = 0; i < activeMenus.Count; i++) {
			activeMenus[i].lastActiveGO = null;
		}
	}

	/// <summary>
	/// Runs on the first Activate, and again after IsInited has been cleared.
	/// </summary>
	public virtual void Init()
	{
		IsInited = true;
	}

	public virtual void Activate(GameObject lastActiveGO, bool animate = true)
	{
		if (!IsInited) {
			Init();
		}

		gameObject.SetActive(true);
		transform.DOKill();
		this.lastActiveGO = lastActiveGO;
		if (!activeMenus.Contains(this)) {
			if (activeMenus.Count == 0 && BelviriaMainController.core != null) {
				BelviriaMainController.core.PauseAllAnimation();
			}
			activeMenus.Add(this);
		}

		if (animate) {
			transform.localScale = Vector3.one * 0.9f;
			transform.DOScale(Vector3.one, ANIMATION_TIME).SetEase(Ease.OutBack).OnComplete(DeactivateLastGO);
		} else {
			transform.localScale = Vector3.one;
			DeactivateLastGO();
		}
	}

	/// <summary>
	/// Leaves the active menus at once and shows the menu it came from, then shrinks away;
	/// DeactivateComplete hides or releases it at the end.
	/// </summary>
	public virtual void Deactivate()
	{
		if (activeMenus.Remove(this) && activeMenus.Count == 0 && BelviriaMainController.core != null) {
			BelviriaMainController.core.InitAnimation();
		}

		if (lastActiveGO != null) {
			lastActiveGO.SetActive(true);
		}
		lastActiveGO = null;

		transform.DOKill();
		transform.DOScale(Vector3.one * 0.9f, ANIMATION_TIME).OnComplete(DeactivateComplete);
	}

	/// <summary>
	/// Menus loaded from resources are handed back to BelviriaMenuResourcesRef; the others are
	/// only hidden.
	/// </summary>
	protected virtual void DeactivateComplete()
	{
		transform.localScale = Vector3.one;
		if (IsLoadFromResource) {
			IsLoadFromResource = false;
			BelviriaMenuResourcesRef.core.DeactivateMenu(resourceMenuName);
		} else {
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A menu destroyed with its scene leaves the active menus.
	/// </summary>
	void OnDestroy()
	{
		activeMenus.Remove(this);
	}

	/// <summary>
	/// Hides the menu this one was opened from, once this one covers the screen.
	/// </summary>
	protected virtual void DeactivateLastGO()
	{
		if (lastActiveGO != null) {
			lastActiveGO.SetActive(false);
		}
	}
}
