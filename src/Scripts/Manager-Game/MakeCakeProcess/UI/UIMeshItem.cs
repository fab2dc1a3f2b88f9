/*
 * Holds one clickable cell that displays a 3D object as a UI child. A click reports the cell's
 * Index through ClickEvent, and OnSeleted grows or shrinks the cell by a relative amount.
 * SetMeshItem swaps the displayed object, destroying the previous one.
 */
using DG.Tweening;
using UnityEngine;
using UnityFramework;
using UnityEngine.UI;

public class UIMeshItem : MonoBehaviour
{
    [SerializeField]
    protected Vector3 MeshOffect;

    [SerializeField]
    protected float MeshScale=1;
    protected GameObject _meshItem;
    [SerializeField]
    protected Button ClickBtn;
    public Callback<int> ClickEvent;
    /// <summary>
    /// A relative scale step, added on select and subtracted on deselect.
    /// </summary>
    public float OnSelectScale=0.05f;

    public int Index { get; set; }

    /// <summary>
    /// The click hookup is skipped when no button is assigned, and then the cell only reacts to
    /// direct OnMeshItemClick calls.
    /// </summary>
    protected virtual void Start()
    {
        if (ClickBtn != null)
        {
            ClickBtn.onClick.AddListener(OnMeshItemClick);
        }
    }

    public void OnMeshItemClick()
    {
        if (ClickEvent != null)
        {
            ClickEvent.Invoke(Index);
        }
    }

    public void OnSeleted(bool seleted)
    {
        if (seleted)
        {
            // DOBlendableScaleBy adds to the current scale, so select and deselect calls must pair
            // up to return the cell to its size. For example, 1 becomes 1.05 and then 1 again.
            transform.DOBlendableScaleBy(new Vector3(OnSelectScale, OnSelectScale, OnSelectScale), 1f);
        }
        else
        {
            transform.DOBlendableScaleBy(new Vector3(-OnSelectScale, -OnSelectScale, -OnSelectScale), 1f);
        }
    }

    public void SetMeshItem(GameObject obj)
    {
        if (_meshItem != null)
        {
            // Any earlier object is destroyed, so this cell owns the object it is given. Passing
            // null just clears it.
            GameObject.Destroy(_meshItem);
        }
        _meshItem = obj;
        if (_meshItem != null)
        {
            // The object's own scale is kept and multiplied by MeshScale. For example, a scale of
            // 2 with MeshScale 0.5 gives 1.
            var scal = obj.transform.localScale;
            _meshItem.transform.SetParent(transform);
            _meshItem.transform.localPosition = MeshOffect;
            _meshItem.transform.localScale = scal * MeshScale;
            _meshItem.SetActive(true);
            // The object and its children are moved to the "UI" layer so they render with the
            // interface.
            GameObjectTool.ChangeChildrenLayerTo(_meshItem, "UI");
        }
    }
}
