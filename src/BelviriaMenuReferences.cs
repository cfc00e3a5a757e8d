using UnityEngine;

/// <summary>
/// Sprites shared by the menus: the tab looks and the lit and dim stars.
/// </summary>
public class BelviriaMenuReferences : MonoBehaviour
{
	public static BelviriaMenuReferences core;

	public Sprite tab_enableSprite;
	public Sprite tab_disableSprite;
	public Sprite star_enable;
	public Sprite star_disable;

	void Awake()
	{
		core = this;
	}
}
