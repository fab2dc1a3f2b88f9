/*
 * Chip cell that also holds a plate object placed at PlateOffectZ.
 */
using UnityEngine;
using UnityFramework;

public class UIPlantChipMeshItem : UIMeshItem
{

    [SerializeField]
    private float PlateOffectZ;

    private GameObject _plate;

    public void SetPlate(GameObject pla)
    {
        if (_plate != null)
        {
            Object.Destroy(_plate);
        }
        _plate = pla;
        if (_plate != null)
        {
            // Scale is read before SetParent, which keeps world scale by default. The plate
            // therefore ends at its own scale times MeshScale.
            Vector3 tempscale = _plate.transform.localScale;
            _plate.transform.SetParent(transform);
            _plate.transform.localPosition = new Vector3(0, 0, PlateOffectZ);
            _plate.transform.localScale = tempscale * MeshScale;
            _plate.ChangeChildrenLayerTo("UI");
        }
    }
}
