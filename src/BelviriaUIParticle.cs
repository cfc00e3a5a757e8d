/*
 * Moves a pooled UI image at a constant velocity each frame, then fades it out after its lifetime
 * and returns it to the "UI" spawn pool. Init must be called after spawning, because it caches the
 * pool and Image and restarts the countdown from lifeTime. Kill stops the image's tweens and
 * despawns the particle at once if it is still spawned.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class BelviriaUIParticle : BelviriaMonoBehaviour
{
    public float lifeTime;
    float lifeElapsed;

    public float speed;

    SpawnPool gamePool;
    UnityEngine.UI.Image image;

    public float xDirection;
    public float yDirection;

    public void Init()
    {
        if (gamePool == null)
        {
            gamePool = PoolManager.Pools["UI"];
        }

        if (image == null)
        {
            image = GetComponent<UnityEngine.UI.Image>();
        }

        lifeElapsed = lifeTime;
    }
    public void Kill()
    {
        if (DOTween.IsTweening(image) == true)
        {
            DOTween.Kill(image);
        }

        if (gamePool.IsSpawned(transform) == true)
        {
            Despawn();
        }
    }
    void Update()
    {
        Vector3 localPos = transform.localPosition;

        localPos.x += xDirection * Time.deltaTime;
        localPos.y += yDirection * Time.deltaTime;

        transform.localPosition = localPos;

        // A lifetime of zero or less at Init means the particle keeps moving but never fades or
        // despawns by itself.
        if (lifeElapsed > 0)
        {
            lifeElapsed -= Time.deltaTime;

            if (lifeElapsed <= 0)
            {
                image.DOFade(0f, 0.5f).OnComplete(Despawn);
            }
        }
    }
    void Despawn()
    {
        gamePool.Despawn(transform);
    }
}
