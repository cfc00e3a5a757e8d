// Stand-in for UnityEngine.ScriptableObject and TextAsset: working replacement (CreateInstance sends Awake and OnEnable;
// a TextAsset holds a data file's text and bytes).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.RunCreateMessages();
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        internal void RunCreateMessages()
        {
            EngineLoop.Send(this, "Awake");
            EngineLoop.Send(this, "OnEnable");
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        readonly string content;

        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; data = Encoding.UTF8.GetBytes(content); }
        internal TextAsset(byte[] bytes)
        {
            data = bytes;
            using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true)) content = reader.ReadToEnd();
        }

        public string text { get { return content; } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return content; }
    }
}
