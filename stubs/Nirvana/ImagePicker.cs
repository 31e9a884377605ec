// Stand-in for the Nirvana framework's ImagePicker (TODO: helper fills in).
using System;

namespace Nirvana
{
    public static class ImagePicker
    {
        public static void PickFromPhoto(int pickSize, int scaleSize, Action<string, string> callback) { }
        public static void PickFromCamera(int pickSize, int scaleSize, Action<string, string> callback) { }
    }
}
