// Plain stand-in for Unity's AudioClip: a named sound of a length in seconds. A placeholder clip
// is one second long.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float _length = 1f;

        internal AudioClip()
        {
        }

        public float length
        {
            get { return _length; }
            internal set { _length = value; }
        }
    }
}
