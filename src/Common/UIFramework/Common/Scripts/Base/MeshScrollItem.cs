/*
 * Runs the base mesh-item setup, then, if a mesh item resulted, moves it and its children onto the
 * "3DMaskUI" layer.
 */
using UnityEngine;
using UnityFramework;

public class MeshScrollItem : UIMeshItem
{
    public MeshScrollItem() : base() { }

    public void SetMeshItem(GameObject obj)
    {
        base.SetMeshItem(obj);

        if (_meshItem != null)
        {
            _meshItem.ChangeChildrenLayerTo("3DMaskUI");
        }
    }
}
