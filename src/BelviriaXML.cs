/*
 * Wraps an XmlDocument parsed from a text asset or a raw string. It offers tag-name and XPath
 * queries, a debug dump, and static helpers that swap XML special characters for caret-delimited
 * tokens and back. XmlResolver is null, so no external resources referenced by the XML are
 * resolved while parsing.
 */
using System;
using System.Xml;
using UnityEngine;

public class BelviriaXML {

    private XmlDocument xmlRoot;

    public BelviriaXML(TextAsset textAsset)
    {
        xmlRoot = new XmlDocument();
        xmlRoot.XmlResolver = null;
        xmlRoot.LoadXml(textAsset.text);
    }

	public BelviriaXML(string textAsset)
	{
		xmlRoot = new XmlDocument();
		xmlRoot.XmlResolver = null;
		xmlRoot.LoadXml(textAsset);
	}

    /// <summary>
    /// Matches elements with this tag at any depth in the document.
    /// </summary>
    public XmlNodeList GetElementsByTagName(string name)
    {
        return xmlRoot.GetElementsByTagName(name);
    }

    /// <summary>
    /// Takes an XPath expression evaluated from the document root.
    /// </summary>
    public XmlNodeList SelectNodes(string name)
    {
        return xmlRoot.SelectNodes(name);
    }

    public int GetElementLength(string name)
    {
        return GetElementsByTagName(name).Count;
    }

    /// <summary>
    /// After this, every query throws a NullReferenceException.
    /// </summary>
    public void Destroy()
    {
        xmlRoot = null;
    }

	public void DebugText()
	{
		if(BelviriaGameData.showLogs)
		{
			Debug.Log(xmlRoot.InnerXml.ToString());
		}
	}

    /// <summary>
    /// Replaces the five XML special characters with tokens, so the result contains none of them;
    /// for example, a&lt;b &amp; "c" becomes a^lt^b ^amp^ ^quot^c^quot^.
    /// </summary>
    public static string EncodeData(string data)
    {
        data = data.Replace("&", "^amp^");
        data = data.Replace("\"", "^quot^");
        data = data.Replace("\'", "^apos^");
        data = data.Replace("<", "^lt^");
        data = data.Replace(">", "^gt^");

        return data;
    }

    /// <summary>
    /// Reverses EncodeData, mapping each token back to its character.
    /// </summary>
    public static string DecodeData(string data)
    {
        data = data.Replace("^quot^", "\"");
        data = data.Replace("^apos^", "\'");
        data = data.Replace("^lt^", "<");
        data = data.Replace("^gt^", ">");
        data = data.Replace("^amp^", "&");

        return data;
    }
}
