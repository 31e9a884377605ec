// Stand-in for the Nirvana framework's AssetID: an asset named by its bundle and asset name.
namespace Nirvana
{
    public struct AssetID
    {
        public string BundleName;
        public string AssetName;

        public AssetID(string bundleName, string assetName)
        {
            BundleName = bundleName;
            AssetName = assetName;
        }

        public override string ToString() { return BundleName + ":" + AssetName; }
    }
}
