using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;
using HGC;

/// <summary>
/// Shared sounds and prefabs on the persistent root: the music and effect sources, the clips that
/// many menus play, the villager prefabs and the building prefabs.
/// </summary>
public class BelviriaResource : MonoBehaviour
{
    public static BelviriaResource core;

    [Header("Audio")]
    public AudioMixer masterMixer;
    public AudioSource bgmSource;
    public AudioSource sfxSource;

    public AudioClip selectSfx;
    public AudioClip itemSelectSfx;
    public AudioClip cancelSfx;
    public AudioClip getGoldSfx;
    public AudioClip getSingleCoinSfx;
    public AudioClip placeBuildingSfx;
    public AudioClip upgradeBuildingSfx;
    public AudioClip craftItemSfx;
    public AudioClip gameBGM01;

    [Header("Prefabs")]
    public Transform placeBuildingEffect;
    // Indexed by SOUnitData.dataIndex.
    public GameObject[] villagers;

    void Awake()
    {
        core = this;
    }

    public void PlayBGM(AudioClip clip)
    {
        bgmSource.clip = clip;
        bgmSource.loop = true;
        bgmSource.Play();
    }

    public void FadeOutBGM(int volume, float duration)
    {
        DOVirtual.Float(bgmSource.volume, volume, duration, v => bgmSource.volume = v);
    }

    public void PlaySE(AudioClip clip)
    {
        if (clip != null)
            sfxSource.PlayOneShot(clip);
    }

    public void PlaySelectSFX()
    {
        PlaySE(selectSfx);
    }

    public void PlayItemSelectSFX()
    {
        PlaySE(itemSelectSfx);
    }

    public void PlayCancelSFX()
    {
        PlaySE(cancelSfx);
    }

    public void PlayGetGoldSFX()
    {
        PlaySE(getGoldSfx);
    }

    /// <summary>
    /// The building prefab of that id at that level, from Resources/Buildings.
    /// </summary>
    public BelviriaBuilding GetBuildingObject(string id, ShopCategory category, ShopSubCategory subCategory, int level = 0)
    {
        return Resources.Load<BelviriaBuilding>("Buildings/" + id + "_" + level);
    }

    public SOFarmSeedData GetSOFarmSeedData(string seedID)
    {
        return SOGameDatabase.core.GetFarmSeedData(seedID);
    }
}
