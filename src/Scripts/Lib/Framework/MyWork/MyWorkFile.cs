using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 我的作品：图片存于 SavePath，作品名单存于 PlayerPrefs；
    /// 已保存到手机相册的作品名后带 ",1"
    /// </summary>
    public class MyWorkFile : Singleton<MyWorkFile>, ISingleton
    {
        private const string PrefsKey = "MyWorkFileName";
        private const char Separator = '|';
        private const string PhotoMark = ",1";

        public static string SavePath
        {
            get { return Application.persistentDataPath + "/MyWork"; }
        }

        /// <summary>
        /// 作品名单，按保存先后
        /// </summary>
        public List<string> MyWorkFileName { get; private set; }

        public void OnSingletonInit()
        {
            MyWorkFileName = new List<string>();
            string saved = PlayerPrefs.GetString(PrefsKey, string.Empty);
            if (saved.Length > 0)
            {
                MyWorkFileName.AddRange(saved.Split(Separator));
            }
        }

        /// <summary>
        /// 记录一个已写入 SavePath 的作品
        /// </summary>
        public void SaveMyWork(string fileName)
        {
            MyWorkFileName.Add(fileName);
            Save();
            BroadcastManager.Broadcast((ushort)EBROADCAST.PIC_SAVED);
        }

        /// <summary>
        /// 作品图片的完整路径，文件不存在时为空串
        /// </summary>
        public string GetUrlByFilename(string key)
        {
            string path = FileTool.GetFullPath(SavePath, FileName(key));
            return FileTool.ExistsFile(path) ? path : string.Empty;
        }

        /// <summary>
        /// 最近的作品：[0] 文件路径，[1] Sprite；没有作品时两项为null
        /// </summary>
        public ArrayList GetLastMyWork()
        {
            ArrayList list = new ArrayList();
            string path = null;
            Sprite sprite = null;
            if (MyWorkFileName.Count > 0)
            {
                string name = FileName(MyWorkFileName[MyWorkFileName.Count - 1]);
                Texture2D texture = FileTool.LoadTextureFile(SavePath, name);
                if (texture != null)
                {
                    path = FileTool.GetFullPath(SavePath, name);
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    sprite.name = name;
                }
            }
            list.Add(path);
            list.Add(sprite);
            return list;
        }

        /// <summary>
        /// 删除作品：名单与图片文件
        /// </summary>
        public void DelMyWorkPrefs(string key)
        {
            MyWorkFileName.Remove(key);
            Save();
            FileTool.DeleteFile(SavePath, FileName(key));
        }

        /// <summary>
        /// 把作品存到手机相册，并记为已保存
        /// </summary>
        public void LoadMyWorkToPhoto(string key)
        {
            string path = GetUrlByFilename(key);
            if (path == string.Empty)
            {
                return;
            }
            DeviceEventHandle.Instance.CallFunction("SaveImageToPhotoAlbum", path);

            int index = MyWorkFileName.IndexOf(key);
            if (index >= 0 && !key.Contains(","))
            {
                MyWorkFileName[index] = key + PhotoMark;
                Save();
                BroadcastManager.Broadcast((ushort)EBROADCAST.PIC_SAVED);
            }
        }

        private static string FileName(string key)
        {
            int mark = key.IndexOf(',');
            return mark >= 0 ? key.Substring(0, mark) : key;
        }

        private void Save()
        {
            PlayerPrefs.SetString(PrefsKey, string.Join(Separator.ToString(), MyWorkFileName.ToArray()));
            PlayerPrefs.Save();
        }
    }
}
