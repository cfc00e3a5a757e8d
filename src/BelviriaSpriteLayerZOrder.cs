/*
 * Drives a renderer's sortingOrder from the object's world z each LateUpdate, choosing which
 * renderer component to set by spriteType, and caches the last order so components are only looked
 * up when that value changes.
 */
using UnityEngine;
/// <summary>
/// The order is (int)-z + orderOffset; for example, z = -4.6 with offset 2 gives 4 + 2 = 6, because
/// the cast truncates toward zero. Trail sets nothing.
/// </summary>
public class BelviriaSpriteLayerZOrder : BelviriaMonoBehaviour
{public SpriteType spriteType;public int orderOffset;private int lastSortingOrder = -1;private void LateUpdate(){Vector3 pos = this.transform.position;int order = (int)-pos.z + orderOffset;if (order != lastSortingOrder){lastSortingOrder = order;switch (spriteType){case SpriteType.Default:{SpriteRenderer sRenderer = GetComponent<SpriteRenderer>();if (sRenderer != null)sRenderer.sortingOrder = order;}break;case SpriteType.EllipsolidParticle:{ParticleRenderer pRenderer = GetComponent<ParticleRenderer>();if (pRenderer != null)pRenderer.sortingOrder = order;}break;case SpriteType.Object3D:{MeshRenderer mRenderer = GetComponent<MeshRenderer>();if (mRenderer != null)mRenderer.sortingOrder = order;}break;case SpriteType.Trail:break;case SpriteType.ShurickenParticle:{ParticleSystem ps = GetComponent<ParticleSystem>();ps.GetComponent<Renderer>().sortingOrder = order;}break;}}}public enum SpriteType{Default,EllipsolidParticle,Object3D,Trail,ShurickenParticle}}
