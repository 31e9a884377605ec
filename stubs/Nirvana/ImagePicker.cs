// Stand-in for the Nirvana framework's ImagePicker, the phone's photo library and camera (a device).
using System;
using System.IO;
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// The picture the user picks is the image file named by the environment variable
    /// IMAGE_PICKER_FILE (the same for photo library and camera); unset or missing means the user
    /// cancelled, and the callback is not called. The callback gets, at once, path1: the picture
    /// scaled to a square of pickSize * scaleSize pixels, saved as ImagePicker.png in the temp
    /// folder; path2: the original file.
    /// </summary>
    public static class ImagePicker
    {
        public static void PickFromPhoto(int pickSize, int scaleSize, Action<string, string> callback)
        {
            Pick(pickSize * scaleSize, callback);
        }

        public static void PickFromCamera(int pickSize, int scaleSize, Action<string, string> callback)
        {
            Pick(pickSize * scaleSize, callback);
        }

        private static void Pick(int size, Action<string, string> callback)
        {
            string file = Environment.GetEnvironmentVariable("IMAGE_PICKER_FILE");
            if (!File.Exists(file))
            {
                return;
            }
            Texture2D source = new Texture2D(2, 2);
            source.LoadImage(File.ReadAllBytes(file));
            source.wrapMode = TextureWrapMode.Clamp;
            Texture2D picked = new Texture2D(size, size);
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    picked.SetPixel(x, y, source.GetPixelBilinear((x + 0.5f) / size, (y + 0.5f) / size));
                }
            }
            string path = Path.Combine(Path.GetTempPath(), "ImagePicker.png");
            File.WriteAllBytes(path, picked.EncodeToPNG());
            callback(path, file);
        }
    }
}
