using UnityEngine;
using TMPro;

/// <summary>
/// Tutorial events by id ("Tutorial04", "TutorialStarTile"...). An event runs once: executing it
/// records it as completed for good and shows its text, from the "TUTORIAL" language category, in
/// the tutorial panel; the event plays until the player hides the panel. With the tutorial
/// switched off in the options ("gameTutorial" = 0) events are only recorded, so the steps that
/// wait for them still follow.
/// </summary>
public class BelviriaMenuEvents : MonoBehaviour
{
	public static BelviriaMenuEvents core;

	public CanvasGroup tutorialInfoCG;
	public TextMeshProUGUI tutorialInfoText;

	private bool isPlaying;

	const string EVENT_KEY = "Event_";

	void Awake()
	{
		core = this;
	}

	public void ExecuteEvent(string id)
	{
		if (IsEventCompleted(id)) {
			return;
		}
		BelviriaSavePref.Save(EVENT_KEY + id, true);

		if (PlayerPrefs.HasKey("gameTutorial") && PlayerPrefs.GetInt("gameTutorial") == 0) {
			return;
		}

		tutorialInfoText.text = HinolanguageMgr.core.GetTranslateFromID(id, "TUTORIAL", false);
		tutorialInfoCG.gameObject.SetActive(true);
		isPlaying = true;
	}

	public bool IsEventCompleted(string id)
	{
		return BelviriaSavePref.LoadBool(EVENT_KEY + id);
	}

	public bool IsPlaying()
	{
		return isPlaying;
	}

	public void HideTutorialButtonTriggered()
	{
		isPlaying = false;
		tutorialInfoCG.gameObject.SetActive(false);
	}
}
