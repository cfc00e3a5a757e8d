/*
 * Drives the gameplay HUD: move and objective counters, mission and next-tile previews tied to the
 * Battle spawn pool, an animated score with a three-star progress bar, and a fly-to-mission tile
 * animation. SetTargetScores resets stars and progress for a level; SetScore then tweens the shown
 * score from its last value and lights each star as its threshold is passed. Each preview setter
 * replaces the previous object and despawns it only if the pool still counts it as spawned.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using PathologicalGames;
using System;
using UnityEngine.UI;

public class BelviriaGamePlayUI : MonoBehaviour {
    public TextMeshProUGUI moveLeftText;
    public TextMeshProUGUI missionObjectiveCountText;
    public TextMeshProUGUI scoreText;
    public Transform missionObjectParent;
    public Transform nextObjectParent;
    public Transform currentMissionObject;
    Transform currentNextObject;
    System.Action animToMissionParentCallback;
    /// <summary>
    /// Last value shown by the score tween; the next SetScore starts counting from here.
    /// </summary>
    float curScoreValue;

    public Sprite starON, starOFF;
    public GameObject starProgressGO;
    public Image starProgressBar;

    public Image[] stars;
    public Transform[] starEffects;

    /// <summary>
    /// stars, starEffects, starSfx and targetFillAmount are indexed by the same star number and
    /// need at least as many entries as targetScores.
    /// </summary>
    public int[] targetScores;
    public float[] targetFillAmount;
    public int currentObtainedStar;
    public AudioClip[] starSfx;


    SpawnPool battlePool;
    void InitPool() {
        if (battlePool == null)
            battlePool = PoolManager.Pools["Battle"];
    }

    public void UpdateMoveText(int move) {
        // Negative counts display as 0.
        if (move < 0)
            move = 0;
        moveLeftText.text = move.ToString();
    }

    public Button giveUpBtn;

    public void SetMissionObject(Transform _obj, int count) {
        InitPool();
        if (currentMissionObject != null && battlePool.IsSpawned(currentMissionObject))
            battlePool.Despawn(currentMissionObject);

        currentMissionObject = _obj;
        // Only the position is copied, not the parent; it then grows from zero to 0.8 over 0.3 s.
        currentMissionObject.position = missionObjectParent.position;
        currentMissionObject.localScale = Vector3.zero;
        currentMissionObject.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f);

        UpdateObjectivesRemaining(count);

        
    }

    public void SetTargetScores(int score1, int score2, int score3) {
        currentObtainedStar = 0;
        curScoreValue = 0;
        targetScores = new int[] { score1, score2, score3 };

        int len = stars.Length;
        starProgressBar.fillAmount = 0;

        for (int i = 0; i < len; i++) {
            stars[i].sprite = starOFF;
            starEffects[i].gameObject.SetActive(false);
        }
    }

    public void SetScore(int score) {
        DOVirtual.Float(curScoreValue, score, 1f, (value) => {
            curScoreValue = value;
            scoreText.text = Mathf.RoundToInt(value).ToString();
            scoreText.ConvertToMoneyFormat();

            if (targetScores != null && currentObtainedStar < targetScores.Length) {
                // Fill is measured against the next unreached target, e.g. 150 against a 200
                // target fills 0.75 of that star's targetFillAmount.
                starProgressBar.fillAmount = (value / targetScores[currentObtainedStar]) * targetFillAmount[currentObtainedStar];
                // At most one star is awarded per update callback.
                if (value >= targetScores[currentObtainedStar]) {
                    stars[currentObtainedStar].sprite = starON;
                    starEffects[currentObtainedStar].gameObject.SetActive(true);
                    BelviriaResource.core.PlaySE(starSfx[currentObtainedStar]);
                    currentObtainedStar++;
                }
            }

        }).SetEase(Ease.OutQuint);
    }

    public void UpdateObjectivesRemaining(int count) {
        if (count < 0)
            count = 0;
        // For example 5 shows "x5" and -2 shows "x0".
        missionObjectiveCountText.text = "x" + count;
    }

    public void SetNextTileObject(Belviria2048Tile tile) {
        InitPool();
        if (currentNextObject != null && battlePool.IsSpawned(currentNextObject))
            battlePool.Despawn(currentNextObject);

        currentNextObject = tile.transform;
        currentNextObject.position = nextObjectParent.position;
        currentNextObject.localScale = Vector3.zero;
        currentNextObject.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f);
     
    }

    public void AnimateToMissionParent(Transform tileTransform, System.Action animCallback = null) {
        // Replaces any callback still pending from an earlier call.
        animToMissionParentCallback = animCallback;

        float duration = 1.5f;
        Vector3 newScale = new Vector3(1.15f, 1.15f, 1.15f);
        Vector3 missionParentPos = missionObjectParent.position;
        
        // Kills running tweens on the tile so the move and scale below start cleanly.
        DOTween.Kill(tileTransform);
        tileTransform.DOMove(missionParentPos, duration, false)
            .SetEase(Ease.InCirc)
            .OnComplete(AnimationMissionParentFinish);

        // Two yoyo loops of 0.75 s grow to 1.15 and shrink back, matching the 1.5 s move.
        tileTransform.DOScale(newScale, duration * 0.5f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Calls the stored callback once and clears it.
    /// </summary>
    void AnimationMissionParentFinish() {
        if (animToMissionParentCallback != null) {
            animToMissionParentCallback();
            animToMissionParentCallback = null;
        }
    }
}
