/*
 * Coat-choosing screen whose buttons and back key become CookChip broadcasts, gated by
 * _handelAble, alongside a grid of cream bags. SetMesh fills the grid once with a cell per bag,
 * each holding its own copy of the given bag set to that cell's cream index. Clicking a cell moves
 * the highlight to it and broadcasts its index. The next-step button stays hidden until the
 * CookChipGameNextStepBtnShow broadcast arrives while the screen is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIChooseCoat : UnityFramework.UIBase
{
    [SerializeField]
    private Button HomeBtn;
    [SerializeField]
    private Button LastStepBtn;
    [SerializeField]
    private Button NextStepBtn;

    [SerializeField]
    private UIMeshItem ItemTemplate;
    [SerializeField]
    private GridLayoutGroup GridRoot;

    /// <summary>
    /// Cells indexed by cream index rather than grid order. The array is null until SetMesh runs.
    /// </summary>
    private UIMeshItem[] _items;

    /// <summary>
    /// Highlighted index, or -1 before the first choice.
    /// </summary>
    private int _seleteIndex = -1;

    public override void OnCreate()
    {
        base.OnCreate();
        // Hidden only at creation, so once shown it stays visible on later visits.
        NextStepBtn.gameObject.SetActive(false);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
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

        BroadcastManager.AddListener((ushort)UIConstant.CookChipGameNextStepBtnShow, OnShowNextStepBtn);
    }
    private void RemoveListener()
    {
        HomeBtn.onClick.RemoveListener(OnHomeBtnClick);
        LastStepBtn.onClick.RemoveListener(OnLastStepClick);
        NextStepBtn.onClick.RemoveListener(OnNextStepClick);

        BroadcastManager.RemoveListener((ushort)UIConstant.CookChipGameNextStepBtnShow, OnShowNextStepBtn);
    }

    private void OnHomeBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.CookChipGameModeHomeBtn);
        }
    }
    private void OnLastStepClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.CookChipGameModeLastStepBtn);
        }
    }
    private void OnNextStepClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.CookChipGameModeNextStepBtn);
        }
    }
    //设置奶油袋
    public void SetMesh(CreambagGameObject bag)
    {
        // Later calls are ignored once the cells exist, even with a different bag.
        if (_items == null)
        {
            _items = new UIMeshItem[CreambagGameObject.CreambagCount];
            for (int i = 0; i < _items.Length; i++)
            {
                int index = i;
                // Grid slots 0 and 3 swap cream indices, so CreambagCount must be at least four
                // for _items[3] to exist.
                if (i == 0)//第一个放在第四位上
                {
                    index = 3;
                }
                if (i == 3)//第四个放在第一位上
                {
                    index = 0;
                }
                UIMeshItem template = Object.Instantiate<UIMeshItem>(ItemTemplate, GridRoot.transform);
                template.name = "creamBag" + index;
                template.Index = index;
                template.ClickEvent += OnBagClick;
                template.ReplaceNameWithoutClone();
                template.gameObject.SetActive(true);
                
                // Every cell gets a separate instance of the prototype bag, so each can carry its
                // own cream index and fixed rotation.
                CreambagGameObject tempBag = Object.Instantiate<CreambagGameObject>(bag);
                tempBag.SetCreamIndex(index);
                tempBag.gameObject.SetActive(true);
                tempBag.ReplaceNameWithoutClone();
                tempBag.transform.rotation = Quaternion.Euler(new Vector3(-72.35f, -90, 90));

                template.SetMeshItem(tempBag.gameObject);

                _items[index] = template;
            }
        }
    }
    private void OnBagClick(int index)
    {
        if (_handelAble)
        {
            // Selection is blocked whenever _handelAble is false. Otherwise the highlight moves
            // from the old cell to the new one before the index is broadcast.
            if (_seleteIndex >= 0)
            {
                _items[_seleteIndex].OnSeleted(false);
            }
            _seleteIndex = index;
            _items[_seleteIndex].OnSeleted(true);
            BroadcastManager.Broadcast((ushort)UIConstant.CookChipGameChooseCoat, _seleteIndex);
        }
    }

    private void OnShowNextStepBtn()
    {
        NextStepBtn.gameObject.SetActive(true);
    }
}
