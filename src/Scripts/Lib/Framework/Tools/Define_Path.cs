using UnityEngine;

namespace UnityFramework
{
    public static class Define_Path
    {
        /// <summary>
        /// 网络图片缓存目录（以/结尾）
        /// </summary>
        public static string NetPicSavePath
        {
            get { return Application.persistentDataPath + "/NetPic/"; }
        }

        /// <summary>
        /// 安装包下载目录
        /// </summary>
        public static string ApkPath
        {
            get { return Application.persistentDataPath + "/Apk"; }
        }
    }
}
