using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// AssetBundle资源加载与释放，同一包被多个AssetItem使用时共用
    /// </summary>
    public class ResourcesManager : MonoSingleton<ResourcesManager>, ISingleton
    {
        private class BundleRef
        {
            public AssetBundle Bundle;
            public int Count;
        }

        private readonly Dictionary<string, BundleRef> _bundles = new Dictionary<string, BundleRef>();
        private readonly Dictionary<AssetItem, string> _holding = new Dictionary<AssetItem, string>();

        public void OnSingletonInit()
        {
        }

        public void Load(AssetItem item)
        {
            if (item == null)
            {
                return;
            }
            item.AssetStage = EASSETSTAGE.wait;
            StartCoroutine(LoadAsync(item));
        }

        public void UnLoad(AssetItem item)
        {
            if (item == null)
            {
                return;
            }
            item.AssetObjectDic.Clear();
            item.AssetStage = EASSETSTAGE.init;

            string bundleName;
            if (!_holding.TryGetValue(item, out bundleName))
            {
                return;
            }
            _holding.Remove(item);
            BundleRef bundleRef;
            if (_bundles.TryGetValue(bundleName, out bundleRef))
            {
                bundleRef.Count--;
                if (bundleRef.Count <= 0)
                {
                    bundleRef.Bundle.Unload(false);
                    _bundles.Remove(bundleName);
                }
            }
        }

        private IEnumerator LoadAsync(AssetItem item)
        {
            yield return null;
            if (item.AssetStage != EASSETSTAGE.wait)
            {
                yield break;
            }
            item.AssetStage = EASSETSTAGE.loading;

            AssetBundle bundle = GetBundle(item);
            if (bundle == null)
            {
                Debug.LogError("AssetBundle load failed: " + item.AssetBundleName);
                item.AssetStage = EASSETSTAGE.fail;
            }
            else
            {
                item.AssetObjectDic.Clear();
                bool allFound = true;
                for (int i = 0; i < item.AssetNameList.Count; i++)
                {
                    string name = item.AssetNameList[i];
                    Object asset = bundle.LoadAsset(name);
                    if (asset == null)
                    {
                        Debug.LogError("Asset " + name + " not in bundle " + item.AssetBundleName);
                        allFound = false;
                        continue;
                    }
                    item.AssetObjectDic[name] = asset;
                }
                item.AssetStage = allFound ? EASSETSTAGE.success : EASSETSTAGE.fail;
            }

            if (item.FinishCallBack != null)
            {
                item.FinishCallBack(item);
            }
        }

        private AssetBundle GetBundle(AssetItem item)
        {
            string name = item.AssetBundleName;
            if (_holding.ContainsKey(item))
            {
                return _bundles[_holding[item]].Bundle;
            }

            BundleRef bundleRef;
            if (!_bundles.TryGetValue(name, out bundleRef))
            {
                string path = Application.streamingAssetsPath + "/" + name + ".json";
                string hotPath = Application.persistentDataPath + "/" + name + ".json";
                if (item.HotUpdate && File.Exists(hotPath))
                {
                    path = hotPath;
                }
                AssetBundle bundle = AssetBundle.LoadFromFile(path);
                if (bundle == null)
                {
                    return null;
                }
                bundleRef = new BundleRef();
                bundleRef.Bundle = bundle;
                _bundles.Add(name, bundleRef);
            }
            bundleRef.Count++;
            _holding[item] = name;
            return bundleRef.Bundle;
        }
    }
}
