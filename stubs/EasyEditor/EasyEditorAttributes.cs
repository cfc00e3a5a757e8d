// Stands in for EasyEditor (inspector attributes of an editor extension). Plain stand-in: the attributes
// only carry what the game's data classes write in them; nothing reads them at run time.
using System;

namespace EasyEditor
{
    public enum ImageAlignement { Center }

    public enum MessageType { Info, Warning }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorAttribute : Attribute
    {
        public string group;
        public bool foldable;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class VisibilityAttribute : Attribute
    {
        public string id;
        public object value;

        public VisibilityAttribute(string id) { this.id = id; }
        public VisibilityAttribute(string id, object value) { this.id = id; this.value = value; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ImageAttribute : Attribute
    {
        public ImageAlignement alignement;
        public int size;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class MessageAttribute : Attribute
    {
        public string text;
        public MessageType messageType;
        public string id;
        public object value;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class CommentAttribute : Attribute
    {
        public string comment;

        public CommentAttribute(string comment) { this.comment = comment; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class SpriteAttribute : Attribute
    {
    }
}
