using UnityEngine;

/// <summary>
/// Base of the pop-up dialogs and panels. They open over whatever is showing and are not part of
/// the active menu list.
/// </summary>
public class BelviriaCustomDialog : MonoBehaviour
{
	public bool IsLoadFromResource;
	public BelviriaMenuResourcesRef.MenuName resourceMenuName;

	public virtual void Activate()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Dialogs loaded from resources are handed back to BelviriaMenuResourcesRef; the flag is
	/// cleared first so the release happens only once. The others are only hidden.
	/// </summary>
	public virtual void Deactivate()
	{
		if (IsLoadFromResource) {
			IsLoadFromResource = false;
			BelviriaMenuResourcesRef.core.DeactivateMenu(resourceMenuName);
		} else {
			gameObject.SetActive(false);
		}
	}
}
