using System.IO;
using UnityEngine;
using XmlConfig;

namespace UnityFramework
{
    /// <summary>
    /// xml配置数据
    /// </summary>
    public class XmlManager : Singleton<XmlManager>, ISingleton
    {
        private const string ShapeFile = "Config/shapes.xml";

        public ShapeXToData ShapeData { get; private set; }

        public void OnSingletonInit()
        {
            ShapeData = new ShapeXToData();
            string path = Application.streamingAssetsPath + "/" + ShapeFile;
            if (File.Exists(path))
            {
                ShapeData.List = ShapeXmlReader.Read(File.ReadAllText(path));
            }
            else
            {
                Debug.LogError("Shape config not found: " + path);
            }
        }
    }
}
