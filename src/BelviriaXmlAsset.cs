/*
 * Loads the game's static data when the scene starts. It loads language XML, sets English, loads
 * level data for three difficulties and random talk. Only after that does it initialise user data
 * and load the selected player's data.
 */
using UnityEngine;

public class BelviriaXmlAsset : MonoBehaviour
{
    public static BelviriaXmlAsset core;

	public TextAsset gameDataXML;
    public TextAsset gameRandomTalkXML;
    public TextAsset gameLevelXML;
    public TextAsset gameLevelXML_Medium;
    public TextAsset gameLevelXML_Hard;
    [System.NonSerialized]
    public HinolanguageMgr languageMgr;

	/// <summary>
	/// When false, Awake skips loading and Init must be called explicitly.
	/// </summary>
	public bool loadPlayerData = true;

	void Awake()
	{
        Debug.Log("Awake Get Called !!");
        Debug.Log("Initing XML Assets !!");
        if (loadPlayerData)
			Init();
	}

	public void Init()
	{
        // Created first; its Init runs only after all XML data has loaded.
        BelviriaUserData sqlMgr = new BelviriaUserData();

        // Falls back to the component on the root controller when none is assigned.
        if (languageMgr == null)
            languageMgr = BelviriaRootController.instance.gameObject.GetComponent<HinolanguageMgr>();

        //load all xml data 
        languageMgr.LoadXML();

        //set as english as the default language
        languageMgr.SetLanguage(HinolanguageMgr.Languages.ENGLISH);

        // One call per difficulty, each with its own XML asset.
        BelviriaGameData.InitGameLevelData(gameLevelXML.text, HGC.LevelDifficulty.EASY);
        BelviriaGameData.InitGameLevelData(gameLevelXML_Medium.text, HGC.LevelDifficulty.MEDIUM);
        BelviriaGameData.InitGameLevelData(gameLevelXML_Hard.text, HGC.LevelDifficulty.HARD);

        BelviriaRandomTalkMgr.InitData(gameRandomTalkXML);

        sqlMgr.Init();

        // Player data is loaded last, after user data has been initialised.
        BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
        savPlayer.LoadPlayerData();
	}
}
