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
    }

    public class Material : Object
    {
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            _textures = new Dictionary<string, Texture>(source._textures);
            name = source.name;
        }

        public Shader shader { get; set; }

        public void SetTexture(string name, Texture value) => _textures[name] = value;

        internal override Object CloneAsset() => new Material(this);
    }

    public class Renderer : Component
    {
        private Material[] _shared = new Material[0];
        [System.NonSerialized]
        private bool _instanced;

        public Material sharedMaterial
        {
            get { return _shared.Length > 0 ? _shared[0] : null; }
            set
            {
                _shared = new[] { value };
                _instanced = false;
            }
        }

        // Like Unity, the first use gives this renderer its own copies of the materials.
        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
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
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
