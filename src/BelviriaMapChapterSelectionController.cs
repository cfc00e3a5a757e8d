/*
 * Runs the chapter-selection screen: on start it fades the scene cover, plays music and activates,
 * which applies the player's saved difficulty and then fills each chapter entry from world data
 * and save data. When external loading is switched on, a coroutine first downloads level XML and
 * the entries are filled only if that download succeeds. The selected difficulty is shared state
 * that every world and chapter lookup reads, so SetWorldData must run before UpdateChapterData.
 * Picking, highlighting and scrolling all find chapters through allChapterList, by index or by id.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using Assets.Ixrara.GameCreator.Core;

public class BelviriaMapChapterSelectionController : BelviriaMonoBehaviour {
	public BelviriaMapLevelSelectionController levelSelection;

	public Transform chapterSelectionTF;
	public Transform chapterContainer;
	/// <summary>
	/// Entries are matched to world chapter data by position: entry i shows chapter i of the
	/// selected difficulty, so the world data needs at least as many chapters as this array has
	/// entries.
	/// </summary>
	public BelviriaChapterList[] allChapterList;
  private BelviriaChapterList selectedChapterList;

	public HGC.LevelDifficulty selectedLevelDifficulty;

	public RectTransform midPanel;

	public TextMeshProUGUI worldName;
	public TextMeshProUGUI worldDescription;

  public CanvasGroup textCanvas;
  public TextMeshProUGUI totalCoinText;
  public AudioSource audioSource;
  public AudioClip bgm;

	private SpawnPool mapPool;

	public TextMeshProUGUI chapterName;
	public TextMeshProUGUI chapterDescription;

  public BelviriaChapterHorizontalScrollSnap scrollSnap;

  public bool loadGameLevelExternalXML;

	private void Start() {
    if (BelviriaSceneCover.core != null) {
      BelviriaSceneCover.core.FadeOut(0.2f);
    }

    BelviriaResource.core.PlayBGM(bgm);
    
    Activate();
	}

  public void Activate()
  {
    // The pool is looked up once and cached, so calling Activate again skips the lookup.
    if (mapPool == null)
    {
      mapPool = PathologicalGames.PoolManager.Pools["Map"];
    }

    BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
    // Runs before either branch below, because both end in UpdateChapterData, which reads
    // selectedLevelDifficulty.
    SetWorldData(selectedPlayerData.currentSelectedDifficulty);

    if (loadGameLevelExternalXML)
    {
      if (BelviriaResource.core != null)
      {
        BelviriaResource.core.PlaySelectSFX();
      }
      
      BelviriaDialogController.core.AddDialog(1, "Please Wait", "Fetching Custom Level from Server...", 0, null, null, "Ok", "Cancel");
      StartCoroutine(IELoadExternalLevelXML("http://203.0.113.12/conn_fantasy_story/GameLevel.xml"));
    }
    else
    {
      UpdateChapterData();
    }
  }

	public void SetWorldData(HGC.LevelDifficulty worldLevelDifficulty) {
		BelviriaWorldData newWorldData = BelviriaGameData.GetWorldData(worldLevelDifficulty );
		worldName.text = newWorldData.worldName;
		worldDescription.text = newWorldData.worldDescription;

		BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
		// Writes the difficulty into the save data as well as into the field, so the next Activate
		// restores the same world.
		player.currentSelectedDifficulty = worldLevelDifficulty;
		selectedLevelDifficulty = worldLevelDifficulty;
	}

  private IEnumerator IELoadExternalLevelXML(string url)
  {
    WWW www = new WWW(url);
    
    yield return www;

    float elapsedTime = 0.0f;
    // Waits at most about five seconds of frame time; a download still not done after that is
    // treated as a failure below.
    while (!www.isDone)
    {
      elapsedTime += Time.deltaTime;
      if (elapsedTime >= 5)
      {
        break;
      }
      yield return null;
    }
    
    // On failure the wait dialog is closed and the chapter entries are left as they were, with no
    // retry.
    if (!www.isDone || !String.IsNullOrEmpty(www.error))
    {
      Debug.Log("Load Failed");
      BelviriaDialogController.core.RemoveAllDialog();
      yield break;
    }
    else
    {
      Debug.Log("Load Success");
      Debug.Log(www.text);

      BelviriaDialogController.core.RemoveAllDialog();

      // Downloaded data is always stored under EASY, whatever difficulty is currently selected.
      BelviriaGameData.InitGameLevelData(www.text, HGC.LevelDifficulty.EASY);
      BelviriaUserData.GetSelectedPlayerData().InitWorldData();
      BelviriaUserData.GetSelectedPlayerData().SetFakeChapterData();
      UpdateChapterData();
    }
  }

	public void UpdateChapterData() {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

		int chapterCount = allChapterList.Length;
		for( int i = 0; i < chapterCount; i ++ ) {
			BelviriaWorldData worldData = BelviriaGameData.GetWorldData(selectedLevelDifficulty );
			BelviriaChapterData chapterData = worldData.chapterData [i];
			// Chapters with an empty id are skipped, so their entries keep whatever text and state
			// they had.
			if (!string.IsNullOrEmpty (chapterData.chapterID)){
				BelviriaSavePlayer.ChapterSaveData chapterSaveData =  playerData.GetChapterSaveData(selectedLevelDifficulty , chapterData.chapterID );

				allChapterList[i].id = chapterData.chapterID;
				allChapterList[i].SetChapterController(this);

        allChapterList[i].chapterLevelText.text = string.Concat("Chapter ", chapterData.chapterID);
				allChapterList[i].chapterNameText.text = chapterData.chapterName;
			
				// Coming-soon chapters are shown as locked and not finished, with both buttons
				// disabled whatever the save data says.
				if( chapterData.comingSoon == false ) {
					string chapterProgress                 = string.Concat(playerData.GetCompletedLevelInChapter(selectedLevelDifficulty , allChapterList[i].id  ),  "/",  playerData.GetChapterLevelLength(selectedLevelDifficulty , allChapterList[i].id ));
					chapterProgress = worldData.chapterData[i].chapterName;

					allChapterList[i].SetFinished (chapterSaveData.finished);
					allChapterList[i].SetLocked( chapterSaveData.locked );

					allChapterList[i].coreBtn.interactable = true;
          allChapterList[i].chapterButton.interactable = true;
				}
				else {
					allChapterList[i].SetLocked( true );
					allChapterList[i].SetFinished(false);
		
					allChapterList[i].coreBtn.interactable = false;
          allChapterList[i].chapterButton.interactable = false;
				}
				// Shows stars earned over level count, for example 5 stars in a 12-level chapter
				// gives "5/12".
				allChapterList [i].starLevelText.text = string.Concat (playerData.GetChapterLevelStars (selectedLevelDifficulty, chapterData.chapterID), "/", playerData.GetChapterLevelLength (selectedLevelDifficulty, chapterData.chapterID));
			}
		}
	}

  public void SelectUsedChapter(string usedChapter)
  {
    int chapterCount = allChapterList.Length;
    // The loop does not stop at a match, so if two entries share an id the scroll ends on the
    // later one.
    for (int i = 0; i < chapterCount; i++)
    {
      if (allChapterList[i].id == usedChapter)
      {
        scrollSnap.ScrollContent(allChapterList[i].GetComponent<RectTransform>());
      }
    }
  }

	private void SelectChapterButton(BelviriaChapterList chapterList ) {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		BelviriaWorldData worldData = BelviriaGameData.GetWorldData (selectedLevelDifficulty);
		BelviriaChapterData chapterData = worldData.GetChapterData (chapterList.id);

		if (!string.IsNullOrEmpty (chapterData.chapterID )) {
			// selectedChapterList is replaced only for a chapter marked purchasable.
			if (chapterData.purchasable){
				selectedChapterList = chapterList;
			}

		}
	}

  public void RefreshCoinInfo()
  {
    totalCoinText.text = BelviriaUserData.GetSelectedPlayerData().golds.ToString();
    // The raw gold count is written first and then reformatted in place, so the order of these two
    // lines matters.
    totalCoinText.ConvertToMoneyFormat();
  }

  public void Deactivate()
  {
  }

	protected void DeactivateComplete() {
	}

  public void SelectChapter(BelviriaChapterList chapterList)
  {
    selectedChapterList = chapterList;
    if (BelviriaResource.core != null)
    {
      BelviriaResource.core.PlaySelectSFX();
    }

    BelviriaWorldData worldData = BelviriaGameData.GetWorldData(selectedLevelDifficulty);
    BelviriaChapterData chapterData = worldData.GetChapterData(selectedChapterList.id);

    if (!string.IsNullOrEmpty(chapterData.chapterID))
    {
      BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
      BelviriaSavePlayer.ChapterSaveData chapterSaveData = playerData.GetChapterSaveData(selectedLevelDifficulty, chapterData.chapterID);

      // A chapter with no save record does nothing when picked, even when the chapter data exists.
      if (!string.IsNullOrEmpty(chapterSaveData.id))
      {
        if (chapterSaveData.locked == false)
        {
          Deactivate();
          // For an unlocked chapter the choice is kept in the player's save data as
          // curSelectedChapter; a locked one goes to SelectChapterButton instead.
          playerData.curSelectedChapter = selectedChapterList.id;
        }
        else
        {
          SelectChapterButton(chapterList);
        }
      }
    }
  }

  public void SetHighlightedChapter(int index)
  {
    // index must be within allChapterList, since it is used directly with no bounds check.
    selectedChapterList = allChapterList[index];
    BelviriaChapterData chapterData = BelviriaGameData.GetWorldData(selectedLevelDifficulty).GetChapterData(selectedChapterList.id);
    
    if(!string.IsNullOrEmpty(chapterData.chapterID))
    {
      chapterName.text = string.Concat("Chapter ", chapterData.chapterID);
      chapterDescription.text = chapterData.chapterDescription;
    }
    else
    {
      // Shown when the highlighted entry's id finds no chapter with a non-empty id in the current
      // world.
      chapterName.text = "Chapter Unavailable";
      chapterDescription.text = "Unavailable";
    }
  }

  public void BackToVillage()
  {
    if (BelviriaResource.core != null)
    {
      BelviriaResource.core.PlaySelectSFX();
    }

    Deactivate();
    BelviriaRootController.instance.LoadScene("Gameplay", 2f, false, true, true, true);
  }
}
