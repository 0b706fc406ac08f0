// Plain stand-in for Unity's Renderer: whether it draws, its sorting layer and its material, as
// plain data. sharedMaterial is a default material until one is set; material gives this renderer
// its own copy of it on first use (a renderer copied by Instantiate makes its own copy again).
// isVisible is true while it is enabled on an active object and its bounds meet an enabled
// camera's view.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool _enabled = true;
        string _sortingLayerName = "Default";
        Material _sharedMaterial;
        int _materialOwnerId;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public string sortingLayerName
        {
            get { return _sortingLayerName; }
            set { _sortingLayerName = value ?? "Default"; }
        }

        public Material sharedMaterial
        {
            get
            {
                if ((object)_sharedMaterial == null)
                {
                    _sharedMaterial = new Material();
                    _sharedMaterial.name = "Default-Material";
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                _materialOwnerId = 0;
            }
        }

        public Material material
        {
            get
            {
                if (_materialOwnerId != GetInstanceID())
                {
                    Material source = sharedMaterial;
                    _sharedMaterial = new Material(source);
                    _sharedMaterial.name = source.name + " (Instance)";
                    _materialOwnerId = GetInstanceID();
                }
                return _sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        // Where it draws in the world: a point at its object unless the kind of renderer knows more.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public bool isVisible
        {
            get
            {
                if (!_enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                foreach (Camera camera in Camera.allCameras)
                {
                    if ((camera.cullingMask & (1 << gameObject.layer)) != 0 && camera.Sees(bounds))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
