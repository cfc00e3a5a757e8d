using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Translations by id and category, read from Resources/Language/&lt;language&gt;.xml: a Language
/// root holding Category elements (id attribute) of Text elements (id attribute, text inside).
/// </summary>
public class HinolanguageMgr : MonoBehaviour
{
	public enum Languages
	{
		ENGLISH
	}

	public static HinolanguageMgr core;

	// Resources file for each language, in enum order.
	static readonly string[] languageFiles = { "Language/English" };

	private Dictionary<Languages, Dictionary<string, string>> allTexts = new Dictionary<Languages, Dictionary<string, string>>();
	private Languages currentLanguage = Languages.ENGLISH;

	void Awake()
	{
		core = this;
	}

	/// <summary>
	/// Loads every language's file.
	/// </summary>
	public void LoadXML()
	{
		allTexts.Clear();
		for (int i = 0; i < languageFiles.Length; i++)
		{
			Dictionary<string, string> texts = new Dictionary<string, string>();
			BelviriaXML xml = new BelviriaXML(Resources.Load<TextAsset>(languageFiles[i]));
			XmlNodeList categories = xml.SelectNodes("Language/Category");
			for (int c = 0; c < categories.Count; c++)
			{
				BelviriaXMLNode category = new BelviriaXMLNode(categories[c]);
				string categoryID = category.GetAttributes("id");
				XmlNodeList entries = category.SelectNodes("Text");
				for (int t = 0; t < entries.Count; t++)
				{
					BelviriaXMLNode entry = new BelviriaXMLNode(entries[t]);
					texts[categoryID + "/" + entry.GetAttributes("id")] = entry.Value;
				}
			}
			allTexts[(Languages)i] = texts;
		}
	}

	public void SetLanguage(Languages language)
	{
		currentLanguage = language;
	}

	/// <summary>
	/// The text of id in category for the current language. An id that is not there comes back
	/// as it is, logged when showWarning is set.
	/// </summary>
	public string GetTranslateFromID(string id, string category = "GLOBAL", bool showWarning = true)
	{
		string text;
		if (allTexts.ContainsKey(currentLanguage) && allTexts[currentLanguage].TryGetValue(category + "/" + id, out text))
		{
			return text;
		}
		if (showWarning)
		{
			Debug.LogWarning("No translation for " + category + "/" + id);
		}
		return id;
	}
}
