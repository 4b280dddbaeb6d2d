// Stand-in for Unity's TextAsset: a text or binary file's contents (text and bytes).
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes ?? new byte[0];
        }

        // The contents decoded as text (UTF-8 unless a byte order mark says otherwise).
        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
        }

        public byte[] bytes { get { return (byte[])data.Clone(); } }

        public override string ToString() { return text; }
    }
}
