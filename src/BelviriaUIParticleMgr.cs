/*
 * Emits BelviriaUIParticle instances from the "UI" spawn pool around this transform. While
 * IsPlaying is set, Update counts down spawnDelay and spawns spawnAmount particles each time the
 * countdown expires. Start builds the scale and alpha tables and can preload the pool. Each
 * particle gets a random lifetime, velocity, position, scale and an optional fade-in before its
 * Init call. Stop clears IsPlaying and kills the particles spawned from this prefab's pool.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class BelviriaUIParticleMgr : BelviriaMonoBehaviour
{
    public Transform particlePrefab;

    public bool IsPlaying;
    public bool playOnAwake;
    
    public bool spawnWithAlpha;
    public bool despawnWithAlpha;

    public float randomSpawnRange;

    public float minLifeTime = 0.5f;
    public float maxLifeTime = 1f;
    public float minScale = 1f;
    public float scaleIncrement = 0.2f;
    public float minAlpha = 0.5f;
    public float alphaIncrement = 0.1f;
    public float minSpeed = 10;
    public float maxSpeed = 10;
    public int particleVariety = 3;
    public int spawnAmount = 1;

    public float spawnDelay = 0.5f;
    float spawnElapsed;

    public bool poolParticle;
    public int poolAmount = 15;

    SpawnPool gamePool;

    float[] scales;
    float[] alphas;

    void Awake()
    {
        // IsPlaying may be set here, but Update only runs after Start has assigned gamePool.
        if (playOnAwake == true)
        {
            Play();
        }
    }

    public void Play()
    {
        if (IsPlaying == false)
        {
            IsPlaying = true;
        }
    }
    public void Stop()
    {
        if (IsPlaying == true)
        {
            IsPlaying = false;

            string prefabName = particlePrefab.name;

            // The pool is looked up by the prefab's name, and if none has been created, nothing is
            // killed.
            if (gamePool.prefabPools.ContainsKey(prefabName) == true)
            {
                List<Transform> members = gamePool.prefabPools[prefabName].spawned;
                int count = members.Count;

                for (int i = 0; i < count; i++)
                {
                    Transform member = members[i];
                    member.GetComponent<BelviriaUIParticle>().Kill();
                }
            }
        }
    }

    // Use this for initialization
    void Start ()
    {

        if (gamePool == null)
        {
            gamePool = PoolManager.Pools["UI"];
        }

        spawnElapsed = spawnDelay;
        scales = new float[particleVariety];
        alphas = new float[particleVariety];

        // Starting at -1 puts the first entry one increment below the minimum. With the defaults,
        // scales are 0.8, 1.0 and 1.2, and alphas are 0.4, 0.5 and 0.6.
        int index = -1;

        for (int i = 0; i < particleVariety; i++)
        {
            scales[i] = minScale + index * scaleIncrement;
            alphas[i] = minAlpha + index * alphaIncrement;

            index++;
        }

        if (poolParticle == true)
        {
            PoolParticle(poolAmount);
        }
	}

    public void PoolParticle(int amount)
    {
        if (gamePool == null)
        {
            gamePool = PoolManager.Pools["UI"];
        }

        // An existing prefab pool is reused, so preloadAmount only applies when the pool is
        // created here.
        PrefabPool settingParticlePool = gamePool.GetPrefabPool(particlePrefab);

        if (settingParticlePool == null)
        {
            settingParticlePool = new PrefabPool(particlePrefab);
            settingParticlePool.preloadAmount = amount;

            gamePool.CreatePrefabPool(settingParticlePool);
        }

        string prefabName = particlePrefab.name;

        if (gamePool.prefabPools.ContainsKey(prefabName) == true)
        {
            List<Transform> despawnedMembers = gamePool.prefabPools[prefabName].despawned;
            int count = despawnedMembers.Count;

            for (int i = 0; i < count; i++)
            {
                // Every currently despawned instance is moved under the pool's own transform.
                despawnedMembers[i].SetParent(gamePool.transform);
            }
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (IsPlaying == false)
        {
            return;
        }

        // The countdown starts at spawnDelay, so the first batch appears after one delay. With a
        // spawnDelay of zero or less, this branch never runs and nothing spawns.
        if (spawnElapsed > 0)
        {
            spawnElapsed -= Time.deltaTime;

            if (spawnElapsed <= 0)
            {
                for (int i = 0; i < spawnAmount; i++)
                {
                    SpawnParticle();
                }

                spawnElapsed = spawnDelay;
            }
        }
    }
    void SpawnParticle()
    {
        Transform spawned = gamePool.Spawn(particlePrefab);
        // Passing false keeps local values, so the localPosition set below is relative to this
        // emitter.
        spawned.SetParent(transform, false);

        BelviriaUIParticle uiParticle = spawned.GetComponent<BelviriaUIParticle>();        
        UnityEngine.UI.Image image = spawned.GetComponent<UnityEngine.UI.Image>();

        // Range with int arguments excludes the maximum, so every index is valid. Scale and alpha
        // are picked independently.
        float randomScale = scales[UnityEngine.Random.Range(0, particleVariety)];
        float randomAlpha = alphas[UnityEngine.Random.Range(0, particleVariety)];

        spawned.localScale = new Vector3(randomScale, randomScale, 1);

        if (spawnWithAlpha == true)
        {
            image.color = new Color(1f, 1f, 1f, 0f);
            // randomAlpha is used only on this path; otherwise the image keeps whatever color it
            // already has.
            image.DOFade(randomAlpha, 0.5f);
        }

        uiParticle.lifeTime = UnityEngine.Random.Range(minLifeTime, maxLifeTime);
        // Both axes draw from the same range, so with the default 10 to 10 every particle drifts
        // diagonally at 10 units per second on each axis.
        uiParticle.xDirection = UnityEngine.Random.Range(minSpeed, maxSpeed);
        uiParticle.yDirection = UnityEngine.Random.Range(minSpeed, maxSpeed);
        
        float randomX = UnityEngine.Random.Range(-randomSpawnRange, randomSpawnRange);
        float randomY = UnityEngine.Random.Range(-randomSpawnRange, randomSpawnRange);
        
        spawned.localPosition = new Vector3(randomX, randomY, 0);

        // Init runs last, because it copies the lifeTime assigned above into the particle's
        // countdown.
        uiParticle.Init();
    }
}
