/*
 * Plays the summon reveal for one unit on a timed coroutine, then shows an OK button. Activate
 * hides every effect, stores the unit and fades the cover overlay out. IEAnimationTime then runs
 * the sky ray, ground effect, a white flash, the unit reveal and a greeting animation in fixed
 * steps. SetUnit shows the character graphic matching the unit's dataIndex and writes its name and
 * class text. Deactivate fades the overlay back in before closing and asks the hero info menu to
 * fade its own overlay.
 */
using PathologicalGames;
using DG.Tweening;
using TMPro;
using System.Collections;
using UnityEngine;

public class BelviriaSpawnUnitAnimation : BelviriaMenu {
   public GameObject characterGO;
   public BelviriaUnit[] characterGraphics;
   int curCharacterDataIndex;

   SpawnPool gamePool;

   SOUnitData curDisplayedUnit;

   public TextMeshProUGUI nameText;
   public GameObject skyRayEffectTF;
   public GameObject groundEffectTF;
   public CanvasGroup flashScreen;
   public Transform okBtn;

   SOUnitData summonedUnitData;

   public CanvasGroup coverOverlay;

   public static BelviriaSpawnUnitAnimation core;

   public AudioClip skyRaySfx;
   public AudioClip groundSfx;
   public AudioClip flashSfx;
   public AudioClip doneSfx;

   public GameObject doneVisualEffect;

   /// <summary>
   /// Only the graphic whose index equals unit.dataIndex stays active, so dataIndex must lie within
   /// characterGraphics. The text reads "You got", then the unit name, then the class in brackets,
   /// all taken from translation lookups.
   /// </summary>
   public void SetUnit(SOUnitData unit) {
      this.curDisplayedUnit = unit;

      this.curCharacterDataIndex = this.curDisplayedUnit.dataIndex;
      int ln = this.characterGraphics.Length;
      for (int i = 0; i < ln; i++) {
         this.characterGraphics[i].gameObject.SetActive(i == this.curDisplayedUnit.dataIndex);
      }
      this.characterGraphics[this.curCharacterDataIndex].unitData = unit;
      this.characterGraphics[this.curCharacterDataIndex].SetSkin(unit.id);
      this.characterGraphics[this.curCharacterDataIndex].Spawn();

      string unitName = HinolanguageMgr.core.GetTranslateFromID(this.curDisplayedUnit.id, "UNIT");
      string unitClass = HinolanguageMgr.core.GetTranslateFromID(this.curDisplayedUnit.job.id.ToString(), "CLASSES");
      this.nameText.text = "You got\n" + unitName + "\n<color=#F9FF94FF>("+ unitClass +")</color>";

      if (BelviriaServiceAnalytics.core != null) {
         BelviriaServiceAnalytics.core.Log("Summon_Unit_" + curDisplayedUnit.id, "Debug");
      }
   }

   void AnimateUnit () {
      // This uses the animId of the unit set by SetUnit, so SetUnit must run first.
      this.characterGraphics[this.curCharacterDataIndex].animator.SetAnimation("greeting_" + this.characterGraphics[this.curCharacterDataIndex].unitData.animId, false, 0);
   }

   public void Activate (GameObject lastActiveGO, SOUnitData unitData) {
      base.Activate(lastActiveGO, true);

      BelviriaSpawnUnitAnimation.core = this;

      this.groundEffectTF.SetActive(false);
      this.skyRayEffectTF.SetActive(false);
      this.doneVisualEffect.SetActive(false);

      this.summonedUnitData = unitData;

      this.flashScreen.alpha = 0.0f;
      this.flashScreen.gameObject.SetActive(false);
      this.okBtn.gameObject.SetActive(false);
      this.characterGO.SetActive(false);
      this.nameText.gameObject.SetActive(false);

      this.coverOverlay.gameObject.SetActive(true);
      this.coverOverlay.alpha = 1.0f;

      this.coverOverlay.DOFade(0.0f, 1.0f)
      .OnComplete(() => {
         this.coverOverlay.gameObject.SetActive(false);
         StartCoroutine(this.IEAnimationTime());
      });

      freezeEscapeBtn = true;
   }

   /// <summary>
   /// Timings after the overlay clears: 0.5 s to the sky ray, 2 s to the ground effect, 1.5 s to
   /// the flash and 1.3 s to the reveal, then 0.2, 0.75 and 0.5 s. The OK button therefore appears
   /// 6.75 s in.
   /// </summary>
   IEnumerator IEAnimationTime () {
      yield return new WaitForSeconds(0.5f);

      freezeEscapeBtn = true;

      this.skyRayEffectTF.SetActive(true);
      BelviriaResource.core.PlaySE(this.skyRaySfx);

      yield return new WaitForSeconds(2.0f);

      this.groundEffectTF.SetActive(true);
      BelviriaResource.core.PlaySE(this.groundSfx);

      yield return new WaitForSeconds(1.5f);

      flashScreen.gameObject.SetActive(true);
      BelviriaResource.core.PlaySE(this.flashSfx);
      flashScreen.DOFade(1.0f, 1.0f)
      .SetEase(Ease.InQuad);

      // The 1 s flash fade has ended by now, so the character is switched on while the flash is
      // fully opaque.
      yield return new WaitForSeconds(1.3f);

      this.characterGO.SetActive(true);
      this.nameText.gameObject.SetActive(true);

      yield return new WaitForSeconds(0.2f);

      this.SetUnit(this.summonedUnitData);

      flashScreen.DOFade(0.0f, 0.5f)
      .SetEase(Ease.InQuad);
      
      BelviriaResource.core.PlaySE(this.doneSfx);

      this.doneVisualEffect.SetActive(true);

      yield return new WaitForSeconds(0.75f);

      this.flashScreen.gameObject.SetActive(false);

      this.AnimateUnit();

      yield return new WaitForSeconds(0.5f);

      this.okBtn.gameObject.SetActive(true);
   }

   public override void Deactivate () {
      this.coverOverlay.gameObject.SetActive(true);
      this.coverOverlay.alpha = 0.0f;

      // core is cleared before the fade, while base.Deactivate waits for the 0.5 s fade to finish.
      BelviriaSpawnUnitAnimation.core = null;
      BelviriaResource.core.PlaySelectSFX();

      this.coverOverlay.DOFade(1.0f, 0.5f)
      .OnComplete(() => {
         base.Deactivate();
         if (BelviriaHeroInfoMenu.core != null) {
            BelviriaHeroInfoMenu.core.FadeOutCoverOverlay();
         }
      });
   }
}
