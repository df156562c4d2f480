/*
 * Texture helpers for making sprites, reading pixels back to the CPU, compositing layers and
 * rescaling on the GPU. RenderTextureToTexture2D and RescaleTexture both rely on ReadPixels
 * copying from the currently active render target.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Brarator.Unity.Utilities {
    public static class FileHelper {
        public enum ImageFilterMode {
            Nearest = 0,
            Biliner = 1,
            Average = 2,
        }

        public static Sprite CreateSprite(Texture2D texture) {
            // The sprite covers the whole texture with a centred pivot; the wrap mode change
            // applies to the passed texture itself.
            var stream = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            stream.texture.wrapMode = TextureWrapMode.Repeat;

            return stream;
        }

        public static Texture2D RenderTextureToTexture2D(RenderTexture rTex) {
            // Remember old active texture
            var oldRt = RenderTexture.active;

            // Copy contents of RenderTexture
            var tex = new Texture2D(rTex.width, rTex.height);
            // ReadPixels reads from RenderTexture.active, so the source is made active and the
            // previous one is restored afterwards.
            RenderTexture.active = rTex;
            tex.ReadPixels(new Rect(0f, 0f, rTex.width, rTex.height), 0, 0);
            tex.Apply();

            // Reset active texture
            RenderTexture.active = oldRt;

            return tex;
        }

        public static Texture2D MergeTextures(Texture2D background, Texture2D middle, Texture2D top, bool isTransparent) {
            if (background == null) {
                throw new ArgumentNullException("background");
            }

            if (middle == null) {
                throw new ArgumentNullException("middle");
            }

            if (top == null) {
                throw new ArgumentNullException("top");
            }

            var width = background.width;
            var height = background.height;
            // Pixel arrays are combined index by index, so all three textures must share
            // dimensions; GetPixels also needs readable textures.
            if (middle.width != width || middle.height != height || top.width != width || top.height != height) {
                throw new Exception("Width and Height of all textures must be exactly the same!");
            }

            var bColors = background.GetPixels();
            var mColors = middle.GetPixels();
            var tColors = top.GetPixels();
            var bLength = bColors.Length;
            var comboColors = new Color[bLength];
            for (var i = 0; i < bLength; i++) {
                var bot = bColors[i];
                var mid = mColors[i];
                var top1 = tColors[i];

                // Standard "over" compositing: middle over background, then top over that.
                // Example: opaque red under half-transparent blue gives outA 0.5 + 0.5 * 1 = 1 and
                // colour (0.5, 0, 0.5); a top pixel with alpha 0 leaves that unchanged.
                var alpha = mid.a;
                var alphaInv = 1 - mid.a;
                var outA = alpha + alphaInv * bot.a;
                // A combined alpha of zero yields clear instead of dividing by zero.
                var outC = outA > 0f ? (mid * alpha + bot * bot.a * alphaInv) / outA : Color.clear;
                outC.a = outA;

                alpha = top1.a;
                alphaInv = 1 - top1.a;
                outA = alpha + alphaInv * outC.a;
                outC = outA > 0f ? (top1 * alpha + outC * outC.a * alphaInv) / outA : Color.clear;
                outC.a = outA;

                comboColors[i] = outC;
            }

            // RGB24 drops the alpha channel for opaque output; no mipmaps are created.
            var format = isTransparent ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            var overlayText = new Texture2D(width, height, format, false);
            overlayText.SetPixels(comboColors);
            overlayText.Apply();
            return overlayText;
        }

        public static void RescaleTexture(Texture2D tex, int width, int height, FilterMode mode) {
            var rect = new Rect(0, 0, width, height);
            // GpuScale draws the source at the new size into a render target and leaves it set;
            // ReadPixels below copies from the active target.
            GpuScale(tex, width, height, mode);

            // Update new texture
            tex.Resize(width, height);
            tex.ReadPixels(rect, 0, 0, true);
            tex.Apply(true);
        }

        // Create a scaled render texture, then render to it to scale.
        private static void GpuScale(Texture2D src, int width, int height, FilterMode fmode) {
            // We need the source texture in VRAM because we render with it
            src.filterMode = fmode;
            // Uploads the pixels and mipmaps, since drawing samples the GPU copy.
            src.Apply(true);

            // Create a temporary RenderTexture of the target size
            var rtt = RenderTexture.GetTemporary(width, height, 32);

            // Set the current RenderTexture to the temporary one we created
            Graphics.SetRenderTarget(rtt);

            // Reset GL
            GL.LoadPixelMatrix(0f, 1f, 1f, 0f);
            // LoadPixelMatrix above maps the target to a unit square with Y flipped, so
            // Rect(0,0,1,1) below covers it fully; the clear to transparent black removes old
            // contents.
            GL.Clear(true, true, new Color(0f, 0f, 0f, 0f));

            // Blit the pixels on texture to the RenderTexture
            Graphics.DrawTexture(new Rect(0f, 0f, 1f, 1f), src);

            // Release the temporary RenderTexture
            RenderTexture.ReleaseTemporary(rtt);
        }
    }
}
