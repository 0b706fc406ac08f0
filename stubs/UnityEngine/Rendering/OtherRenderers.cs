// Plain stand-ins for Unity's MeshRenderer and ParticleSystemRenderer (renderers with nothing of
// their own the game uses) and LineRenderer (its two points and colour gradient, as plain data).
namespace UnityEngine
{
    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[2];
        Gradient _colorGradient = new Gradient();

        public Gradient colorGradient
        {
            get { return _colorGradient; }
            set { _colorGradient = value ?? new Gradient(); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            _positions[index] = position;
        }
    }
}
