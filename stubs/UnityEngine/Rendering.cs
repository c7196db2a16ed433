// Stand-in for the Unity engine's rendering types (UnityEngine): Camera, Renderer, SpriteRenderer, MeshRenderer, Material, Sprite, Texture2D, GUI.
// No renderer: these keep the state the scripts read; Texture2D.EncodeToPNG writes a valid blank PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect => pixelRect.width / pixelRect.height;
        /// <summary>
        /// If no enabled camera is tagged MainCamera, this stub falls back to any other enabled
        /// camera, while Unity's Camera.main gives null in that case.
        /// </summary>
        public static Camera main => Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled)
            .OrderBy(c => c.tag == "MainCamera" ? 0 : 1).FirstOrDefault();
        public static Camera[] allCameras => Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
        /// <summary>
        /// This stub always maps points as an orthographic camera would, while Unity cameras are
        /// perspective by default and then project through the field of view.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v) =>
            transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * orthographicSize * aspect, (v.y * 2f - 1f) * orthographicSize, v.z);
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((l.x / (orthographicSize * aspect) + 1f) / 2f, (l.y / orthographicSize + 1f) / 2f, l.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), transform.rotation * Vector3.forward);
    }

    public class Renderer : Component
    {
        Material mat, shared;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get => mat ??= shared != null ? new Material(shared) : new Material("Default"); set { mat = value; shared = value; } }
        public virtual Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.zero);
        public Bounds bounds
        {
            get
            {
                Bounds l = localBounds, w = new Bounds(transform.TransformPoint(l.center), Vector3.zero);
                for (int i = 0; i < 8; i++) w.Encapsulate(transform.TransformPoint(l.center + Vector3.Scale(l.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
                return w;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public override Bounds localBounds { get => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero); set { } }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
        /// <summary>
        /// This stub copies nothing, while Unity reads the screen pixels into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        public byte[] EncodeToPNG()
        {
            int ch = format == TextureFormat.RGB24 ? 3 : 4;
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var hdr = new byte[13];
            Be(hdr, 0, (uint)width); Be(hdr, 4, (uint)height); hdr[8] = 8; hdr[9] = (byte)(ch == 3 ? 2 : 6);
            Chunk(ms, "IHDR", hdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) { var row = new byte[1 + width * ch]; for (int y = 0; y < height; y++) zs.Write(row); }
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static void Be(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var b = new byte[4]; Be(b, 0, (uint)data.Length); s.Write(b); s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var x in body) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            Be(b, 0, ~crc); s.Write(b);
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public class GUISkin : Object { }

    public static class GUI
    {
        public static readonly List<(Rect rect, string text)> LastBoxes = new List<(Rect, string)>();
        public static GUISkin skin { get; set; } = new GUISkin { name = "Default" };
        /// <summary>
        /// This stub draws nothing and only records the rectangle and text, while Unity's GUI.Box
        /// draws a box during OnGUI.
        /// </summary>
        public static void Box(Rect position, string text) => LastBoxes.Add((position, text));
    }
}
