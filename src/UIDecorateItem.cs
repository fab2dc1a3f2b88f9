/*
 * Mesh cell that exposes its displayed object and fires its click as soon as the pointer goes
 * down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDecorateItem : UIMeshItem, IPointerDownHandler
{
    public GameObject MeshItem { get { return _meshItem; } }

    protected override void Start()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnMeshItemClick();
    }
}
