// Stand-in for the Unity engine (UnityEngine.dll): renderers, meshes, materials, shaders, textures, fonts, cameras and lights; they keep their values and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Instanced;

        public bool enabled { get; set; }
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
        public int sortingOrder { get; set; }
        public int lightmapIndex { get; set; }
        /// <summary>
        /// True whenever the renderer is enabled on an active object, unlike Unity, which is true
        /// only while some camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        /// <summary>
        /// A unit box at the transform's position, unlike Unity, whose bounds enclose the
        /// renderer's mesh in world space.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }

        public Renderer() { enabled = true; }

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
        public Material material
        {
            get
            {
                Instance();
                if (m_Materials.Length == 0) m_Materials = new Material[] { new Material(Shader.Find("Diffuse")) };
                return m_Materials[0];
            }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; m_Instanced = true; }
        }

        // Unity gives each renderer its own copy of its materials the first time .material(s) is read.
        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; }
        public Transform rootBone { get; set; }
        public SkinQuality quality { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public SkinnedMeshRenderer() { bones = new Transform[0]; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Mesh mesh { get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; } set { m_Mesh = value; } }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector3[] normals { get; set; }
        public Vector4[] tangents { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
        public Color[] colors { get; set; }
        public Color32[] colors32 { get; set; }
        public int[] triangles { get; set; }
        public BoneWeight[] boneWeights { get; set; }
        public Matrix4x4[] bindposes { get; set; }
        public Bounds bounds { get; set; }
        public int subMeshCount { get; set; }
        public int vertexCount { get { return vertices.Length; } }

        public Mesh() { Clear(); subMeshCount = 1; }

        public void Clear()
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; uv2 = new Vector2[0];
            colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0]; boneWeights = new BoneWeight[0]; bindposes = new Matrix4x4[0];
        }
        /// <summary>
        /// The submesh index is ignored and every submesh gives the one shared triangle array
        /// itself, unlike Unity, which returns a copy of that submesh's triangles.
        /// </summary>
        public int[] GetTriangles(int submesh) { return triangles; }
        /// <summary>
        /// The submesh index is ignored and the given array replaces all triangles, unlike Unity,
        /// which sets only that submesh.
        /// </summary>
        public void SetTriangles(int[] tris, int submesh) { triangles = tris; }
        /// <summary>
        /// The submesh index is ignored and the triangle array itself is returned, as GetTriangles
        /// does here.
        /// </summary>
        public int[] GetIndices(int submesh) { return triangles; }
        /// <summary>
        /// Fills zero vectors, one per vertex, unlike Unity, which computes the normals from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void Optimize() { }
        public void MarkDynamic() { }

        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
        /// <summary>
        /// Only vertices, uv and triangles are combined and subMeshIndex is ignored; the normals,
        /// colors and other arrays keep their previous contents, and with mergeSubMeshes false all
        /// triangles still land in one list while only subMeshCount is raised, unlike Unity, which
        /// keeps one submesh per instance.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> v = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> t = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int start = v.Count;
                foreach (Vector3 p in ci.mesh.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
                uvs.AddRange(ci.mesh.uv);
                foreach (int i in ci.mesh.triangles) t.Add(start + i);
            }
            vertices = v.ToArray();
            uv = uvs.ToArray();
            triangles = t.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : Math.Max(1, combine.Length);
            RecalculateBounds();
        }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Fixed values, unlike Unity, which reports whether the shader runs on the hardware and
        /// takes the queue from the shader's tags.
        /// </summary>
        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; }
        public int renderQueue { get { return 2000; } }

        /// <summary>
        /// Any name gives a shader, created and cached on first request, unlike Unity, which
        /// returns null for a shader it does not have.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || s.m_Destroyed)
            {
                s = new Shader();
                s.m_Name = name;
                s_Shaders[name] = s;
            }
            return s;
        }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public class Material : Object
    {
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        int m_RenderQueue = -1;

        public Shader shader { get; set; }

        /// <summary>
        /// The shader source in contents is ignored and the Diffuse shader is used, unlike Unity,
        /// which builds the material's shader from it.
        /// </summary>
        public Material(string contents) { shader = Shader.Find("Diffuse"); m_Name = ""; }
        public Material(Shader shader) { this.shader = shader; m_Name = ""; }
        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
            shader = source.shader;
            m_Name = source.m_Name;
        }

        internal override Object CloneObject() { return new Material(this); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); } set { m_RenderQueue = value; } }

        public bool HasProperty(string propertyName)
        {
            // True for _Color and _MainTex on any material and otherwise only for names set
            // before, unlike Unity, which asks the shader for its properties.
            return propertyName == "_Color" || propertyName == "_MainTex" || m_Textures.ContainsKey(propertyName) || m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName) || m_Vectors.ContainsKey(propertyName);
        }
        public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public void SetVector(string propertyName, Vector4 vector) { m_Vectors[propertyName] = vector; }
        public Vector4 GetVector(string propertyName) { Vector4 v; return m_Vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_Scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_Scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
            m_Colors = new Dictionary<string, Color>(mat.m_Colors);
            m_Floats = new Dictionary<string, float>(mat.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(mat.m_Vectors);
            m_Offsets = new Dictionary<string, Vector2>(mat.m_Offsets);
            m_Scales = new Dictionary<string, Vector2>(mat.m_Scales);
            m_RenderQueue = mat.m_RenderQueue;
        }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Texture : Object
    {
        static int s_NextNativeID = 1;
        readonly int m_NativeID = s_NextNativeID++;
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }
        public int anisoLevel { get; set; }
        public float mipMapBias { get; set; }
        public int GetNativeTextureID() { return m_NativeID; }
        public IntPtr GetNativeTexturePtr() { return new IntPtr(m_NativeID); }
    }

    public sealed class Texture2D : Texture
    {
        Color32[] m_Pixels;

        public TextureFormat format { get; private set; }
        /// <summary>
        /// Always 1, and the constructor's mipmap argument is ignored, unlike Unity, where a
        /// mipmapped texture has a full chain of levels.
        /// </summary>
        public int mipmapCount { get { return 1; } }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            m_Name = "";
        }

        public override int width { get { return m_Width; } set { } }
        public override int height { get { return m_Height; } set { } }

        Color32[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color32[Math.Max(0, m_Width * m_Height)];
                return m_Pixels;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels[y * m_Width + x] = color;
        }
        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return Color.clear;
            // Coordinates outside the texture are clamped whatever wrapMode says, unlike Unity,
            // which repeats them when wrapMode is Repeat.
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return Pixels[y * m_Width + x];
        }
        /// <summary>
        /// Takes the nearest pixel, with none of the blending of neighbours that Unity's bilinear
        /// sampling does.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_Width), (int)(v * m_Height)); }
        public Color[] GetPixels()
        {
            Color32[] p = Pixels;
            Color[] r = new Color[p.Length];
            for (int i = 0; i < p.Length; i++) r[i] = p[i];
            return r;
        }
        public void SetPixels(Color[] colors)
        {
            Color32[] p = Pixels;
            for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
        }
        public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
        public void SetPixels32(Color32[] colors)
        {
            Color32[] p = Pixels;
            Array.Copy(colors, p, Math.Min(colors.Length, p.Length));
        }
        /// <summary>
        /// Does nothing, unlike Unity, which copies pixels from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = null; return true; }
        public void Compress(bool highQuality) { }

        // Reads the size from a PNG header; other images keep the texture's size.
        public bool LoadImage(byte[] data)
        {
            // The image is not decoded, so after a PNG all pixels read as zero, and true comes
            // back for any data, unlike Unity, which fills the pixels and returns false for data
            // it cannot read.
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                m_Pixels = null;
            }
            return true;
        }

        // A real PNG of the texture's pixels (RGBA, unfiltered).
        public byte[] EncodeToPNG()
        {
            Color32[] p = Pixels;
            MemoryStream raw = new MemoryStream();
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = p[y * m_Width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, m_Width);
            BigEndian(ihdr, 4, m_Height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// Both forms return PNG bytes and ignore quality, unlike Unity, which encodes JPEG.
        /// </summary>
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(MemoryStream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            BigEndian(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            byte[] c = new byte[4];
            BigEndian(c, 0, (int)(crc ^ 0xFFFFFFFFu));
            s.Write(c, 0, 4);
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Font : Object
    {
        public Material material { get; set; }
        public string[] fontNames { get; set; }
        public Font() { m_Name = ""; }
        public Font(string name) { m_Name = name; }
        /// <summary>
        /// Always true, unlike Unity, which checks whether the font has the character.
        /// </summary>
        public bool HasCharacter(char c) { return true; }
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Color = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public bool useOcclusionCulling = true;

        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.tag == "MainCamera") return c;
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }
        public static Camera current { get { return main; } }
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> r = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)o).enabled) r.Add((Camera)o);
                r.Sort(delegate(Camera a, Camera b) { return a.depth.CompareTo(b.depth); });
                return r.ToArray();
            }
        }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        /// <summary>
        /// Setting aspect does nothing, unlike Unity, where the set value stays in force until
        /// ResetAspect is called.
        /// </summary>
        public float aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } set { } }

        public void Render() { }
        public void ResetAspect() { }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfW = halfH * aspect;
            if (halfH == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / halfW * 0.5f, 0.5f + local.y / halfH * 0.5f, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            float halfW = halfH * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 origin = orthographic ? near : transform.position;
            return new Ray(origin, orthographic ? transform.forward : near - origin);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public int cullingMask = -1;
        public LightShadows shadows;
    }
}
