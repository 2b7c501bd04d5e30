// Stand-in for the Unity engine's rendering components and assets: renderers, materials, shaders,
// meshes, fonts, lights and particle systems. Nothing is drawn; each keeps the state that scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Renderers keep state only. A renderer hands out its own copies of its materials on the first
    /// read of material or materials, and MeshFilter does the same with its mesh, so edits through
    /// those copies leave the shared assets alone. Bounds come from the mesh's local box, carried
    /// into world space through its eight corners, or from a line's points. A particle system only
    /// moves its clock forward in EngineUpdate, wrapping at duration when looping; for example, a
    /// duration of 5 with time reaching 5.3 gives 0.3.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        // The materials this renderer instanced on a read of material(s); a clone starts without any.
        [NonSerialized] List<Material> _instances;

        public bool castShadows = true;
        public bool receiveShadows = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>Nothing is drawn: a renderer counts as seen while it is enabled on an active object.</summary>
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        /// <summary>This renderer's own copy of its first material, made on the first read, as Unity does.</summary>
        public Material material
        {
            get { return Instanced(0); }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                var list = new Material[m_Materials.Length];
                for (int i = 0; i < list.Length; i++) list[i] = Instanced(i);
                return list;
            }
            set { sharedMaterials = value; }
        }

        Material Instanced(int index)
        {
            if (index >= m_Materials.Length || m_Materials[index] == null) return null;
            if (_instances == null) _instances = new List<Material>();
            var m = m_Materials[index];
            if (_instances.Contains(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            _instances.Add(copy);
            m_Materials[index] = copy;
            return copy;
        }

        /// <summary>The world bounds of the mesh (or the line's points); a point at the position when there is none.</summary>
        public virtual Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                var mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                return WorldBounds(mesh.bounds);
            }
        }

        internal Bounds WorldBounds(Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            var b = new Bounds(transform.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
            return b;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;

        public void SetVertexCount(int count)
        {
            var positions = new Vector3[Math.Max(0, count)];
            Array.Copy(m_Positions, positions, Math.Min(positions.Length, m_Positions.Length));
            m_Positions = positions;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }

        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }

        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

        /// <summary>The number of points, as SetVertexCount set it.</summary>
        public int vertexCount { get { return m_Positions.Length; } }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        public override Bounds bounds
        {
            get
            {
                if (m_Positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(m_Positions[0], Vector3.zero);
                foreach (var p in m_Positions) b.Encapsulate(p);
                return useWorldSpace ? b : WorldBounds(b);
            }
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        [NonSerialized] Mesh _instance;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        /// <summary>This filter's own copy of its mesh, made on the first read, as Unity does.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) return null;
                if (!ReferenceEquals(m_Mesh, _instance))
                {
                    _instance = (Mesh)m_Mesh.CloneAsset();
                    _instance.name = m_Mesh.name + " Instance";
                    m_Mesh = _instance;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; _instance = value; }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        Vector3[] _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        Color[] _colors = new Color[0];
        int[] _triangles = new int[0];

        public Bounds bounds;

        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = Copy(value); } }
        public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = Copy(value); } }
        public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = Copy(value); RecalculateBounds(); } }
        public int vertexCount { get { return _vertices.Length; } }

        static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

        public void Clear()
        {
            _vertices = new Vector3[0]; _normals = new Vector3[0]; _uv = new Vector2[0];
            _colors = new Color[0]; _triangles = new int[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Each vertex gets the normalised sum of the normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            var sum = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                if (a >= sum.Length || b >= sum.Length || c >= sum.Length) continue;
                var n = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                sum[a] += n; sum[b] += n; sum[c] += n;
            }
            for (int i = 0; i < sum.Length; i++) sum[i] = sum[i].normalized;
            _normals = sum;
        }

        internal override Object CloneAsset()
        {
            var copy = (Mesh)base.CloneAsset();
            copy._vertices = Copy(_vertices); copy._normals = Copy(_normals); copy._uv = Copy(_uv);
            copy._colors = Copy(_colors); copy._triangles = Copy(_triangles);
            return copy;
        }
    }

    public sealed class Shader : Object
    {
        Shader(string name) { this.name = name; }

        /// <summary>Every shader name is found: a blank shader with that name.</summary>
        public static Shader Find(string name) { return new Shader(name); }
    }

    /// <summary>A material keeps the properties it is given; _Color and _MainTex it always has.</summary>
    public class Material : Object
    {
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        Dictionary<string, float> _floats = new Dictionary<string, float>();
        Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();
        int _renderQueue = -1;

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            if (ReferenceEquals(source, null)) throw new ArgumentNullException("source");
            name = source.name;
            CopyFrom(source);
        }

        void CopyFrom(Material source)
        {
            shader = source.shader;
            _renderQueue = source._renderQueue;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _textures = new Dictionary<string, Texture>(source._textures);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
            _scales = new Dictionary<string, Vector2>(source._scales);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        /// <summary>The shader's queue (geometry, 2000) unless set.</summary>
        public int renderQueue { get { return _renderQueue >= 0 ? _renderQueue : 2000; } set { _renderQueue = value; } }

        public bool HasProperty(string propertyName)
        {
            // Unlike Unity, which answers from the shader's own property list, this answers yes
            // for _Color, for _MainTex and for any name a setter has stored.
            return propertyName == "_Color" || propertyName == "_MainTex" || _colors.ContainsKey(propertyName) || _floats.ContainsKey(propertyName)
                || _textures.ContainsKey(propertyName) || _offsets.ContainsKey(propertyName) || _scales.ContainsKey(propertyName);
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            if (_colors.TryGetValue(propertyName, out c)) return c;
            return propertyName == "_Color" ? Color.white : Color.clear;
        }

        public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }

        public float GetFloat(string propertyName) { float f; return _floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }

        public Texture GetTexture(string propertyName) { Texture t; return _textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetTexture(string propertyName, Texture texture) { _textures[propertyName] = texture; }

        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return _offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { _offsets[propertyName] = offset; }

        public Vector2 GetTextureScale(string propertyName) { Vector2 v; return _scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
        public void SetTextureScale(string propertyName, Vector2 scale) { _scales[propertyName] = scale; }

        public void CopyPropertiesFromMaterial(Material mat) { CopyFrom(mat); }

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy.CopyFrom(this);
            return copy;
        }
    }

    /// <summary>A font asset: a name and its material; no glyphs.</summary>
    public sealed class Font : Object
    {
        public Material material;

        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    /// <summary>A particle system keeps its settings and a count of what it emitted; nothing moves.</summary>
    public sealed class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float duration = 5f;
        public float startDelay;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public float startRotation;
        public Color startColor = Color.white;
        public float gravityModifier;
        public float playbackSpeed = 1f;

        [NonSerialized] bool _playing, _paused, _touched;
        [NonSerialized] float _time;
        [NonSerialized] int _count;
        [NonSerialized] int _activeFrame = -10;

        public bool isPlaying { get { return _playing && !_paused; } }
        public bool isPaused { get { return _paused; } }
        public bool isStopped { get { return !_playing && !_paused; } }
        public float time { get { return _time; } set { _time = value; } }
        public int particleCount { get { return _count; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { _touched = true; if (!_playing) _time = 0f; _playing = true; _paused = false; ForChildren(withChildren, p => p.Play(false)); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { _touched = true; _playing = false; _paused = false; ForChildren(withChildren, p => p.Stop(false)); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { _touched = true; if (_playing) _paused = true; ForChildren(withChildren, p => p.Pause(false)); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { _count = 0; ForChildren(withChildren, p => p.Clear(false)); }
        /// <summary>
        /// Unlike Unity, where a playing system spawns particles at its emission rate and each dies
        /// after its lifetime, particleCount here rises only through Emit and falls only through
        /// Clear.
        /// </summary>
        public void Emit(int count) { _count += Math.Max(0, count); }
        public bool IsAlive() { return _playing || _count > 0; }

        void ForChildren(bool withChildren, Action<ParticleSystem> act)
        {
            if (!withChildren) return;
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) act(p);
        }

        internal override void EngineUpdate()
        {
            bool fresh = _activeFrame != Time.frameCount - 1;
            _activeFrame = Time.frameCount;
            if (fresh && !_touched && playOnAwake) Play(false);
            _touched = false;
            if (!_playing || _paused) return;
            _time += Time.deltaTime * playbackSpeed;
            if (_time < duration) return;
            if (loop) _time = duration > 0f ? _time % duration : 0f;
            else { _playing = false; _time = duration; }
        }
    }
}
