/*
 * Converts text that contains bracket color tags into a plain version and a Unity rich-text
 * version in one left-to-right pass, and records each tag it replaces. SetOriginalText must run
 * before either getter, because it creates the builders they read. The pass tracks whether a color
 * tag is open, so only "[col...]" opens a tag and only "[-]" closes it.
 */
using System.Collections.Generic;
using System.Text;
public class BelviriaTextConverter
{
    const string COLOR_FORMAT = "<color=#ffffffff>";
    const string COLOR_END_FORMAT = "</color>";
    /// <summary>
    /// SetOriginalText uses only the length of this constant, so every opening color tag is taken
    /// as exactly this many characters, as in "[col=#ff0000ff]".
    /// </summary>
    public const string TEXT_COLOR = "[col=#ffffffff]";
    public const string TEXT_BOLD = "[b]";
    public const string TEXT_UNDERLINE = "[u]";
    public const string ENDING = "[-]";
    public string originalString;
    public StringBuilder strippedString;
    public StringBuilder finalStringWithElemen;
    /// <summary>
    /// Holds one entry per recognized tag, in the order found, and is cleared on each
    /// SetOriginalText.
    /// </summary>
    public List<ElemenContent> elemens = new List<ElemenContent>();
    /// <summary>
    /// Rebuilds both output builders from scratch on every call. While no tag is open, a '['
    /// within the last three characters is kept as ordinary text.
    /// </summary>
    public void SetOriginalText(string text)
    {
        originalString = text;
        int index = 0;
        int len = text.Length;
        bool isInTag = false;

        strippedString = new StringBuilder();
        finalStringWithElemen = new StringBuilder();
        elemens.Clear();
        while (index < len)
        {
            char c = originalString[index];
            bool ignored = false;
            if (c == '[')
            {
                if (!isInTag)
                {
                    // Only "[col" is checked here, and the rest of the tag is assumed to have the
                    // fixed length of TEXT_COLOR.
                    if (index + 3 < len
                        && originalString[index + 1] == 'c'
                        && originalString[index + 2] == 'o'
                        && originalString[index + 3] == 'l')
                    {
                        isInTag = true;
                        ignored = true;

                        StringBuilder tag = new StringBuilder();
                        int tagLen = TEXT_COLOR.Length;
                        for (int i = 0; i < tagLen; i++)
                        {
                            tag.Append(originalString[index + i]);
                        }
                        // Moves index onto the tag's closing ']', and the index++ at the end of
                        // the loop then steps past it.
                        index = index + tagLen - 1;
                        ElemenContent cont = new ElemenContent();
                        cont.valIndex = index;
                        cont.lengthFromIndex = tagLen;
                        // For "[col=#ff0000ff]", splitting on '=' gives "#ff0000ff]", and dropping
                        // the last character leaves "#ff0000ff", so "<color=#ff0000ff>" is
                        // emitted.
                        string[] tagFragments = tag.ToString().Split('=');
                        string colorCode = tagFragments[1].Substring(0, tagFragments[1].Length - 1);
                        string colorVal = "<color=" + colorCode + ">";
                        cont.elemenVal = colorVal;
                        finalStringWithElemen.Append(colorVal);
                        this.elemens.Add(cont);
                    }
                }
                else if (originalString[index + 1] == '-'
                    && originalString[index + 2] == ']')
                {
                    isInTag = false;
                    ignored = true;

                    StringBuilder tag = new StringBuilder();
                    int tagLen = ENDING.Length;
                    for (int i = 0; i < tagLen; i++)
                    {
                        tag.Append(originalString[index + i]);
                    }
                    index = index + tagLen - 1;
                    ElemenContent cont = new ElemenContent();
                    cont.valIndex = index;
                    cont.lengthFromIndex = tagLen;
                    string colorVal = COLOR_END_FORMAT;
                    cont.elemenVal = colorVal;
                    finalStringWithElemen.Append(colorVal);
                    this.elemens.Add(cont);
                }
            }
            // Tags go only to the rich-text builder, and every other character goes to both
            // builders.
            if (!ignored)
            {
                strippedString.Append(c);
                finalStringWithElemen.Append(c);
            }
            index++;
        }
    }
    public string GetStrippedText()
    {
        return strippedString.ToString();
    }
    public string GetFinalTextWithElemen()
    {
        return finalStringWithElemen.ToString();
    }
    /// <summary>
    /// valIndex is the position in the original string of the tag's final ']', lengthFromIndex is
    /// the tag's length, and elemenVal is the rich-text markup that replaced it.
    /// </summary>
    public struct ElemenContent
    {
        public string elemenVal;
        public int valIndex;
        public int lengthFromIndex;
    }
}
