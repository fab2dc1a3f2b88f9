using UnityEngine;

public class UIDecorateItem : UIMeshItem
{
    public GameObject MeshItem { get { return _meshItem; } }

    protected override void Start()
    {
    }
}
