/*
 * Thin wrapper around one XmlNode, giving attribute lookup, XPath queries relative to the node,
 * child counts, and its name and text.
 */
using System.Xml;
using System.Xml.Serialization;

public class BelviriaXMLNode
{
    private XmlNode node;

    public BelviriaXMLNode(XmlNode node)
    {
        this.node = node;
    }

    /// <summary>
    /// The attribute collection returns null for a missing name, so a missing attribute throws a
    /// NullReferenceException here instead of returning null.
    /// </summary>
    public string GetAttributes(string value)
    {
        return node.Attributes[value].Value;
    }

    /// <summary>
    /// The XPath is evaluated relative to this node.
    /// </summary>
    public XmlNodeList SelectNodes(string name)
    {
        return node.SelectNodes(name);
    }

    public XmlNodeList ChildNodes()
    {
        return node.ChildNodes;
    }

    public int GetChildNodesLength()
    {
        return node.ChildNodes.Count;
    }

    public int GetNodesLength(string name)
    {
        return SelectNodes(name).Count;
    }

    /// <summary>
    /// After this, every member throws a NullReferenceException.
    /// </summary>
    public void Destroy()
    {
        node = null;
    }

    #region getter and setter
    public string Name
    {
        get { return node.Name.ToString(); }
    }

    /// <summary>
    /// InnerText joins the text of all descendant nodes, not only direct text.
    /// </summary>
    public string Value
    {
        get { return node.InnerText; }
    }
    #endregion
}
