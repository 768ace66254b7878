/*
 * Holds each loaded bundle under its name, plus an index from each asset name to the bundle
 * holding it, so LoadAsset needs only the asset name. Every bundle name in the index is a key of
 * the bundle table: deleting a bundle rebuilds the index, and clearing empties both.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelmeLix
{
    /// <summary>
    /// The loaded asset bundles by name, and which bundle holds each asset.
    /// </summary>
    public class ResourceManager
    {
        public static readonly ResourceManager Instance = new ResourceManager();

        private readonly Dictionary<string, AssetBundle> assetBundles = new Dictionary<string, AssetBundle>();
        private readonly Dictionary<string, string> assetsMap = new Dictionary<string, string>();

        public void AddAssetBundle(AssetBundle bundle)
        {
            assetBundles[bundle.name] = bundle;
            MapAssets(bundle);
        }

        private void MapAssets(AssetBundle bundle)
        {
            foreach (var assetName in bundle.GetAllAssetNames())
            {
                // When two bundles hold the same asset name, the one mapped last wins.
                assetsMap[assetName] = bundle.name;
            }
        }

        public void DeleteAssetBundle(string assetBundleName)
        {
            AssetBundle bundle;
            if (assetBundles.TryGetValue(assetBundleName, out bundle))
            {
                // Unload(false) frees the bundle but keeps assets already loaded from it.
                // Rebuilding the index afterwards lets an asset that the deleted bundle shadowed
                // point to a remaining bundle again.
                bundle.Unload(false);
                assetBundles.Remove(assetBundleName);
                InitAssetsMap();
            }
        }

        public void ClearAllAssetBundle()
        {
            foreach (var bundle in assetBundles.Values)
            {
                bundle.Unload(false);
            }
            assetBundles.Clear();
            assetsMap.Clear();
        }

        public void InitAssetsMap()
        {
            assetsMap.Clear();
            foreach (var bundle in assetBundles.Values)
            {
                MapAssets(bundle);
            }
        }

        /// <summary>
        /// The asset from whichever loaded bundle holds it, or null.
        /// </summary>
        public T LoadAsset<T>(string assetName) where T : Object
        {
            string bundleName;
            // Only the lookup key is lower-cased: "Assets/LuaScripts/A.lua.bytes" is searched as
            // "assets/luascripts/a.lua.bytes", while the bundle receives the name as given.
            if (!assetsMap.TryGetValue(assetName.ToLower(), out bundleName))
            {
                return null;
            }
            return assetBundles[bundleName].LoadAsset<T>(assetName);
        }
    }
}
