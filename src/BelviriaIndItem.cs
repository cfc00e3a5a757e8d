/*
 * Toggles a pair of on and off indicators so that exactly one is visible.
 */
using UnityEngine;

public class BelviriaIndItem : MonoBehaviour {

    public GameObject offInd;
    public GameObject onInd;

	public void SetON(bool cond)
    {
        offInd.SetActive(!cond);
        onInd.SetActive(cond);
    }
}
