using System.Collections.Generic;
using System.Xml;
using UnityFramework;

namespace XmlConfig
{
    /// <summary>
    /// 读取图形配置：&lt;shapes&gt;&lt;shape id="1" name="圆形" path="circle"/&gt;...&lt;/shapes&gt;
    /// </summary>
    public static class ShapeXmlReader
    {
        public static List<Shapedata> Read(string xml)
        {
            List<Shapedata> list = new List<Shapedata>();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("shape"))
            {
                Shapedata data = new Shapedata();
                data.Id = int.Parse(node.Attributes["id"].Value);
                data.Shape = node.Attributes["name"].Value;
                data.Path = node.Attributes["path"].Value;
                list.Add(data);
            }
            list.Sort((a, b) => a.Id.CompareTo(b.Id));
            return list;
        }
    }
}
