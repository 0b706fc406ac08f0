// Plain stand-in for Unity's TextAsset: the text (and bytes) of a file under Resources.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string _text = "";
        byte[] _bytes;

        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            _text = text ?? "";
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
            _text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        }

        public string text
        {
            get { return _text; }
        }

        public byte[] bytes
        {
            get { return _bytes ?? Encoding.UTF8.GetBytes(_text); }
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
