using UnityEngine;

/// <summary>
/// Common base of the project's simple components. It adds nothing to MonoBehaviour, so the
/// derived classes keep their own private Awake, Start and Update.
/// </summary>
public class BelviriaMonoBehaviour : MonoBehaviour
{
}
