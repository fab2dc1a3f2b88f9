/*
 * Chip-placing screen whose buttons and back key become Chip broadcasts while _handelAble holds,
 * alongside a grid of chips on plates. SetMesh builds each cell once from a flipped copy of a chip
 * and a copy of the plate given that chip's main material. Clicking a cell highlights it and
 * broadcasts its index. Broadcasts from elsewhere reveal the next-step button and toggle the
 * reminder mask.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIPlantChip : UnityFramework.UIBase
{
    [SerializeField]
    private Button HomeBtn;
    [SerializeField]
    private Button LastStepBtn;
    [SerializeField]
    private Button NextStepBtn;

    [SerializeField]
    private GameObject CarMaskRoot;

    [SerializeField]
    private UIPlantChipMeshItem ItemTemplate;
    [SerializeField]
    private GridLayoutGroup GridRoot;

    /// <summary>
    /// Cells in grid order. The array is null until SetMesh runs.
    /// </summary>
    private UIPlantChipMeshItem[] _items;

    private int _seleteIndex = -1;

    public override void OnCreate()
    {
        base.OnCreate();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        AddListener();

        // Reset on every visit, so each visit starts with the next-step button and the reminder
        // mask hidden until broadcasts show them.
        NextStepBtn.gameObject.SetActive(false);
        ShowCarMask(false);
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

        // The ChipGameShowLastOrNextBtn broadcast only reveals the next-step button here.
        BroadcastManager.AddListener((ushort)UIConstant.ChipGameShowLastOrNextBtn, ShowNextStepBtn);
        BroadcastManager.AddListener<bool>((ushort)UIConstant.ChipGameShowRemindMask, ShowCarMask);
    }
    private void RemoveListener()
    {
        HomeBtn.onClick.RemoveListener(OnHomeBtnClick);
        LastStepBtn.onClick.RemoveListener(OnLastStepClick);
        NextStepBtn.onClick.RemoveListener(OnNextStepClick);

        BroadcastManager.RemoveListener((ushort)UIConstant.ChipGameShowLastOrNextBtn, ShowNextStepBtn);
        BroadcastManager.RemoveListener<bool>((ushort)UIConstant.ChipGameShowRemindMask, ShowCarMask);
    }

    private void OnHomeBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.ChipGameModeHomeBtn);
        }
    }
    private void OnLastStepClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.ChipGameModeLastStepBtn);
        }
    }
    private void OnNextStepClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.ChipGameModeNextStepBtn);
        }
    }

    public void SetMesh(ChipGameObject[] chips, GameObject plate)
    {
        // Built once: chips.Length sets the cell count, and later calls are ignored.
        if (_items == null)
        {
            _items = new UIPlantChipMeshItem[chips.Length];
            for (int i = 0; i < chips.Length; i++)
            {
                UIPlantChipMeshItem template = Object.Instantiate<UIPlantChipMeshItem>(ItemTemplate, GridRoot.transform);
                template.name = "chip" + i;
                template.Index = i;
                template.ClickEvent += OnChipClick;
                template.ReplaceNameWithoutClone();
                template.gameObject.SetActive(true);
                
                // Cells hold Instantiate copies, so the chip and plate passed in are not
                // themselves placed in the grid.
                ChipGameObject chip = Object.Instantiate<ChipGameObject>(chips[i]);
                // The chip copy is flipped 180 degrees about x, while the plate copy below is
                // turned -90 about x.
                chip.transform.Rotate(new Vector3(180, 0, 0));
                chip.gameObject.SetActive(true);
                chip.ReplaceNameWithoutClone();

                template.SetMeshItem(chip.gameObject);
                
                GameObject tempPlate = Object.Instantiate<GameObject>(plate);
                tempPlate.transform.Rotate(new Vector3(-90, 0, 0));
                tempPlate.gameObject.SetActive(true);
                tempPlate.ReplaceNameWithoutClone();
                // The plate takes the chip's material, so each plate matches the chip shown with
                // it.
                tempPlate.GetComponent<Renderer>().material = chip.MainMaterial();

                template.SetPlate(tempPlate);
                _items[i] = template;
            }
        }
    }
    private void OnChipClick(int index)
    {
        if (_handelAble)
        {
            // The highlight moves from the previous cell to this one before the index is
            // broadcast.
            if (_seleteIndex >= 0)
            {
                _items[_seleteIndex].OnSeleted(false);
            }
            _seleteIndex = index;
            _items[_seleteIndex].OnSeleted(true);
            BroadcastManager.Broadcast((ushort)UIConstant.ChipGameChooseChip, _seleteIndex);

        }
    }

    private void ShowNextStepBtn()
    {
        NextStepBtn.gameObject.SetActive(true);
    }

    private void ShowCarMask(bool show)
    {
        CarMaskRoot.SetActive(show);
    }
}
