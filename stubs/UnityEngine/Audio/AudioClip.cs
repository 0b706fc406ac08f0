// Plain stand-in for Unity's AudioClip: a named sound of a length in seconds. A placeholder clip
// is a minute long, so a track plays through MusicPlayer's fades.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float _length = 60f;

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
