using UnityEngine;

namespace UnityFramework
{
    public static class GameObjectTool
    {
        private const string CloneSuffix = "(Clone)";

        /// <summary>
        /// 去掉实例化后名字中的(Clone)
        /// </summary>
        public static void ReplaceNameWithoutClone(this GameObject obj)
        {
            if (obj != null)
            {
                obj.name = obj.name.Replace(CloneSuffix, string.Empty);
            }
        }

        public static void ReplaceNameWithoutClone(this Component component)
        {
            if (component != null)
            {
                ReplaceNameWithoutClone(component.gameObject);
            }
        }

        /// <summary>
        /// 把物体及其所有子物体设到指定层
        /// </summary>
        public static void ChangeChildrenLayerTo(this GameObject obj, string layerName)
        {
            ChangeChildrenLayerTo(obj, LayerMask.NameToLayer(layerName));
        }

        public static void ChangeChildrenLayerTo(this GameObject obj, int layer)
        {
            if (obj == null)
            {
                return;
            }
            obj.layer = layer;
            Transform tra = obj.transform;
            for (int i = 0; i < tra.childCount; i++)
            {
                ChangeChildrenLayerTo(tra.GetChild(i).gameObject, layer);
            }
        }
    }
}
