using UnityEngine;
using System.Collections.Generic;
using UnityFramework;

public class CakeGameObject : MonoBehaviour 
{
    public GameObject CakeContent;
    public GameObject CakeCover;

    public float AdsorbDistance = 100f;

    public Texture[] ContentTextures;
    public Texture[] CoverTextures;
    private List<GameObject> _chipList;

    private Transform[] _decorateArchors;

	void Awake ()
	{
	    _chipList = new List<GameObject>();
		Transform decRoot = transform.Find("DecorateRoot");
		if (decRoot != null)
		{
           int count = decRoot.childCount;
			_decorateArchors = new Transform[count];
			for (var i = 0; i < count; i++)
            {
				_decorateArchors[i] = decRoot.GetChild(i);
            }
        } 
		else 
		{
            Debug.LogError ((name ?? string.Empty) + "find decRoot fail");
        }
	}
	public void BrushCakeState()
    {
        CakeCover.gameObject.SetActive(false);
    }
    public void SetBrushCakeIndex(int index)
    {
        if (index < ContentTextures.Length)
        {
            MeshRenderer sprite = CakeContent.GetComponent<MeshRenderer>();
            sprite.material.SetTexture(
                "_MainTex", ContentTextures[index]);
        }
    }
    public void SetCakeCoverIndex(int index)
    {
        if (index < 0)
        {
            CakeCover.SetActive(false);
        }
        else if(index < CoverTextures.Length)
        {
            CakeCover.SetActive(true);
            MeshRenderer sprite = CakeCover.GetComponent<MeshRenderer>();
            sprite.material.SetTexture(
                "_MainTex", CoverTextures[index]);
        }
    }
    public Transform GetChipRoot(Transform hitCollider)
    {
        Transform chipRoot = null;
        if (hitCollider != null)
        {
            chipRoot = hitCollider.Find("chipRoot");
        }
        else
        {
            Debug.LogError((name ?? string.Empty) + " getChipRoot with empty collider");
        }
        if (chipRoot == null)
        {
            Debug.LogError((name ?? string.Empty) + " getChipRoot Fail");
            chipRoot = transform.Find("chipRoot");
        }
        return chipRoot;
    }
    public void PlantChip(GameObject chip, Vector3 plantPos)
    {
        GameObjectTool.ReplaceNameWithoutClone(chip);
        int randomAngle = Random.Range(0, 360);
        chip.transform.Rotate(new Vector3(-90, randomAngle, 0));
		chip.transform.localScale = chip.transform.localScale * 0.06f;
        chip.transform.position = plantPos;
        chip.SetActive(true);
        _chipList.Add(chip);
    }

    public void AbandonChip()
    {
        for (int i = 0; i < _chipList.Count; i++)
        {
            GameObject.Destroy(_chipList[i]);
        }
        _chipList.Clear();
    }

    public Transform[] DecorateArchors()
    {
        List<Transform> list = new List<Transform>();
        if (_decorateArchors != null)
        {
            for (int i = 0; i < _decorateArchors.Length; i++)
            {
                list.Add(_decorateArchors[i]);
            }
        }
        return list.ToArray();
    }
    public List<int> AbleDecorateIndex()
    {
        List<int> index = new List<int>();
        if (_decorateArchors != null)
        {
            for (int i = 0; i < _decorateArchors.Length; i++)
            {
                if (_decorateArchors[i].childCount == 0)
                {
                    index.Add(i);
                }
            }
        }
        return index;
    }

    public void PlantDecorate(int index, GameObject decObj)
    {
        if (_decorateArchors != null && _decorateArchors.Length > index)
        {
            //客户端永远只显示最近添加的装饰品
            if (_decorateArchors[index].childCount > 0)
            {
                Transform trans = _decorateArchors[index].GetChild(0);
                if (trans != null)
                {
                    GameObject.Destroy(trans.gameObject);
                }
            }
            decObj.transform.SetParent(_decorateArchors[index]);
            decObj.transform.localPosition = Vector3.zero;
            decObj.transform.localScale = Vector3.one;
            decObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            GameObjectTool.ChangeChildrenLayerTo(decObj, 0);
        }
    }

    public void AbandonDecorate()
    {
        for (int i = 0; i < _decorateArchors.Length; i++)
        {
            for (int childCount = _decorateArchors[i].childCount - 1; childCount >= 0; childCount--)
            {
                Transform trans = _decorateArchors[i].GetChild(childCount);
                GameObject.Destroy(trans.gameObject);
            }
        }
    }
    public void TestPlantInitDecorate()
    {
        MeshRenderer sprite = CakeContent.GetComponent<MeshRenderer>();
        sprite.material.shader = Shader.Find("Mobile/Diffuse");
        MeshRenderer coverSprite = CakeCover.GetComponent<MeshRenderer>();
        coverSprite.material.shader = Shader.Find("Mobile/Diffuse");
    }
}
