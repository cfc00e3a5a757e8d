using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The lines villagers say, by situation. The data is a RandomTalk root of Mode elements (id =
/// a RandomTalkMode name) holding Talk elements whose id is a "RANDOM_TALK" translation id.
/// </summary>
public static class BelviriaRandomTalkMgr
{
	private static Dictionary<HGC.RandomTalkMode, List<string>> talkIDs = new Dictionary<HGC.RandomTalkMode, List<string>>();

	public static void InitData(TextAsset xml)
	{
		talkIDs.Clear();
		BelviriaXML xmlDoc = new BelviriaXML(xml);
		XmlNodeList modes = xmlDoc.SelectNodes("RandomTalk/Mode");
		for (int m = 0; m < modes.Count; m++)
		{
			BelviriaXMLNode modeNode = new BelviriaXMLNode(modes[m]);
			HGC.RandomTalkMode mode = (HGC.RandomTalkMode)Enum.Parse(typeof(HGC.RandomTalkMode), modeNode.GetAttributes("id"));
			List<string> ids = new List<string>();
			XmlNodeList talks = modeNode.SelectNodes("Talk");
			for (int t = 0; t < talks.Count; t++)
			{
				ids.Add(new BelviriaXMLNode(talks[t]).GetAttributes("id"));
			}
			talkIDs[mode] = ids;
		}
	}

	/// <summary>
	/// One of the mode's talk ids at random, or an empty string when the mode has none.
	/// </summary>
	public static string GetRandomTalkID(HGC.RandomTalkMode mode)
	{
		List<string> ids;
		if (!talkIDs.TryGetValue(mode, out ids) || ids.Count == 0)
		{
			return string.Empty;
		}
		return ids[UnityEngine.Random.Range(0, ids.Count)];
	}
}
