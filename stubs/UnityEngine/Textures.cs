// Stand-in for the Unity engine's textures: Texture, Texture2D (pixels kept, PNG read and written for
// real) and RenderTexture (nothing is rendered into it, so reads from it give blank pixels).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGBFloat = 11 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class Texture : Object
    {
        internal int _width, _height;

        public int width { get { return _width; } }
        public int height { get { return _height; } }
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
        public float mipMapBias;
    }

    public sealed class Texture2D : Texture
    {
        Color32[] _pixels;
        bool _mipmap;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture dimensions must not be negative.");
            _width = width; _height = height;
            this.format = format;
            _mipmap = mipmap;
            _pixels = new Color32[width * height];
        }

        public int mipmapCount
        {
            get
            {
                if (!_mipmap) return 1;
                int n = 1;
                for (int s = Math.Max(_width, _height); s > 1; s >>= 1) n++;
                return n;
            }
        }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % _width) + _width) % _width;
                y = ((y % _height) + _height) % _height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, _width - 1);
                y = Mathf.Clamp(y, 0, _height - 1);
            }
            return y * _width + x;
        }

        public Color GetPixel(int x, int y) { return _pixels.Length == 0 ? Color.clear : (Color)_pixels[Index(x, y)]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= _width || y >= _height) return;
            _pixels[y * _width + x] = color;
        }

        public Color[] GetPixels() { return GetPixels(0); }

        public Color[] GetPixels(int miplevel)
        {
            var p = GetPixels32(miplevel);
            var list = new Color[p.Length];
            for (int i = 0; i < p.Length; i++) list[i] = p[i];
            return list;
        }

        public void SetPixels(Color[] colors) { SetPixels(colors, 0); }

        public void SetPixels(Color[] colors, int miplevel)
        {
            var p = new Color32[colors.Length];
            for (int i = 0; i < p.Length; i++) p[i] = colors[i];
            SetPixels32(p, miplevel);
        }

        /// <summary>Rows from the bottom up; a mip level above 0 is the pixels averaged down by 2 per level.</summary>
        public Color32[] GetPixels32(int miplevel = 0)
        {
            // Mip levels here are worked out from level 0 on each call by averaging blocks of 2 by
            // 2 pixels, even when the texture was made without mipmaps, so they always follow the
            // latest pixels; Unity instead returns the mip data it has stored, which Apply with
            // updateMipmaps or SetPixels on that level changes.
            var p = (Color32[])_pixels.Clone();
            int w = _width, h = _height;
            for (int level = 0; level < miplevel; level++)
            {
                int nw = Math.Max(1, w / 2), nh = Math.Max(1, h / 2);
                p = HalfSize(p, w, h, nw, nh);
                w = nw; h = nh;
            }
            return p;
        }

        static Color32[] HalfSize(Color32[] p, int w, int h, int nw, int nh)
        {
            var result = new Color32[nw * nh];
            for (int y = 0; y < nh; y++)
                for (int x = 0; x < nw; x++)
                {
                    int r = 0, g = 0, b = 0, a = 0, n = 0;
                    for (int dy = 0; dy < 2; dy++)
                        for (int dx = 0; dx < 2; dx++)
                        {
                            int sx = Math.Min(x * 2 + dx, w - 1), sy = Math.Min(y * 2 + dy, h - 1);
                            var c = p[sy * w + sx];
                            r += c.r; g += c.g; b += c.b; a += c.a; n++;
                        }
                    result[y * nw + x] = new Color32((byte)(r / n), (byte)(g / n), (byte)(b / n), (byte)(a / n));
                }
            return result;
        }

        public void SetPixels32(Color32[] colors, int miplevel = 0)
        {
            // Writes to any mip level above 0 are dropped in this stub, whereas Unity stores them;
            // because GetPixels32 rebuilds mips from level 0, a level set by hand never reads
            // back.
            if (miplevel != 0) return;
            if (colors == null || colors.Length < _pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels32: the array must hold width * height pixels.");
            Array.Copy(colors, _pixels, _pixels.Length);
        }

        /// <summary>
        /// Apply does nothing in this stub. Unity uploads the pixels to the GPU and, with
        /// updateMipmaps, recomputes the mip levels, while here mips are derived when they are
        /// read. makeNoLongerReadable is ignored, so the pixels stay readable where Unity would
        /// drop its CPU copy.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        /// <summary>Reads from RenderTexture.active or the screen; nothing is drawn there, so the pixels read are blank (clear).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    SetPixel(destX + x, destY + y, Color.clear);
        }

        public bool Resize(int width, int height) { return Resize(width, height, format, _mipmap); }

        /// <summary>Resizes to blank pixels, as Unity leaves them undefined.</summary>
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            if (width < 0 || height < 0) return false;
            _width = width; _height = height;
            this.format = format;
            _mipmap = hasMipMap;
            _pixels = new Color32[width * height];
            return true;
        }

        /// <summary>Loads a PNG (8-bit, not interlaced: decoded; others: its size, blank) or a JPEG (its size, blank).</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color32[] pixels;
            if (Png.Decode(data, out w, out h, out pixels)) format = TextureFormat.ARGB32;
            else if (Jpeg.Size(data, out w, out h)) { format = TextureFormat.RGB24; pixels = new Color32[w * h]; }
            else return false;
            _width = w; _height = h;
            _pixels = pixels;
            return true;
        }

        public byte[] EncodeToPNG() { return Png.Encode(_pixels, _width, _height); }

        internal override Object CloneAsset()
        {
            var copy = (Texture2D)base.CloneAsset();
            copy._pixels = (Color32[])_pixels.Clone();
            return copy;
        }
    }

    public sealed class RenderTexture : Texture
    {
        static RenderTexture _active;

        bool _created;

        public int depth;
        public RenderTextureFormat format;
        public int antiAliasing = 1;
        public bool useMipMap;
        public bool isPowerOfTwo;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            _width = width; _height = height;
            this.depth = depth;
            this.format = format;
        }

        public new int width { get { return _width; } set { _width = value; } }
        public new int height { get { return _height; } set { _height = value; } }

        /// <summary>The texture that rendering and ReadPixels use; null is the screen.</summary>
        public static RenderTexture active { get { return _active; } set { _active = value; } }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default,
            RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1)
        {
            // Unity hands out pooled textures and may return one released earlier; this stub
            // always makes a new one, and ReleaseTemporary only marks it not created instead of
            // returning it to a pool.
            return new RenderTexture(width, height, depthBuffer, format) { antiAliasing = antiAliasing, _created = true };
        }

        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp._created = false; }

        public bool Create() { _created = true; return true; }
        public void Release() { _created = false; }
        public bool IsCreated() { return _created; }

        internal static void ResetActive() { _active = null; }
    }

    // PNG: chunks with CRC-32, image data as zlib-deflated, filtered rows; the texture's bottom row is the image's last.
    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] _crcTable;

        static uint Crc(byte[] data, int start, int count)
        {
            if (_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                _crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++) crc = _crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteUInt(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

        static uint ReadUInt(byte[] d, int i) { return (uint)(d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]); }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            var chunk = new byte[4 + body.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 0);
            Array.Copy(body, 0, chunk, 4, body.Length);
            WriteUInt(s, (uint)body.Length);
            s.Write(chunk, 0, chunk.Length);
            WriteUInt(s, Crc(chunk, 0, chunk.Length));
        }

        public static byte[] Encode(Color32[] pixels, int w, int h)
        {
            var output = new MemoryStream();
            output.Write(Signature, 0, Signature.Length);
            var header = new MemoryStream();
            WriteUInt(header, (uint)w); WriteUInt(header, (uint)h);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            WriteChunk(output, "IHDR", header.ToArray());
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        var c = pixels[y * w + x];
                        row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            WriteChunk(output, "IDAT", raw.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        public static bool Decode(byte[] d, out int w, out int h, out Color32[] pixels)
        {
            w = h = 0; pixels = null;
            if (d == null || d.Length < 33) return false;
            for (int i = 0; i < 8; i++) if (d[i] != Signature[i]) return false;
            int depth = 0, type = 0, interlace = 0;
            byte[] palette = null, alpha = null;
            var idat = new MemoryStream();
            for (int pos = 8; pos + 8 <= d.Length;)
            {
                int len = (int)ReadUInt(d, pos);
                string chunk = Encoding.ASCII.GetString(d, pos + 4, 4);
                int body = pos + 8;
                if (len < 0 || body + len > d.Length) break;
                if (chunk == "IHDR") { w = (int)ReadUInt(d, body); h = (int)ReadUInt(d, body + 4); depth = d[body + 8]; type = d[body + 9]; interlace = d[body + 12]; }
                else if (chunk == "PLTE") { palette = new byte[len]; Array.Copy(d, body, palette, 0, len); }
                else if (chunk == "tRNS") { alpha = new byte[len]; Array.Copy(d, body, alpha, 0, len); }
                else if (chunk == "IDAT") idat.Write(d, body, len);
                else if (chunk == "IEND") break;
                pos = body + len + 4;
            }
            if (w <= 0 || h <= 0) return false;
            pixels = new Color32[w * h];
            int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (depth != 8 || interlace != 0 || channels == 0 || (type == 3 && palette == null)) return true;
            try
            {
                var raw = new MemoryStream();
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
                var data = raw.ToArray();
                int stride = w * channels;
                var prev = new byte[stride];
                var cur = new byte[stride];
                for (int row = 0; row < h; row++)
                {
                    int start = row * (stride + 1);
                    if (start + stride + 1 > data.Length) break;
                    int filter = data[start];
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                        int x = data[start + 1 + i];
                        switch (filter)
                        {
                            case 1: x += a; break;
                            case 2: x += b; break;
                            case 3: x += (a + b) / 2; break;
                            case 4: x += Paeth(a, b, c); break;
                        }
                        cur[i] = (byte)x;
                    }
                    int y = h - 1 - row;
                    for (int px = 0; px < w; px++)
                    {
                        int o = px * channels;
                        Color32 col;
                        switch (type)
                        {
                            case 0: col = new Color32(cur[o], cur[o], cur[o], 255); break;
                            case 2: col = new Color32(cur[o], cur[o + 1], cur[o + 2], 255); break;
                            case 3:
                                int k = cur[o] * 3;
                                col = k + 2 < palette.Length ? new Color32(palette[k], palette[k + 1], palette[k + 2], 255) : new Color32(0, 0, 0, 255);
                                if (alpha != null && cur[o] < alpha.Length) col.a = alpha[cur[o]];
                                break;
                            case 4: col = new Color32(cur[o], cur[o], cur[o], cur[o + 1]); break;
                            default: col = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]); break;
                        }
                        pixels[y * w + px] = col;
                    }
                    var t = prev; prev = cur; cur = t;
                }
            }
            catch (InvalidDataException) { }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }

    // JPEG: only the size, from the first start-of-frame marker.
    static class Jpeg
    {
        public static bool Size(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int pos = 2; pos + 9 < d.Length;)
            {
                if (d[pos] != 0xFF) { pos++; continue; }
                int marker = d[pos + 1];
                if (marker == 0xFF) { pos++; continue; }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { pos += 2; continue; }
                int len = d[pos + 2] << 8 | d[pos + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = d[pos + 5] << 8 | d[pos + 6];
                    w = d[pos + 7] << 8 | d[pos + 8];
                    return w > 0 && h > 0;
                }
                pos += 2 + len;
            }
            return false;
        }
    }
}
