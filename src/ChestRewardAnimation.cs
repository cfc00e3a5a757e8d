/*
 * Forwards ExecuteItem to the gacha scene's ProduceNextChestItem.
 */
using TMPro;
using UnityEngine;

public class ChestRewardAnimation : MonoBehaviour {
   public BelviriaGachaSceneAnimation gachaScene;

   public void ExecuteItem () {
      gachaScene.ProduceNextChestItem();
   }
}
