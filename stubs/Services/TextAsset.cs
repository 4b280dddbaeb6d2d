// Stand-in for Unity's TextAsset: a text file's contents, as Resources.Load gives it.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
