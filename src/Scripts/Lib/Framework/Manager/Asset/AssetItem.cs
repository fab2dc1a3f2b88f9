using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 一次资源加载：包名、要取的资源名、结果与回调
    /// </summary>
    public class AssetItem
    {
        public string AssetBundleName { get; private set; }
        public List<string> AssetNameList { get; private set; }
        public Dictionary<string, Object> AssetObjectDic { get; private set; }
        public EASSETSTAGE AssetStage { get; internal set; }

        internal bool HotUpdate { get; private set; }
        internal Callback<AssetItem> FinishCallBack { get; private set; }

        public AssetItem(string assetBundleName, params string[] assetNames)
        {
            AssetBundleName = assetBundleName;
            AssetNameList = new List<string>(assetNames);
            AssetObjectDic = new Dictionary<string, Object>();
            AssetStage = EASSETSTAGE.init;
        }

        /// <summary>
        /// 优先从热更新目录加载
        /// </summary>
        public AssetItem SetHotUpdate(bool hotUpdate = true)
        {
            HotUpdate = hotUpdate;
            return this;
        }

        public AssetItem SetFinishCallBack(Callback<AssetItem> callBack)
        {
            FinishCallBack = callBack;
            return this;
        }
    }
}
