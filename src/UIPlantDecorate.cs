/*
 * Decoration screen whose buttons and back key become DecorateChip broadcasts while _handelAble
 * holds, alongside a grid showing each decoration with its own UI offsets. Pressing a cell clones
 * its shown object under this panel and broadcasts the index. OnPress then moves that clone with
 * the pointer, and OnTouchUp lets the next cell press create a new clone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIPlantDecorate : UnityFramework.UIBase
{
    [SerializeField]
    private Button HomeBtn;
    [SerializeField]
    private Button LastStepBtn;
    [SerializeField]
    private Button NextStepBtn;

    [SerializeField]
    private UIDecorateItem ItemTemplate;
    [SerializeField]
    private GridLayoutGroup GridRoot;

    /// <summary>
    /// Latest clone made by OnDecorateClick. OnTouchUp does not clear it, so OnPress keeps moving
    /// the last clone until another cell press replaces it.
    /// </summary>
    public DecorateGameObject SeleteCloneObj;

    private UIDecorateItem[] _items;

    /// <summary>
    /// -1 means no drag is in progress, which is what allows a cell press to create a clone.
    /// </summary>
    private int _seleteIndex = -1;

    private float screenScale = ConfigManager.Instance.BuildWidth / Screen.width;//缩放比例,场景中近平面的宽度/屏幕宽

    public override void OnCreate()
    {
        base.OnCreate();
        NextStepBtn.gameObject.SetActive(false);
    }

    public override void OnVisible()
    {
        base.OnVisible();
        AddListener();
    }

    public override void OnStop()
    {
        base.OnStop();
        RemoveListener();
    }

    public override void OnResume()
    {
        base.OnResume();
    }

    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnBackPressed()
    {
        OnHomeBtnClick();
    }

    private void AddListener()
    {
        HomeBtn.onClick.AddListener(OnHomeBtnClick);
        LastStepBtn.onClick.AddListener(OnLastStepClick);
        NextStepBtn.onClick.AddListener(OnNextStepClick);

        BroadcastManager.AddListener((ushort)UIConstant.DecorateChipGameShowNextStepBtn, NextStepBtnShow);
    }
    private void RemoveListener()
    {
        HomeBtn.onClick.RemoveListener(OnHomeBtnClick);
        LastStepBtn.onClick.RemoveListener(OnLastStepClick);
        NextStepBtn.onClick.RemoveListener(OnNextStepClick);

        BroadcastManager.RemoveListener((ushort)UIConstant.DecorateChipGameShowNextStepBtn, NextStepBtnShow);
    }

    private void OnHomeBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.DecorateChipGameModeHomeBtn);
        }
    }
    private void OnLastStepClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.DecorateChipGameModeLastStepBtn);
        }
    }
    private void OnNextStepClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.DecorateChipGameModeNextStepBtn);
        }
    }

    public void SetMesh(DecorateGameObject[] decorates)
    {
        if (_items == null)
        {
            // Cell count comes from DecorateCount, so decorates needs at least that many entries.
            _items = new UIDecorateItem[DecorateGameObject.DecorateCount];
            for (int i = 0; i < _items.Length; i++)
            {
                UIDecorateItem template = Object.Instantiate<UIDecorateItem>(ItemTemplate, GridRoot.transform);
                template.name = "dec" + i;
                template.Index = i;
                template.ClickEvent += OnDecorateClick;
                template.ReplaceNameWithoutClone();
                template.gameObject.SetActive(true);

                template.SetMeshItem(decorates[i].gameObject);
                // Per-decoration rotation, position and scale offsets are applied after
                // SetMeshItem, to the object exposed through MeshItem.
                template.MeshItem.transform.Rotate(decorates[i].UIRotateOffect);
                template.MeshItem.transform.localPosition += decorates[i].UIPositionOffect;
                template.MeshItem.transform.localScale *= decorates[i].UIScaleOffect;

                _items[i] = template;
            }
        }
    }
    private void OnDecorateClick(int index)
    {
        // One clone per drag: further presses are ignored until OnTouchUp sets the index back to
        // -1. No _handelAble check applies here.
        if (_seleteIndex == -1)
        {
            SeleteCloneObj = Object.Instantiate<GameObject>(_items[index].MeshItem, transform).GetComponent<DecorateGameObject>();
            // The clone starts at the raw mouse x and y, with z 20 lower than the cell's mesh.
            SeleteCloneObj.transform.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _items[index].MeshItem.transform.position.z - 20);
            _seleteIndex = index;
            BroadcastManager.Broadcast((ushort)UIConstant.DecorateChipGameChooseDecorate, index);
        }
    }
    public void OnPress(Vector2 clickPos)
    {
        // The press is shifted left by half the screen width and up by half the screen height
        // minus 100, then scaled by screenScale. For example, on a 1080-wide screen, x 540 becomes
        // 0. The clone's own z is then restored.
        if (SeleteCloneObj != null)
        {
            //获得的坐标范围为0-image.width(height)
            Vector3 target = clickPos - new Vector2(Screen.width  / 2,-Screen.height/2 + 100);
            target *= screenScale;
            //修改之
            target.z = SeleteCloneObj.transform.position.z;
            SeleteCloneObj.transform.position = target;
        }
    }
    public void OnTouchUp(Vector2 clickPos)
    {
        // Ends the drag by clearing the index only; clickPos is not used.
        _seleteIndex = -1;
    }

    private void NextStepBtnShow()
    {
        NextStepBtn.gameObject.SetActive(true);
    }
}
