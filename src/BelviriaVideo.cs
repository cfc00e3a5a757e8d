/*
 * Empty component whose only effect is requiring an AudioSource on its object.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BelviriaVideo : MonoBehaviour {

}
