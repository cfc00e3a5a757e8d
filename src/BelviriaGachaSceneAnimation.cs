/*
 * Plays the gacha chest reveal. The screen fades in, the chest drops in with a bounce, and a click
 * opens it to hand out each queued reward in turn. Each round slides the items already shown to
 * the right and fires the OpenChest trigger. ProduceNextChestItem, reached through
 * ChestRewardAnimation.ExecuteItem, then spawns the next item from the Gacha pool. After that
 * item's tween, a coroutine either starts the next round or centres the row and shows the back
 * button. Deactivate fades out, despawns everything and asks the gacha shop to fade its overlay.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BelviriaGachaSceneAnimation : BelviriaMenu {
   public List<BelviriaMaterialData> gachaRewardItems;
   public Animator gachaAnimator;
   public float animatorSpeed = 1.0f;
   public List<BelviriaRewardItem> rewardItems;

   public Transform rewardItemRoot;
   public Transform rewardItemParent;
   public RectTransform itemRewardAnimStartPos;
   public RectTransform itemRewardAnimEndPos;

   SpawnPool gachaPool;

   int curChestItemIndex;
   public Button chestButton;
   public Button backButton;
   Sprite chestCloseSprite;
   Sprite chestOpenSprite;

   /// <summary>
   /// Set in Activate and cleared at the start of Deactivate.
   /// </summary>
   public static BelviriaGachaSceneAnimation core;

   public AudioClip showSfx;
   public AudioClip showDropSfx;
   public AudioClip preSpawnSfx;
   public AudioClip spawnSfx;
   public AudioClip endSfx;

   public Transform tutorialClickTF;

   public CanvasGroup coverOverlay;

   public void SetChestSprite (Sprite closeSprite, Sprite openSprite) {
      chestCloseSprite = closeSprite;
      chestOpenSprite = openSprite;

      chestButton.image.sprite = closeSprite;
      chestButton.image.SetNativeSize();
   }

   /// <summary>
   /// Activate clears this list, so rewards must be queued after Activate. Each item is granted to
   /// the player here, before it is shown.
   /// </summary>
   public void AddGachaRewardItem (BelviriaMaterialData item) {
      gachaRewardItems.Add(item);

      var ud = BelviriaUserData.GetSelectedPlayerData();
      ud.GetNewItemData(item.item.id, item.quantity);
   }

   public void Activate (GameObject lastObject) {
      base.Activate(lastObject, true);

      gachaPool = PoolManager.Pools["Gacha"];

      BelviriaGachaSceneAnimation.core = this;
      
      if (rewardItems != null) {
         rewardItems.Clear();
      }
      else {
         rewardItems = new List<BelviriaRewardItem>();
      }

      if (gachaRewardItems != null) {
         gachaRewardItems.Clear();
      }
      else {
         gachaRewardItems = new List<BelviriaMaterialData>();
      }

      // The chest starts closed, unclickable and at 0.6 scale. It is parked at y 800 below, so
      // AnimateChest can drop it in.
      curChestItemIndex = 0;
      chestButton.enabled = false;
      chestButton.image.sprite = chestCloseSprite;
      chestButton.transform.localScale = new Vector3(0.6f, 0.6f, 1f);

      backButton.gameObject.SetActive(false);

      gachaAnimator.speed = animatorSpeed;

      tutorialClickTF.gameObject.SetActive(false);

      RectTransform rt = gachaAnimator.GetComponent<RectTransform>();
      rt.anchoredPosition = new Vector2(0f, 800f);

      coverOverlay.gameObject.SetActive(true);
      coverOverlay.alpha = 1.0f;

      // The overlay fades from opaque to clear over 1 s before the chest animation starts.
      coverOverlay.DOFade(0.0f, 1.0f)
      .OnComplete(this.AnimateChest);
      
      freezeEscapeBtn = true;
   }

   void AnimateChest () {
      this.coverOverlay.gameObject.SetActive(false);
      BelviriaResource.core.PlaySE(this.showSfx);

      RectTransform rt = gachaAnimator.GetComponent<RectTransform>();
      // The chest drops from y 800 to -334.24 over 1 s with the drop sound 0.4 s in. It becomes
      // clickable only when the drop ends.
      rt.DOAnchorPosY(-334.24f, 1.0f)
      .SetEase(Ease.OutBounce)
      .OnComplete(ActivateTutorialClick);
      
      this.Invoke("PlayShowDropSfx", 0.4f);

      freezeEscapeBtn = true;
   }

   void PlayShowDropSfx () {
      BelviriaResource.core.PlaySE(this.showDropSfx);
   }

   void ActivateTutorialClick () {
      this.chestButton.enabled = true;
      this.tutorialClickTF.gameObject.SetActive(true);
   }

   /// <summary>
   /// Disabling the button keeps a second click from starting another round while this one runs.
   /// </summary>
   public void OnChestClicked () {
      this.chestButton.enabled = false;
      
      this.CancelInvoke("ActivateTutorialClick");
      this.tutorialClickTF.gameObject.SetActive(false);

      BelviriaResource.core.PlaySE(this.preSpawnSfx);
      
      this.Animate();
   }

   public void Animate () {
      StartCoroutine(IEAnimateChest());
   }

   IEnumerator IEAnimateChest () {
      chestButton.image.sprite = chestCloseSprite;

      int ln = this.rewardItems.Count;
      // Each earlier item slides 105 right to make room, since every new item lands at
      // itemRewardAnimEndPos.
      for (int i = 0; i < ln; i++) {
         RectTransform rt = this.rewardItems[i].GetComponent<RectTransform>();
         Vector2 rt_pos = rt.anchoredPosition;
         rt_pos.x = rt_pos.x + 105f;
         rt.DOAnchorPos(rt_pos, 0.2f);
      }

      yield return new WaitForSeconds(0.2f);
      gachaAnimator.SetTrigger("OpenChest");
   }

   public void ProduceNextChestItem () {
      chestButton.image.sprite = chestOpenSprite;
      chestButton.image.SetNativeSize();

      // At least one reward must be queued; curChestItemIndex picks the item for this round.
      SOItemData item = gachaRewardItems[curChestItemIndex].item;
      int itemQty = gachaRewardItems[curChestItemIndex].quantity;

      BelviriaRewardItem rewardItem = gachaPool.Spawn(rewardItemRoot).GetComponent<BelviriaRewardItem>();
      rewardItem.SetItemData(item, itemQty, true, 0);

      rewardItem.transform.SetParent(rewardItemParent, false);
      
      // Local z is zeroed and scale reset after reparenting the pooled item.
      Vector3 _rewardLocalPos = rewardItem.transform.localPosition;
      _rewardLocalPos.z = 0.0f;
      rewardItem.transform.localPosition = _rewardLocalPos;
      rewardItem.transform.localScale = Vector3.one;

      rewardItems.Add(rewardItem);

      RectTransform rt = rewardItem.GetComponent<RectTransform>();
      rt.anchoredPosition = itemRewardAnimStartPos.anchoredPosition;
      rt.DOAnchorPos(itemRewardAnimEndPos.anchoredPosition, 0.25f)
      .SetEase(Ease.OutBack)
      .OnComplete(this.ProduceItemAnimComplete);

      BelviriaResource.core.PlaySE(this.spawnSfx);
   }

   void ProduceItemAnimComplete () {
      StartCoroutine(IECheckNextChestItem());
   }

   IEnumerator IECheckNextChestItem () {
      yield return new WaitForSeconds(0.2f);

      // The last index ends the sequence. With 3 rewards, indices 0 and 1 start another round and
      // index 2 finishes.
      if (curChestItemIndex >= gachaRewardItems.Count - 1) {
         this.ChestProduceAllItemComplete();
      }
      else {
         curChestItemIndex++;
         this.Animate();
      }
   }

   void ChestProduceAllItemComplete () {
      int ln = this.rewardItems.Count;
      for (int i = 0; i < ln; i++) {
         RectTransform rt = this.rewardItems[i].GetComponent<RectTransform>();
         Vector2 rt_pos = rt.anchoredPosition;
         // This centres the row. Three items sit at end+210, end+105 and end; shifting each by
         // 52.5*3 - 52.5 = 105 left gives end+105, end and end-105.
         rt_pos.x = rt_pos.x - ((52.5f * ln) - 52.5f);
         rt.DOAnchorPos(rt_pos, 0.2f);
      }

      BelviriaResource.core.PlaySE(this.endSfx);

      backButton.gameObject.SetActive(true);
   }

   public override void Deactivate () {
      this.coverOverlay.gameObject.SetActive(true);
      this.coverOverlay.alpha = 0.0f;

      BelviriaGachaSceneAnimation.core = null;
      BelviriaResource.core.PlaySelectSFX();

      this.coverOverlay.DOFade(1.0f, 0.5f)
      .OnComplete(() => {
         this.RemoveAllData();
         base.Deactivate();

         if (BelviriaMenuGachaShop.core != null) {
            BelviriaMenuGachaShop.core.FadeOutCoverOverlay();
         }
      });
   }

   public void RemoveAllData () {
      // Each pass pairs rewardItems[0] with gachaRewardItems[0], so both lists are expected to
      // have the same count. They do once every reward has been produced. Items are detached after
      // despawning.
      while (gachaRewardItems.Count > 0) {
         if (this.gachaPool.IsSpawned(this.rewardItems[0].transform)) {
            this.gachaPool.Despawn(this.rewardItems[0].transform);
         }

         this.rewardItems[0].transform.SetParent(null);

         this.rewardItems.RemoveAt(0);
         this.gachaRewardItems[0] = null;
         this.gachaRewardItems.RemoveAt(0);
      }

      this.rewardItems.Clear();
      this.gachaRewardItems.Clear();
   }

}
