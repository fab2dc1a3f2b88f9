// Stand-in for Unity's UnityEngine materials, shaders and renderers (state only: nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        public static Shader Find(string name)
        {
            Shader s;
            if (!_shaders.TryGetValue(name, out s))
            {
                s = new Shader { name = name };
                _shaders[name] = s;
            }
            return s;
        }

        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            _textures = new Dictionary<string, Texture>(source._textures);
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            name = source.name;
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetTexture(string name, Texture value) => _textures[name] = value;

        public Texture GetTexture(string name)
        {
            Texture t;
            return _textures.TryGetValue(name, out t) ? t : null;
        }

        public void SetColor(string name, Color value) => _colors[name] = value;

        public Color GetColor(string name)
        {
            Color c;
            return _colors.TryGetValue(name, out c) ? c : Color.white;
        }

        public void SetFloat(string name, float value) => _floats[name] = value;

        public float GetFloat(string name)
        {
            float f;
            return _floats.TryGetValue(name, out f) ? f : 0f;
        }

        internal override Object CloneAsset() => new Material(this);
    }

    public class Renderer : Component
    {
        private Material[] _shared = new Material[0];
        [System.NonSerialized]
        private bool _instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return _shared.Length > 0 ? _shared[0] : null; }
            set
            {
                _shared = new[] { value };
                _instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_shared.Clone(); }
            set
            {
                _shared = (Material[])value.Clone();
                _instanced = false;
            }
        }

        /// <summary>Like Unity, the first use gives this renderer its own copies of the materials.</summary>
        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        private void Instance()
        {
            if (_instanced)
            {
                return;
            }
            for (int i = 0; i < _shared.Length; i++)
            {
                if (_shared[i] != null)
                {
                    Material copy = new Material(_shared[i]);
                    copy.name = _shared[i].name + " (Instance)";
                    _shared[i] = copy;
                }
            }
            _instanced = true;
        }

        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
