using System.IO;
using UnityEngine;

namespace UnityFramework
{
    public static class FileTool
    {
        public static string GetFullPath(string path, string fileName)
        {
            if (string.IsNullOrEmpty(path))
            {
                return fileName;
            }
            return path.TrimEnd('/', '\\') + "/" + fileName;
        }

        public static bool ExistsFile(string fullPath)
        {
            return File.Exists(fullPath);
        }

        public static void DeleteFile(string fullPath)
        {
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
        }

        public static void DeleteFile(string path, string fileName)
        {
            DeleteFile(GetFullPath(path, fileName));
        }

        /// <summary>
        /// 读图片文件，文件不存在时返回null
        /// </summary>
        public static Texture2D LoadTextureFile(string path, string fileName)
        {
            string fullPath = GetFullPath(path, fileName);
            if (!File.Exists(fullPath))
            {
                return null;
            }
            Texture2D texture = new Texture2D(2, 2);
            texture.name = fileName;
            texture.LoadImage(File.ReadAllBytes(fullPath));
            return texture;
        }

        /// <summary>
        /// 把图片存为PNG文件
        /// </summary>
        public static void WriteTextureFile(string path, string fileName, Texture2D texture)
        {
            if (!string.IsNullOrEmpty(path))
            {
                Directory.CreateDirectory(path);
            }
            File.WriteAllBytes(GetFullPath(path, fileName), texture.EncodeToPNG());
        }
    }
}
