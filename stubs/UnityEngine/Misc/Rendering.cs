// Stand-in for Unity's renderers, meshes, materials and textures: they only hold values (no drawing, no GPU upload).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public enum RenderTextureFormat
    {
        ARGB64 = 10
    }

    public class Material : Object
    {
        readonly string shaderName;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        internal Renderer owner;

        public Material(string shaderName)
        {
            this.shaderName = shaderName;
        }

        public Material(Material source)
        {
            name = source.name;
            shaderName = source.shaderName;
            color = source.color;
            textures = new Dictionary<string, Texture>(source.textures);
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        public Color color { get; set; } = Color.white;

        public void SetTexture(string name, Texture value) => textures[name] = value;
        public void SetVector(string name, Vector4 value) => vectors[name] = value;

        internal string Describe()
        {
            var parts = new List<string> { $"material \"{name}\" ({shaderName})", "color " + color };
            parts.AddRange(textures.Select(t => t.Key + "=" + (t.Value == null ? "none" : t.Value.Describe())));
            parts.AddRange(vectors.Select(v => v.Key + "=" + v.Value));
            return string.Join(", ", parts);
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }

        // As in Unity, the first get copies a shared material into an instance this renderer owns.
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial.owner != this)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)", owner = this };
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                if (value != null)
                {
                    value.owner = this;
                }
            }
        }

        internal override string Show() => sharedMaterial == null ? "no material" : sharedMaterial.Describe();
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, Vector3.forward };

        public float widthMultiplier { get; set; } = 1f;

        public int positionCount => positions.Length;

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        internal override string Show() =>
            "width " + widthMultiplier.ToString("0.###", CultureInfo.InvariantCulture) + ", " + positions.Length + " points " + string.Join(" ", positions);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal string Describe() => $"{GetType().Name} {width}x{height}";
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }
    }
}
