/*
 * Picks an image from the photo library or the camera through ImagePicker and passes the resulting
 * path to a stored callback. It also saves a texture as PNG and loads one back from disk. The
 * callback sits in the static m_fun, so only the most recent pick's callback is held.
 */
using UnityEngine;
using Nirvana;
using System.IO;
using WelveZo;

namespace CALNORIX
{
    public class SelectImage2
    {
        private static string m_path1;
        private static string m_path2;

        public delegate void StringFun(string path);

        public static StringFun m_fun;



        // 选择相册中图片 
        public static void SelectPhoto(int pickSize = 100, int scaleSize = 1, StringFun sf = null)
        {
            // The callback is stored before the picker starts, so it is in place when SavePath
            // runs; a null sf means no callback.
            m_fun = sf;
            ImagePicker.PickFromPhoto(pickSize, scaleSize, SavePath);
        }

        // 拍照
        public static void SelectFromCamera(int pickSize = 100, int scaleSize = 1, StringFun sf = null)
        {
            m_fun = sf;
            ImagePicker.PickFromCamera(pickSize, scaleSize, SavePath);
        }

        // 拿到图片保存路径
        static void SavePath(string path1, string path2)
        {
            m_path1 = path1;
            m_path2 = path2;
            if (m_fun != null)
            {
                // Cleared before the call so each callback fires once; a later pick with no
                // callback will not reach the old one, and a pick that the callback starts keeps
                // its own.
                StringFun fun = m_fun;
                m_fun = null;
                // Only path1 reaches the callback; path2 is kept in m_path2 and written to the
                // log.
                fun(path1);
            }
            Debug.LogError("图片路径：" + path1 + "  " + path2);

        }

        // 保存texture
        public static void SaveTexture(Texture2D tex, string path)
        {
            // Any missing parent folders are created first, so FileTool.WriteFile receives a path
            // whose directory exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var png = tex.EncodeToPNG();
            FileTool.WriteFile(png, path);
        }


        // 根据路径获取Texture2D
        public static Texture2D GetTexture(string path, int width = 100, int height = 100)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("文件不存在1！：" + path);
                return null;
            }
            var data = FileTool.ReadFile(path);
            // The width and height are only a starting size, because LoadImage resizes the texture
            // to the decoded image.
            var tex = new Texture2D(width, height);
            tex.LoadImage(data);
            return tex;
        }

    }
}
