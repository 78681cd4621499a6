// Stand-in for Unity's rendering types: textures, sprites, materials, shaders, meshes, renderers, cameras (nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public class Texture : Object
    {
        protected int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
        // pixels, rows from the bottom as Unity stores them; allocated on first use, blank (clear) until set
        internal Color32[] px;
        internal Color32[] Pixels { get { if (px == null || px.Length != w * h) px = new Color32[w * h]; return px; } }
    }

    public sealed class Texture2D : Texture
    {
        Texture2D() : this(64, 64) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { w = width; h = height; format = textureFormat; }
        public TextureFormat format { get; private set; }

        public Color GetPixel(int x, int y) { return Pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) Pixels[y * w + x] = c; }
        public Color[] GetPixels() { return Pixels.Select(c => (Color)c).ToArray(); }
        public void SetPixels(Color[] colors) { for (int i = 0; i < Math.Min(colors.Length, Pixels.Length); i++) Pixels[i] = colors[i]; }
        public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
        // pixels live in memory only: nothing to upload
        public void Apply() { }
        public bool Resize(int width, int height) { w = width; h = height; px = null; return true; }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j;
                    Color32 c = rt != null ? rt.Pixels[Mathf.Clamp(sy, 0, rt.height - 1) * rt.width + Mathf.Clamp(sx, 0, rt.width - 1)] : new Color32();
                    SetPixel(destX + i, destY + j, c);
                }
        }

        // Reads a PNG (8-bit, non-interlaced) fully; of a JPEG only its size (pixels stay blank).
        public bool LoadImage(byte[] data) { return ImageCodec.Load(this, data); }
        public byte[] EncodeToPNG() { return ImageCodec.EncodePng(w, h, Pixels); }
        public byte[] EncodeToJPG() { return ImageCodec.EncodeJpg(w, h, Pixels); }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        Texture2D tex;
        Rect r;
        Vector2 piv;
        float ppu = 100f;
        // a blank sprite: 100x100 pixels, pivot at the centre
        public Sprite() { tex = new Texture2D(100, 100); r = new Rect(0f, 0f, 100f, 100f); piv = new Vector2(50f, 50f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) return null;
            var s = new Sprite();
            s.tex = texture; s.r = rect; s.ppu = pixelsPerUnit;
            s.piv = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.name = texture.name;
            return s;
        }
        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return r; } }
        public Rect textureRect { get { return r; } }
        public Vector2 pivot { get { return piv; } }
        public float pixelsPerUnit { get { return ppu; } }
        public Bounds bounds
        {
            get
            {
                Vector2 size = r.size / ppu;
                Vector2 c = (r.size * 0.5f - piv) / ppu;
                return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(size.x, size.y, 0.2f));
            }
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        Shader() { }
        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s)) { s = new Shader(); s.name = name; found[name] = s; }
            return s;
        }
        public static int PropertyToID(string name)
        {
            lock (ids) { int id; if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1; return id; }
        }
        internal static string IDToName(int id) { lock (ids) return ids.FirstOrDefault(kv => kv.Value == id).Key ?? ""; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        T Get<T>(string n, T dflt) { object v; return props.TryGetValue(n, out v) && v is T ? (T)v : dflt; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(Shader.IDToName(id), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int id) { return GetFloat(Shader.IDToName(id)); }
        public void SetColor(string name, Color value) { props[name] = value; }
        public void SetColor(int id, Color value) { SetColor(Shader.IDToName(id), value); }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetTexture(int id, Texture value) { SetTexture(Shader.IDToName(id), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Mesh() { }
        // setting the vertices recomputes the bounds, as Unity does
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value ?? new Vector3[0]; RecalculateBounds(); } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public void Clear() { verts = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; bounds = new Bounds(); }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m;
        public Mesh sharedMesh { get; set; }
        // like Unity: reading mesh gives this filter its own copy of the shared mesh
        public Mesh mesh
        {
            get
            {
                if (m == null)
                {
                    m = new Mesh();
                    if (sharedMesh != null) { m.vertices = sharedMesh.vertices; m.normals = sharedMesh.normals; m.uv = sharedMesh.uv; m.triangles = sharedMesh.triangles; }
                    sharedMesh = m;
                }
                return m;
            }
            set { m = value; sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        Material[] own;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { sharedMaterials = new[] { value }; } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value ?? new Material[0]; own = null; } }
        // Like Unity: reading material(s) gives this renderer its own copies.
        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; own = (Material[])shared.Clone(); }
        }
        public Material[] materials
        {
            get
            {
                if (own == null) { own = shared.Select(m => m == null ? null : new Material(m)).ToArray(); shared = (Material[])own.Clone(); }
                return (Material[])own.Clone();
            }
            set { sharedMaterials = value; own = (Material[])shared.Clone(); }
        }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        // in the view of an active camera that draws its layer
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                foreach (var cam in Camera.allCameras.Where(c => (c.cullingMask & (1 << gameObject.layer)) != 0))
                {
                    Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
                    for (int i = 0; i < 8; i++)
                    {
                        Vector3 v = cam.WorldToViewportPoint(b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
                        lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v);
                    }
                    if (hi.x >= 0f && lo.x <= 1f && hi.y >= 0f && lo.y <= 1f && hi.z >= cam.nearClipPlane && lo.z <= cam.farClipPlane) return true;
                }
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var f = GetComponent<MeshFilter>();
                if (f == null || f.sharedMesh == null) return base.bounds;
                Bounds lb = f.sharedMesh.bounds;
                return new Bounds(transform.TransformPoint(lb.center), Vector3.Scale(lb.size, transform.lossyScale));
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        // as in Unity, a new sprite renderer draws with the default sprite material
        public SpriteRenderer() { sharedMaterial = new Material(Shader.Find("Sprites/Default")); }
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Bounds lb = sprite.bounds;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(lb.center), new Vector3(Math.Abs(lb.size.x * s.x), Math.Abs(lb.size.y * s.y), Math.Abs(lb.size.z * s.z)));
            }
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray(); } }

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect
        {
            get { float tw = targetTexture != null ? targetTexture.width : Screen.width, th = targetTexture != null ? targetTexture.height : Screen.height; return new Rect(rect.x * tw, rect.y * th, rect.width * tw, rect.height * th); }
        }
        public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

        // Draws nothing: clears its target texture as the clear flags say.
        public void Render()
        {
            if (targetTexture == null || (clearFlags != CameraClearFlags.SolidColor && clearFlags != CameraClearFlags.Skybox)) return;
            Color32 c = backgroundColor;
            var p = targetTexture.Pixels;
            for (int i = 0; i < p.Length; i++) p[i] = c;
        }

        // half extents of the view at distance z in front of the camera
        Vector2 HalfSize(float z)
        {
            float hh = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector2(hh * aspect, hh);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 half = HalfSize(v.z);
            Vector3 local = new Vector3((v.x * 2f - 1f) * half.x, (v.y * 2f - 1f) * half.y, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 half = HalfSize(local.z);
            if (half.x == 0f || half.y == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / half.x + 1f) / 2f, (local.y / half.y + 1f) / 2f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { Rect pr = pixelRect; return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect pr = pixelRect; return new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 v = ScreenToViewportPoint(s);
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
    }

    // Components that only draw, named by the game's component cache; nothing is drawn here.
    public sealed class SkinnedMeshRenderer : Renderer { }
    public sealed class LineRenderer : Renderer { }
    public sealed class TrailRenderer : Renderer { }
    public sealed class Light : Behaviour { }
    public sealed class Projector : Behaviour { }
    public sealed class Skybox : Behaviour { public Material material { get; set; } }
    public sealed class LensFlare : Behaviour { }
    public sealed class LODGroup : Component { }
    public sealed class LightProbeGroup : Behaviour { }
    public sealed class OcclusionArea : Component { }
    public sealed class OcclusionPortal : Component { }
    public class GUIElement : Behaviour { }
    public sealed class GUITexture : GUIElement { }
    public sealed class GUIText : GUIElement { }
    public sealed class GUILayer : Behaviour { }
    public sealed class Terrain : Behaviour { }
    public sealed class Tree : Component { }
    public sealed class Skeleton : Component { }

    // PNG and (DC-only) JPEG writing, PNG reading, image size reading.
    static class ImageCodec
    {
        static readonly uint[] crcTable = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        static void Chunk(BinaryWriter bw, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            WriteBE(bw, data.Length); bw.Write(t); bw.Write(data);
            uint c = 0xFFFFFFFFu;
            foreach (byte b in t.Concat(data)) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            WriteBE(bw, (int)(c ^ 0xFFFFFFFFu));
        }
        static void WriteBE(BinaryWriter bw, int v) { bw.Write((byte)(v >> 24)); bw.Write((byte)(v >> 16)); bw.Write((byte)(v >> 8)); bw.Write((byte)v); }
        static int ReadBE(byte[] d, int o) { return d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3]; }

        public static byte[] EncodePng(int w, int h, Color32[] px)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = h - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; z.WriteByte(c.r); z.WriteByte(c.g); z.WriteByte(c.b); z.WriteByte(c.a); }
                }
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream(); var hw = new BinaryWriter(ihdr);
            WriteBE(hw, w); WriteBE(hw, h); hw.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(bw, "IHDR", ihdr.ToArray());
            Chunk(bw, "IDAT", raw.ToArray());
            Chunk(bw, "IEND", new byte[0]);
            return ms.ToArray();
        }

        public static bool Load(Texture2D tex, byte[] d)
        {
            if (d == null || d.Length < 24) return false;
            if (d[0] == 137 && d[1] == 80 && d[2] == 78 && d[3] == 71) return LoadPng(tex, d);
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                for (int i = 2; i + 9 < d.Length;)
                {
                    if (d[i] != 0xFF) return false;
                    int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        tex.Resize(d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6]);
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        static bool LoadPng(Texture2D tex, byte[] d)
        {
            int w = ReadBE(d, 16), h = ReadBE(d, 20), depth = d[24], type = d[25], interlace = d[28];
            var idat = new MemoryStream();
            byte[] palette = null, trns = null;
            for (int o = 8; o + 8 <= d.Length;)
            {
                int len = ReadBE(d, o); string t = System.Text.Encoding.ASCII.GetString(d, o + 4, 4);
                if (t == "IDAT") idat.Write(d, o + 8, len);
                else if (t == "PLTE") palette = d.Skip(o + 8).Take(len).ToArray();
                else if (t == "tRNS") trns = d.Skip(o + 8).Take(len).ToArray();
                else if (t == "IEND") break;
                o += 12 + len;
            }
            tex.Resize(w, h);
            int ch = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : 4;
            if (depth != 8 || interlace != 0) return true; // size only
            int bpp = ch, stride = w * ch;
            idat.Position = 0;
            byte[] data;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) { var o = new MemoryStream(); z.CopyTo(o); data = o.ToArray(); }
            byte[] prev = new byte[stride], cur = new byte[stride];
            var px = tex.Pixels;
            for (int y = 0, p = 0; y < h && p + 1 + stride <= data.Length; y++, p += 1 + stride)
            {
                int f = data[p];
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= bpp ? cur[x - bpp] : 0, b = prev[x], c = x >= bpp ? prev[x - bpp] : 0, v = data[p + 1 + x];
                    switch (f)
                    {
                        case 1: v += a; break;
                        case 2: v += b; break;
                        case 3: v += (a + b) / 2; break;
                        case 4: { int pp = a + b - c, pa = Math.Abs(pp - a), pb = Math.Abs(pp - b), pc = Math.Abs(pp - c); v += pa <= pb && pa <= pc ? a : pb <= pc ? b : c; break; }
                    }
                    cur[x] = (byte)v;
                }
                for (int x = 0; x < w; x++)
                {
                    int i = x * ch; Color32 c;
                    switch (type)
                    {
                        case 0: c = new Color32(cur[i], cur[i], cur[i], 255); break;
                        case 2: c = new Color32(cur[i], cur[i + 1], cur[i + 2], 255); break;
                        case 3: { int k = cur[i]; c = new Color32(palette[k * 3], palette[k * 3 + 1], palette[k * 3 + 2], trns != null && k < trns.Length ? trns[k] : (byte)255); break; }
                        case 4: c = new Color32(cur[i], cur[i], cur[i], cur[i + 1]); break;
                        default: c = new Color32(cur[i], cur[i + 1], cur[i + 2], cur[i + 3]); break;
                    }
                    px[(h - 1 - y) * w + x] = c;
                }
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }

        // Baseline JPEG keeping each 8x8 block's mean colour (DC terms only), Y/Cb/Cr at full resolution.
        public static byte[] EncodeJpg(int w, int h, Color32[] px)
        {
            var ms = new MemoryStream();
            Action<byte[]> put = b => ms.Write(b, 0, b.Length);
            put(new byte[] { 0xFF, 0xD8 });
            var dqt = new List<byte> { 0xFF, 0xDB, 0, 67, 0 }; dqt.AddRange(Enumerable.Repeat((byte)8, 64)); put(dqt.ToArray());
            put(new byte[] { 0xFF, 0xC0, 0, 17, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 3, 1, 0x11, 0, 2, 0x11, 0, 3, 0x11, 0 });
            // DC table: categories 0..11 with the standard luminance code lengths; AC table: only EOB (code "0").
            byte[] dcCounts = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
            var dht = new List<byte> { 0xFF, 0xC4, 0, 0, 0x00 }; dht.AddRange(dcCounts); dht.AddRange(Enumerable.Range(0, 12).Select(i => (byte)i));
            dht.Add(0x10); dht.Add(1); dht.AddRange(new byte[15]); dht.Add(0x00);
            int dl = dht.Count - 2; dht[2] = (byte)(dl >> 8); dht[3] = (byte)dl; put(dht.ToArray());
            put(new byte[] { 0xFF, 0xDA, 0, 12, 3, 1, 0x00, 2, 0x00, 3, 0x00, 0, 63, 0 });
            // canonical DC codes
            int[] dcCode = new int[12], dcLen = new int[12]; int code = 0, k = 0;
            for (int l = 1; l <= 16; l++) { for (int n = 0; n < dcCounts[l - 1]; n++) { dcCode[k] = code++; dcLen[k++] = l; } code <<= 1; }
            int acc = 0, nbits = 0;
            Action<int, int> bits = (v, n) =>
            {
                for (int i = n - 1; i >= 0; i--)
                {
                    acc = acc << 1 | (v >> i & 1);
                    if (++nbits == 8) { ms.WriteByte((byte)acc); if (acc == 0xFF) ms.WriteByte(0); acc = 0; nbits = 0; }
                }
            };
            int[] pred = new int[3];
            for (int by = 0; by < (h + 7) / 8; by++)
                for (int bx = 0; bx < (w + 7) / 8; bx++)
                {
                    double[] sum = new double[3]; int cnt = 0;
                    for (int y = by * 8; y < Math.Min(h, by * 8 + 8); y++)
                        for (int x = bx * 8; x < Math.Min(w, bx * 8 + 8); x++)
                        {
                            Color32 c = px[(h - 1 - y) * w + x]; cnt++;
                            sum[0] += 0.299 * c.r + 0.587 * c.g + 0.114 * c.b;
                            sum[1] += -0.1687 * c.r - 0.3313 * c.g + 0.5 * c.b + 128;
                            sum[2] += 0.5 * c.r - 0.4187 * c.g - 0.0813 * c.b + 128;
                        }
                    for (int comp = 0; comp < 3; comp++)
                    {
                        // DC = 8 * (mean - 128), quantised by 8
                        int dc = (int)Math.Round(sum[comp] / Math.Max(cnt, 1) - 128), diff = dc - pred[comp]; pred[comp] = dc;
                        int mag = Math.Abs(diff), cat = 0; while (mag >> cat != 0) cat++;
                        bits(dcCode[cat], dcLen[cat]);
                        if (cat > 0) bits(diff > 0 ? diff : diff + (1 << cat) - 1, cat);
                        bits(0, 1); // EOB
                    }
                }
            if (nbits > 0) bits(0x7F, 8 - nbits);
            put(new byte[] { 0xFF, 0xD9 });
            return ms.ToArray();
        }
    }
}
