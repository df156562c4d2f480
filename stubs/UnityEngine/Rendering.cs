// Stand-in for Unity's graphics objects (Unity engine): Texture/Texture2D (pixels kept, PNG and JPEG encoding),
// RenderTexture, Sprite, Material, Shader, Renderers, Camera, Light, Canvas, lightmaps, GL, Graphics.
// Nothing is drawn: every object keeps the values set on it, and missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using BitMiracle.LibJpeg.Classic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Allocate(width, height);
        }

        private void Allocate(int w, int h)
        {
            width = Math.Max(1, w);
            height = Math.Max(1, h);
            _pixels = new Color[width * height];
        }

        public Color[] GetPixels()
        {
            return (Color[])_pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != _pixels.Length)
            {
                throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the texture.");
            }
            Array.Copy(colors, _pixels, colors.Length);
        }

        public bool Resize(int w, int h)
        {
            Allocate(w, h);
            return true;
        }

        /// <summary>Copies the active render texture's pixels (its clear colour: nothing is drawn) into this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var color = RenderTexture.active == null ? Color.black : RenderTexture.active.ClearColor;
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                {
                    _pixels[(destY + y) * width + destX + x] = color;
                }
            }
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public byte[] EncodeToPNG()
        {
            return PngImage.Encode(width, height, _pixels);
        }

        /// <summary>Writes a baseline JPEG image (BitMiracle.LibJpeg.NET), top row first, as the game's server reads it.</summary>
        public byte[] EncodeToJPG(int quality)
        {
            var output = new MemoryStream();
            var jpeg = new jpeg_compress_struct(new jpeg_error_mgr());
            jpeg.jpeg_stdio_dest(output);
            jpeg.Image_width = width;
            jpeg.Image_height = height;
            jpeg.Input_components = 3;
            jpeg.In_color_space = J_COLOR_SPACE.JCS_RGB;
            jpeg.jpeg_set_defaults();
            jpeg.jpeg_set_quality(quality, true);
            jpeg.jpeg_start_compress(true);
            var row = new[] { new byte[width * 3] };
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = _pixels[y * width + x];
                    row[0][x * 3] = c.r;
                    row[0][x * 3 + 1] = c.g;
                    row[0][x * 3 + 2] = c.b;
                }
                jpeg.jpeg_write_scanlines(row, 1);
            }
            jpeg.jpeg_finish_compress();
            return output.ToArray();
        }
    }

    // PNG writer (RGBA, 8 bits) and reader of the image size; the stand-in's textures are made from these.
    internal static class PngImage
    {
        private static readonly byte[] _signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] _crcTable;

        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Fastest, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            var png = new MemoryStream();
            png.Write(_signature, 0, _signature.Length);
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>A blank texture of the image's size, or null when the bytes are not a PNG image.</summary>
        public static Texture2D BlankOfSize(byte[] data)
        {
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(_signature))
            {
                return null;
            }
            int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return new Texture2D(w, h);
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBigEndian(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            var crcInput = new byte[4 + data.Length];
            Array.Copy(head, 4, crcInput, 0, 4);
            Array.Copy(data, 0, crcInput, 4, data.Length);
            var crc = new byte[4];
            WriteBigEndian(crc, 0, Crc32(crcInput));
            s.Write(crc, 0, 4);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data)
        {
            if (_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public class RenderTexture : Texture
    {
        internal Color ClearColor = Color.clear;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            DestroyImmediate(temp);
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            if (clearColor && RenderTexture.active != null)
            {
                RenderTexture.active.ClearColor = backgroundColor;
            }
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top)
        {
        }
    }

    public static class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt)
        {
            RenderTexture.active = rt;
        }

        public static void DrawTexture(Rect screenRect, Texture texture)
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture == null ? string.Empty : texture.name };
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        /// <summary>A property exists once it has been set (no shader source here says which it declares).</summary>
        public bool HasProperty(string propertyName) => _properties.ContainsKey(propertyName);

        public void SetColor(string propertyName, Color value) => _properties[propertyName] = value;

        public void SetFloat(string propertyName, float value) => _properties[propertyName] = value;

        public void SetTexture(string propertyName, Texture value) => _properties[propertyName] = value;
    }

    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;

        public int lightmapIndex { get; set; } = -1;

        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = (Material[])value.Clone(); }
        }

        public Material[] materials
        {
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { _materials = new[] { value }; }
        }

        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public float orthographicSize { get; set; } = 5f;

        public RenderTexture targetTexture { get; set; }

        /// <summary>Renders one frame into the target texture: nothing is drawn.</summary>
        public void Render()
        {
        }

        private static int pixelWidth => Screen.width;

        private static int pixelHeight => Screen.height;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.AllLive)
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (var c in go.Components)
                    {
                        if (c is Camera camera && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        // A perspective camera looking along its forward axis over the whole screen.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float aspectRatio = (float)pixelWidth / pixelHeight;
            float z = local.z == 0f ? 1e-5f : local.z;
            return new Vector3(0.5f + local.x / (z * tan * aspectRatio) / 2f, 0.5f + local.y / (z * tan) / 2f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float vx = position.x / pixelWidth * 2f - 1f;
            float vy = position.y / pixelHeight * 2f - 1f;
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            var direction = transform.rotation * new Vector3(vx * tan * pixelWidth / pixelHeight, vy * tan, 1f);
            return new Ray(transform.position, direction);
        }
    }

    public enum LightType
    {
        Spot,
        Directional,
        Point
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;

        public LightShadows shadows { get; set; }

        public float shadowStrength { get; set; } = 1f;

        public float shadowBias { get; set; } = 0.05f;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapLight { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class Terrain : Behaviour
    {
        public float basemapDistance { get; set; } = 1000f;

        public float detailObjectDensity { get; set; } = 1f;

        public float heightmapPixelError { get; set; } = 5f;

        public float treeBillboardDistance { get; set; } = 50f;

        public float treeCrossFadeLength { get; set; } = 5f;

        public int treeMaximumFullLODCount { get; set; } = 50;
    }

    public static class GUILayout
    {
        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        /// <summary>Nothing is drawn, so no button is ever clicked.</summary>
        public static bool Button(string text)
        {
            return false;
        }
    }
}
