/*
 * Brush-cake screen that turns its buttons, the back key and the embedded mould scroller into
 * broadcasts, and lists the jam choices. SetJams builds one grid cell per jam plus two empty
 * cells, sizes the grid content and then starts the scroller's page measurement. Clicking a jam
 * cell selects it and broadcasts its index, unless a brush animation is running; other code
 * reports that state through the BrushCakeGameSetBrushPlayingValue broadcast. Listeners are
 * attached in OnVisible and removed in OnStop, and the scroller's per-frame updates follow
 * OnResume and OnPause.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIBrushCake : UnityFramework.UIBase
{
    [SerializeField]
    private Button HomeBtn;
    [SerializeField]
    private Button LastStepBtn;
    [SerializeField]
    private Button NextStepBtn;

    [SerializeField]
    private MeshScrollItem MeshScrollTemplate;
    [SerializeField]
    private GridLayoutGroup Container;
    [SerializeField]
    private ScrollChooseMouldUI ScrollChooseMould;
    /// <summary>
    /// Jam cells indexed by jam index, not by grid order. The array is null until SetJams has run
    /// once.
    /// </summary>
    private MeshScrollItem[] items;

    private bool isBrushPlaying;

    /// <summary>
    /// Currently highlighted jam index, or -1 while none is selected.
    /// </summary>
    private int _currentIndex = -1;

    public override void OnCreate()
    {
        base.OnCreate();
        isBrushPlaying = false;

        // Set once here, so page changes from buttons or drags reach OnScrollListAnyBtnClick.
        ScrollChooseMould.OnAnyBtnClick = OnScrollListAnyBtnClick;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        isBrushPlaying = false;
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
        // The scroller advances only between this call and OnPause.
        ScrollChooseMould.OnResume();
    }

    public override void OnPause()
    {
        base.OnPause();
        ScrollChooseMould.OnPaush();
    }

    public override void OnBackPressed()
    {
        OnHomeBtnClick();
    }

    //添加监听
    private void AddListener()
    {
        HomeBtn.onClick.AddListener(OnHomeBtnClick);
        LastStepBtn.onClick.AddListener(OnLastStepClick);
        NextStepBtn.onClick.AddListener(OnNextStepClick);

        
        BroadcastManager.AddListener((ushort)UIConstant.BrushCakeGameShowNextBtn, NextStepShow);//下一步按键显示处理
        BroadcastManager.AddListener<bool>((ushort)UIConstant.BrushCakeGameSetBrushPlayingValue, SetBrushPlayingValue);//设置动画是否执行中
    }

    private void RemoveListener()
    {
        HomeBtn.onClick.RemoveListener(OnHomeBtnClick);
        LastStepBtn.onClick.RemoveListener(OnLastStepClick);
        NextStepBtn.onClick.RemoveListener(OnNextStepClick);

        BroadcastManager.RemoveListener((ushort)UIConstant.BrushCakeGameShowNextBtn, NextStepShow);
        BroadcastManager.RemoveListener<bool>((ushort)UIConstant.BrushCakeGameSetBrushPlayingValue, SetBrushPlayingValue);
    }

    private void OnHomeBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.BrushCakeGameModeHomeBtn);
        }
    }
    private void OnLastStepClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.BrushCakeGameModeLastStepBtn);
        }
    }
    private void OnNextStepClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.BrushCakeGameModeNextStepBtn);
        }
    }

    private void OnScrollListAnyBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)UIConstant.BrushCakeGameScrollListAnyBtnClick);
        }
    }

    /// <summary>
    /// Unlike the buttons, this is not gated by _handelAble; only a running brush animation blocks
    /// it. The old cell is unhighlighted before the new one is highlighted and its index broadcast.
    /// </summary>
    public void OnJamClick(int index)
    {
        if (!isBrushPlaying)
        {
            if (_currentIndex >= 0)
            {
                items[_currentIndex].OnSeleted(false);
            }
            _currentIndex = index;
            items[_currentIndex].OnSeleted(true);
            BroadcastManager.Broadcast((ushort)UIConstant.BrushCakeGameChooseJam, index);
        }
    }

    //设置果酱列表
    public void SetJams(JamGameObject[] jams)
    {
        // Runs only once; later calls are ignored even with other jams.
        if (items == null)
        {
            Rect rect = Container.GetComponent<RectTransform>().rect;
            items = new MeshScrollItem[jams.Length];
            //每个果酱
            for (int i = 0; i < jams.Length; i++)
            {
                int index = i;
                // Grid slot 1 reads jams[6], so jams needs at least seven entries.
                if (i == 1)//第二个放在第七位上
                {
                    index = 6;
                }
                if (i == 2)//第三个放在第二位上
                {
                    index = 1;
                }
                if (i == 6)//第七个放在第三位上
                {
                    index = 2;
                }

                MeshScrollItem template = Object.Instantiate<MeshScrollItem>(MeshScrollTemplate, Container.transform);
                template.name = "jam" + index;
                template.Index = index;
                template.ClickEvent += OnJamClick;
                template.OnSelectScale = 0.15f;
                template.ReplaceNameWithoutClone();
                template.gameObject.SetActive(true);

                jams[index].gameObject.SetActive(true);
                // Each jam model is turned to a fixed 30, 180, 0 view and scaled to 0.8 before
                // being handed to its cell.
                jams[index].transform.rotation = Quaternion.Euler(new Vector3(30, 180, 0));
                jams[index].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                template.SetMeshItem(jams[index].gameObject);

                items[index] = template;
            }
            //加入两个空位
            for (int i = 0; i < 2; i++)
            {
                // The two trailing cells get no index, click handler or mesh, and are named jam-1.
                MeshScrollItem template = Object.Instantiate<MeshScrollItem>(MeshScrollTemplate, Container.transform);
                template.name = "jam" + -1;

                template.gameObject.SetActive(true);
            }
            // Content width covers every cell, including the two blanks, with spacing only between
            // cells. For example, cell 200, spacing 20 and 9 jams give 220 x 11 - 20 = 2400.
            Container.GetComponent<RectTransform>().sizeDelta = new Vector2((Container.cellSize.x + Container.spacing.x) * (jams.Length + 2) - Container.spacing.x, rect.height);

            // Called after the cells exist, so the scroller's delayed measurement sees them.
            ScrollChooseMould.Init();
        }
    }

    private void NextStepShow()
    {
        NextStepBtn.gameObject.SetActive(true);
    }

    private void SetBrushPlayingValue(bool value)
    {
        this.isBrushPlaying = value;
    }
}
