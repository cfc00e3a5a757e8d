using UnityEngine;

/// <summary>
/// The object a skill delivered as a projectile flies as (SOSkillData.projectileObject).
/// </summary>
public class BelviriaSkillProjectile : MonoBehaviour
{
}
