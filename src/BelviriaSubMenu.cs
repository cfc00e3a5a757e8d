/*
 * Base sub-menu shown or hidden by toggling its object; the unit-data overload ignores its
 * argument.
 */
using UnityEngine;

public class BelviriaSubMenu : MonoBehaviour {
	public virtual void Activate ( ) {
		this.gameObject.SetActive ( true );
	}

	public virtual void Activate ( SOUnitData unitData ) {
		this.Activate ( );
	}

	public virtual void Deactivate ( ) {
		this.gameObject.SetActive ( false );
	}
}
