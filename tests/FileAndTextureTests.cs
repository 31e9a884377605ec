/*
 * Exercises file helpers, a photo picker and texture utilities against real files in per-test
 * temporary folders. The picker is fed through the IMAGE_PICKER_FILE environment variable, which
 * names the file it returns; clearing the variable leaves a camera request unanswered. Textures
 * are compared channel by channel after PNG round trips, circle cuts and bilinear scaling.
 */
using System;
using System.IO;
using CALNORIX;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>FileToolToLua, SelectImage2 and TextureTool.</summary>
    public class FileAndTextureTests
    {
        /// <summary>
        /// Creates a unique folder under the temp path, named by a GUID in 'N' format (32 hex
        /// digits, no hyphens), so runs do not collide. Each test deletes its own root at the end.
        /// </summary>
        static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            return root;
        }

        /// <summary>
        /// Compares the RGBA channels after rounding both values to 4 decimal places. The colours
        /// used are 0, 0.2, 0.4, 0.6 and 1, which are multiples of 1/255 (51, 102 and 153 out of
        /// 255), so they survive 8-bit PNG storage unchanged at that precision.
        /// </summary>
        static void Same(Color e, Color a)
        {
            Assert.Equal(e.r, a.r, 4);
            Assert.Equal(e.g, a.g, 4);
            Assert.Equal(e.b, a.b, 4);
            Assert.Equal(e.a, a.a, 4);
        }

        [Fact]
        public void FileToolToLuaWritesReadsMovesRemovesAndDeletesFolder()
        {
            string root = NewRoot();
            string src = Path.Combine(root, "a.bin"), dst = Path.Combine(root, "b.bin");
            // Includes 0 and 255 to show that boundary byte values pass through unaltered.
            byte[] data = { 0, 1, 2, 255, 0, 9 };
            FileToolToLua.WriteFile(src, data);
            Assert.Equal(data, FileToolToLua.ReadFile(src));
            Assert.True(FileToolToLua.IsExitFile(src));
            FileToolToLua.MoveFile(src, dst);
            Assert.False(FileToolToLua.IsExitFile(src));
            Assert.Equal(data, FileToolToLua.ReadFile(dst));
            FileToolToLua.RemoveFile(dst);
            Assert.False(FileToolToLua.IsExitFile(dst));

            string folder = Path.Combine(root, "f");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            FileToolToLua.WriteFile(Path.Combine(folder, "x.txt"), data);
            FileToolToLua.WriteFile(Path.Combine(folder, "sub", "y.txt"), data);
            // DeleteFloder removes a folder that holds files and a non-empty subfolder.
            FileToolToLua.DeleteFloder(folder);
            Assert.False(Directory.Exists(folder));
            Directory.Delete(root, true);
        }

        [Fact]
        public void SelectImage2PicksOnceAndSavesAndLoadsTextures()
        {
            string root = NewRoot();
            Texture2D tex = new Texture2D(2, 2);
            tex.SetPixel(0, 0, new Color(1, 0, 0, 1));
            tex.SetPixel(1, 0, new Color(0, 1, 0, 0.2f));
            tex.SetPixel(0, 1, new Color(0, 0, 1, 1));
            tex.SetPixel(1, 1, new Color(0.6f, 0.4f, 0, 0));
            string photo = Path.Combine(root, "photo.png");
            File.WriteAllBytes(photo, tex.EncodeToPNG());
            Environment.SetEnvironmentVariable("IMAGE_PICKER_FILE", photo);
            int calls = 0;
            string got = null;
            // This callback runs once with the picked path.
            SelectImage2.SelectPhoto(4, 1, p => { calls++; got = p; });
            // A call with no callback must complete without error.
            SelectImage2.SelectPhoto(4, 1);
            SelectImage2.StringFun retry = p => calls++;
            SelectImage2.SelectPhoto(4, 1, p =>
            {
                // A retry that the camera has not answered when this callback returns.
                Environment.SetEnvironmentVariable("IMAGE_PICKER_FILE", null);
                SelectImage2.SelectFromCamera(4, 1, retry);
            });
            // The retry registered inside the first callback stays as the pending m_fun after that
            // callback returns, and it has not run, so calls is still 1.
            Assert.Same(retry, SelectImage2.m_fun);
            Assert.Equal(1, calls);
            Assert.True(File.Exists(got));
            File.Delete(got);

            // Two directory levels are missing here, and SaveTexture creates them.
            string saved = Path.Combine(root, "new", "deeper", "t.png");
            SelectImage2.SaveTexture(tex, saved);
            Texture2D back = SelectImage2.GetTexture(saved);
            Assert.Equal(2, back.width);
            Assert.Equal(2, back.height);
            for (int y = 0; y < 2; y++)
            {
                for (int x = 0; x < 2; x++)
                {
                    // Pixel (1, 1) has alpha 0 yet keeps its colour channels, and (1, 0) keeps
                    // alpha 0.2.
                    Same(tex.GetPixel(x, y), back.GetPixel(x, y));
                }
            }
            // A missing file gives null rather than an exception.
            Assert.Null(SelectImage2.GetTexture(Path.Combine(root, "missing.png")));
            Directory.Delete(root, true);
        }

        [Fact]
        public void TextureToolCutsCircleAndScalesBilinear()
        {
            Color c = new Color(0.2f, 0.4f, 0.6f, 1);
            Texture2D src = new Texture2D(4, 4);
            for (int y = 0; y < 4; y++)
            {
                for (int x = 0; x < 4; x++)
                {
                    src.SetPixel(x, y, c);
                }
            }
            Texture2D cut = TextureTool.CutTexture(src);
            Texture2D square = TextureTool.CutTexture(src, 2);
            int outside = 0;
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Pixel (j, i) is sampled at its centre ((j + 0.5) / 4, (i + 0.5) / 4).
                    float dx = (j + 0.5f) / 4 - 0.5f, dy = (i + 0.5f) / 4 - 0.5f;
                    // Corner pixels have |dx| = |dy| = 0.375, so 0.28125 > 0.25 and they are cut.
                    // An edge pixel such as (0.375, 0.125) gives 0.15625 and stays. Exactly 4
                    // pixels are therefore outside.
                    bool cutOff = dx * dx + dy * dy > 0.25f;
                    outside += cutOff ? 1 : 0;
                    Same(new Color(c.r, c.g, c.b, cutOff ? 0 : 1), cut.GetPixel(j, i));
                    // With second argument 2, every pixel keeps c unchanged.
                    Same(c, square.GetPixel(j, i));
                }
            }
            Assert.Equal(4, outside);

            // 2x2 to 4x4: pixel (j, i) samples u = j / 4, i.e. texel coordinate j / 2 - 0.5, so
            // odd j hits texel (j - 1) / 2, j = 2 lies halfway between texels 0 and 1, and j = 0
            // halfway between texel -1 (wrapped to 1) and 0.
            Color a = new Color(1, 0, 0, 1), b = new Color(0, 1, 0, 1);
            Color cc = new Color(0, 0, 1, 1), d = new Color(1, 1, 1, 0);
            Texture2D small = new Texture2D(2, 2);
            small.SetPixel(0, 0, a);
            small.SetPixel(1, 0, b);
            small.SetPixel(0, 1, cc);
            small.SetPixel(1, 1, d);
            Texture2D big = TextureTool.ScaleTexture(small, 4, 4);
            Assert.Equal(4, big.width);
            Assert.Equal(4, big.height);
            Same(a, big.GetPixel(1, 1));
            Same(d, big.GetPixel(3, 3));
            // Pixel (2, 1) lies on texel row 0, halfway between a and b.
            Same(new Color(0.5f, 0.5f, 0, 1), big.GetPixel(2, 1));
            Same(new Color(0.5f, 0.5f, 0, 1), big.GetPixel(0, 1));
            // Pixel (1, 2) lies on texel column 0, halfway between the rows, so it averages a and
            // cc.
            Same(new Color(0.5f, 0, 0.5f, 1), big.GetPixel(1, 2));
            // Pixel (0, 0) wraps on both axes and averages all four texels: r = (1+0+0+1)/4 = 0.5,
            // and g and b likewise, while a = (1+1+1+0)/4 = 0.75.
            Same(new Color(0.5f, 0.5f, 0.5f, 0.75f), big.GetPixel(0, 0));
        }
    }
}
