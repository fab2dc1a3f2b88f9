using System.Collections.Generic;

namespace UnityFramework
{
    /// <summary>
    /// 家长锁的一个图形
    /// </summary>
    public class Shapedata
    {
        public int Id;
        /// <summary>
        /// 图形名称（题目文字）
        /// </summary>
        public string Shape;
        /// <summary>
        /// 图形图片名
        /// </summary>
        public string Path;
    }

    /// <summary>
    /// 家长锁图形数据，以及上一道题出过的图形
    /// </summary>
    public class ShapeXToData
    {
        public List<Shapedata> List = new List<Shapedata>();

        /// <summary>
        /// 上一道题用过的图形编号，没有时为null
        /// </summary>
        public List<int> LastID { get; private set; }

        public void SetList(List<int> ids)
        {
            LastID = new List<int>(ids);
        }

        public void ResetCount()
        {
            LastID = null;
        }
    }
}
