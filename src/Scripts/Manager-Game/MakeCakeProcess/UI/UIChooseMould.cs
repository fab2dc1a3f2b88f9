/*
 * Shows a strip of mould choices in a horizontal grid and drives the mould-choosing step through
 * broadcast events. SetMoulds builds the grid once, making one MeshScrollItem per mould with a 3D
 * copy of that mould inside it. Clicking an item highlights it, broadcasts its index and reveals
 * the next-step button. Button and broadcast listeners are added in OnVisible and removed in
 * OnStop, and pause and resume are forwarded to the scroll list.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityFramework;

public class UIChooseMould : UIBase
{
    [SerializeField]
    private Button HomeBtn;
    [SerializeField]
    private Button LastStepBtn;
    [SerializeField]
    private Button NextStepBtn;
    [SerializeField]
    private Transform MouldListRoot;
    [SerializeField]
    private Transform RawImage;

    [SerializeField]
    private MeshScrollItem MeshScrollTemplate;

    [SerializeField]
    private GridLayoutGroup Container;
    [SerializeField]
    private ScrollChooseMouldUI ScrollChooseMould;

    /// <summary>
    /// One entry per mould, in the order passed to SetMoulds; it stays null until the first
    /// SetMoulds call.
    /// </summary>
    private MeshScrollItem[] items;

    public override void OnCreate()
    {
        base.OnCreate();
        // Set in OnCreate rather than OnVisible, so scroll-list clicks stay forwarded for the
        // whole life of the panel.
        ScrollChooseMould.OnAnyBtnClick=OnScrollListAnyBtnClick;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        // Paired with RemoveListener in OnStop, so showing the panel again does not stack
        // duplicate handlers.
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

    private void AddListener()
    {
        HomeBtn.onClick.AddListener(OnHomeBtnClick);
        LastStepBtn.onClick.AddListener(OnLastStepClick);
        NextStepBtn.onClick.AddListener(OnNextStepClick);

        BroadcastManager.AddListener((ushort) EGAMEEVENT.EGAMEEVENT_MAXIANG_END, FillMouldBegin);
        BroadcastManager.AddListener((ushort) EGAMEEVENT.EGAMEEVENT_CHOOSEMOULD_FULLSCREEN_BEGIN, ChooseMouldBegin);
        BroadcastManager.AddListener<bool>((ushort) EGAMEEVENT.EGAMEEVENT_CAKE_PASO_UISTATE, ShowNetStepBtn);
    }

    private void RemoveListener()
    {
        HomeBtn.onClick.RemoveListener(OnHomeBtnClick);
        LastStepBtn.onClick.RemoveListener(OnLastStepClick);
        NextStepBtn.onClick.RemoveListener(OnNextStepClick);

        BroadcastManager.RemoveListener((ushort) EGAMEEVENT.EGAMEEVENT_MAXIANG_END, FillMouldBegin);
        BroadcastManager.RemoveListener((ushort) EGAMEEVENT.EGAMEEVENT_CHOOSEMOULD_FULLSCREEN_BEGIN, ChooseMouldBegin);
        BroadcastManager.RemoveListener<bool>((ushort) EGAMEEVENT.EGAMEEVENT_CAKE_PASO_UISTATE, ShowNetStepBtn);
    }


    private void OnHomeBtnClick()
    {
        if(_handelAble)BroadcastManager.Broadcast((ushort) EGAMEEVENT.EGAMEEVENT_CHOOSE_MOULD_UISTATE_TO_INDEX);
    }

    private void OnLastStepClick()
    {
        if(_handelAble)BroadcastManager.Broadcast((ushort) EGAMEEVENT.EGAMEEVENT_CAKE_PASO_UISTATE_TO_LAST);
    }

    private void OnNextStepClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)EGAMEEVENT.EGAMEEVENT_CAKE_PASO_UISTATE_TO_GAMEINSTANCELIST);
            // After the broadcast the button is hidden, so it cannot fire twice before a mould
            // click or an EGAMEEVENT_CAKE_PASO_UISTATE event shows it again.
            NextStepBtn.gameObject.SetActive(false);
        }
    }

    private void OnScrollListAnyBtnClick()
    {
        if (_handelAble)
        {
            BroadcastManager.Broadcast((ushort)EGAMEEVENT.EGAMEEVENT_CHOOSEMOULD_ANYBTN_CLICK);
        }
    }

    /// <summary>
    /// -1 means no mould is selected yet, so the first click has nothing to deselect.
    /// </summary>
    private int _currentIndex = -1;

    private void OnMouldClick(int index)
    {
        // The scale tweens are relative, so clicking the already-selected item first shrinks it
        // and then grows it back, for no net change.
        if (_currentIndex >= 0)
        {
            items[_currentIndex].OnSeleted(false);
        }
        _currentIndex = index;
        items[_currentIndex].OnSeleted(true);
        BroadcastManager.Broadcast((ushort) EGAMEEVENT.EGAMEEVENT_STARTCAMERABEHAVIOR_ROTATION_ON_MOULD, index);
        ShowNetStepBtn(true);
    }

    private void ShowNetStepBtn(bool value)
    {
        NextStepBtn.gameObject.SetActive(value);
    }

    private void FillMouldBegin()
    {
        // A relative upward move of 400 over one second. ChooseMouldBegin applies the opposite
        // offset, so one call of each returns both transforms to where they started.
        MouldListRoot.DOBlendableLocalMoveBy(new Vector3(0, 400, 0), 1f);
        RawImage.DOBlendableLocalMoveBy(new Vector3(0, 400, 0), 1f);
    }

    private void ChooseMouldBegin()
    {
        MouldListRoot.DOBlendableLocalMoveBy(new Vector3(0, -400, 0), 1f);
        RawImage.DOBlendableLocalMoveBy(new Vector3(0, -400, 0), 1f);
    }

    public void SetMoulds(MouldGameObject[] moulds)
    {
        // Only the first call builds the grid. Later calls are ignored, even if they pass a
        // different set of moulds.
        if (items == null)
        {
            // The rect is read before any item is added, and its height is kept for the resized
            // container.
            Rect rect = Container.GetComponent<RectTransform>().rect;
            items = new MeshScrollItem[moulds.Length];
            for (int i = 0; i < moulds.Length; i++)
            {
                var item = GameObject.Instantiate(MeshScrollTemplate, Container.transform);
                item.name = "mould" + i;
                item.Index = i;
                item.ClickEvent += OnMouldClick;
                GameObjectTool.ReplaceNameWithoutClone(item);
                item.gameObject.SetActive(true);
                var mould = GameObject.Instantiate(moulds[i].MouldModel()) as GameObject;
                mould.SetActive(true);
                // Every mould copy gets the same fixed tilt, so all models face the camera the
                // same way inside their cells.
                mould.transform.rotation = Quaternion.Euler(new Vector3(-36, 180, 0));
                GameObjectTool.ReplaceNameWithoutClone(mould);
                item.SetMeshItem(mould);
                items[i] = item;
            }

            // The content width fits n cells with n-1 gaps. For example, 200-wide cells with 20
            // spacing and 5 moulds give 220*5-20 = 1080.
            Container.GetComponent<RectTransform>().sizeDelta =
                new Vector2((Container.cellSize.x + Container.spacing.x) * moulds.Length - Container.spacing.x,
                    rect.height);
            // Called after the container is resized, so the scroll list starts with the final
            // content size.
            ScrollChooseMould.Init();
        }
    }
}
