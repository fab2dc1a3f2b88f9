/*
 * Shows the player's saved works as an album with six images to a page. OnCreate starts a
 * coroutine that loads every saved file as a sprite into _myworkList. Refresh then picks a valid
 * page, shows the page toggles and rebuilds the six item slots through SetWorkItemByPageIndex.
 * Pages change through the toggles or through a long horizontal swipe in Update, which turns a
 * toggle on and lets ToggleChanged redraw. Button and broadcast listeners are attached only
 * between OnVisible and OnStop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityFramework;

public class UICakeAlbum : UIBase  
{
    public Button HomeBtn;
    public Button EditBtn;
    public Button OKBtn;
    public Button MakeCakeBtn;

    public Text CornorTip;

    public GameObject EmptyWork;
    public GameObject ShowWorksPanel;

    public List<Toggle> ToggleList;
    public UICakeAlbumWorkItem SingleWork;
    public Transform WorkTrans;
    /// <summary>
    /// Holds one slot per position on the current page; SetWorkItemByPageIndex destroys and refills
    /// these, so the length must match NumPerPage.
    /// </summary>
    UICakeAlbumWorkItem[] SingleWorks = new UICakeAlbumWorkItem[6];

    private const int NumPerPage = 6;//一页展示的作品数

    private string _fromName = string.Empty;//传递参数的
    private Callback _backIn;

    /// <summary>
    /// Maps each work file name to its sprite; the key list built from it in SetWorkItemByPageIndex
    /// decides which works fall on which page.
    /// </summary>
    Dictionary<string, Sprite> _myworkList = new Dictionary<string, Sprite>();
    /// <summary>
    /// Zero-based page index that also indexes ToggleList, so ToggleList needs at least as many
    /// entries as there are pages.
    /// </summary>
    int _currentIndex = 0;//显示的页数
    private bool _isEdit = false;

    /// <summary>
    /// 控制一下关闭界面时是否需要继续播放音乐
    /// </summary>
    private bool closePalyBGMable = true;
    public bool ClosePalyBGMable
    {
        get { return closePalyBGMable; }
        set { closePalyBGMable = value; }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        StartCoroutine("LoadSprite");
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnVisible()
    {
        base.OnVisible();
        AddListener();
        AudioManager.Instance.PushMusic();
    }

    public override void OnStop()
    {
        base.OnStop();

        RemoveListener();

        // When closePalyBGMable is false, the music is left as it is when the album closes.
        if (closePalyBGMable)
        {
            AudioManager.Instance.PlayMusic();
        }
    }

    public override void OnResume()
    {
        base.OnResume();
        // Rebuilds the page on resume so that changes made while paused are shown.
        Refresh();
    }

    public override void OnPause()
    {
        base.OnPause();
    }

    public override void OnBackPressed()
    {
        OnHomeBtnClick();
    }

    #region Input  

    private Vector2 _touchDownPos = Vector2.zero;
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _touchDownPos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            Vector2 moveUpPos = Input.mousePosition;
            float len = _touchDownPos.x - moveUpPos.x;//滑动的长度 

            // Only a horizontal drag of at least 482 pixels between press and release counts as a
            // page swipe; shorter drags are ignored.
            if (Mathf.Abs(len) >= 482)
            {
                int currentIndex = 0;
                // Dragging left (press x greater than release x) goes back one page, and dragging
                // right goes forward.
                if (len > 0)
                {
                    currentIndex = (_currentIndex - 1);//跳到上个页
                }
                else if (len < 0)
                {
                    currentIndex = (_currentIndex + 1);//跳到下个页
                }

                //当传过来的页数小于 0 则认为不可左滑，则进入最后一页  
                float maxpage = _myworkList.Count / (float)NumPerPage;
                // maxpage is fractional: 13 works give 13/6 ≈ 2.17. Going back from page 0 wraps
                // to the last page: with 13 works 13 % 6 is 1, so the target is (int)2.17 = 2.
                // With 12 works maxpage is 2.0 and the remainder is 0, so the target is 1. Going
                // past the last page wraps to 0.
                if (currentIndex < 0)
                {
                    if (_myworkList.Count % NumPerPage != 0)
                    {
                        currentIndex = (int)maxpage;
                    }
                    else
                    {
                        currentIndex = ((int)maxpage - 1);
                    }
                }
                else if (currentIndex >= maxpage)
                {
                    currentIndex = 0;
                }

                // With no works maxpage is 0, so no toggle is touched. Turning a toggle on fires
                // ToggleChanged, which draws that page and updates _currentIndex.
                if (currentIndex >= 0 && currentIndex < maxpage)
                {
                    ToggleList[currentIndex].isOn = true;
                }

                // Any open share panel is closed after a swipe.
                UIManager.Instance.CloseUI(EUITYPE.SharePanel);

            }

            _touchDownPos = Vector2.zero;
        }
    }

    #endregion


    #region 界面响应
    //主要用于传值  
    public void SetEntrance(Callback backIn, string fromName)
    {
        _backIn = backIn;

        if (_fromName != null)
        {
            _fromName = fromName;
        }
        // fromName later decides whether OnMakeCakeBtnClick runs the callback and whether the edit
        // buttons are shown.
        DisPlayMyWorks();
    }

    void AddListener()
    {
        HomeBtn.onClick.AddListener(OnHomeBtnClick);
        EditBtn.onClick.AddListener(OnEditBtnClick);
        OKBtn.onClick.AddListener(OnOKBtnClick);
        MakeCakeBtn.onClick.AddListener(OnMakeCakeBtnClick);

        for (int i = 0; i < ToggleList.Count; i++)
        {
            ToggleList[i].onValueChanged.AddListener(ToggleChanged);
        }

        BroadcastManager.AddListener((ushort)EBROADCAST.PIC_SAVED, ReceivePicSaved);

    }

    void RemoveListener()
    {
        HomeBtn.onClick.RemoveListener(OnHomeBtnClick);
        EditBtn.onClick.RemoveListener(OnEditBtnClick);
        OKBtn.onClick.RemoveListener(OnOKBtnClick);
        MakeCakeBtn.onClick.RemoveListener(OnMakeCakeBtnClick);

        for (int i = 0; i < ToggleList.Count; i++)
        {
            ToggleList[i].onValueChanged.RemoveListener(ToggleChanged);
        }

        BroadcastManager.RemoveListener((ushort)EBROADCAST.PIC_SAVED, ReceivePicSaved);
    }

    void OnHomeBtnClick()
    {
        if (_handelAble)
        {

            UIManager.Instance.CloseUI(this);
        }
    }

    void OnEditBtnClick()
    {
        if (_handelAble)
        {
            _isEdit = true;
            for (int i = 0; i < SingleWorks.Length; i++)
            {
                if (SingleWorks[i] != null)
                {
                    SingleWorks[i].IsEdit = _isEdit;
                }
            }

            // While editing, the OK button is shown and the edit button is hidden.
            OnlyDisplayEdit(!_isEdit);
        }
    }

    void OnOKBtnClick()
    {
        if (_handelAble)
        {
            _isEdit = false;
            for (int i = 0; i < SingleWorks.Length; i++)
            {
                if (SingleWorks[i] != null)
                {
                    SingleWorks[i].IsEdit = _isEdit;
                }
            }
            OnlyDisplayEdit(!_isEdit);
        }
    }

    void OnMakeCakeBtnClick()
    {
        if (_handelAble)
        {
            //加载场景前恢复按钮状态
            if (_fromName == "FromSetting" && _backIn != null)
            {
                _backIn();
            }
            BroadcastManager.Broadcast<EGAMESTEP>((ushort)EBROADCAST.GAME_BEGIN, EGAMESTEP.READY);
            UIManager.Instance.CloseUI(this);

            UmengHandle.Instance.Event(UmengEvent.myworks_play);

        }
    }

    void ToggleChanged(bool boo)
    {
        // A toggle being turned off also fires this with false; only the change to on is acted
        // upon.
        if (boo)
        {
            // Whichever toggle is on after the change sets the page that is drawn.
            for (int i = 0; i < ToggleList.Count; i++)
            {
                if (ToggleList[i].isOn)
                {
                    SetWorkItemByPageIndex(i);
                    _currentIndex = i;
                }
            }
        }

    }

    #endregion

    IEnumerator LoadSprite()
    {
        MyWorkFile workfile = MyWorkFile.Instance;
        List<string> prefs = workfile.MyWorkFileName;
        // Clearing first lets a restart from ReceivePicSaved rebuild the list, since
        // Dictionary.Add throws on a key that is already present.
        _myworkList.Clear();
        // Walks the saved names from last to first, so they are added in reverse order. The loop
        // waits one fixed update after each work, which spreads loading over several frames, and
        // Refresh runs once all are loaded.
        for (int i = MyWorkFile.Instance.MyWorkFileName.Count - 1; i >= 0; i--)
        {
            LoadWorkSprite(MyWorkFile.Instance.MyWorkFileName[i]);
            yield return new WaitForFixedUpdate();
        }

        Refresh();
    }

    private void LoadWorkSprite(string workName)
    {
        string url = MyWorkFile.Instance.GetUrlByFilename(workName);
        // A work with no stored path, or whose file fails to load, is left out of the album.
        if (url != string.Empty)
        {
            Sprite worksp = MyWorkTextureAlats.Instance.LoadAtlasSprite(url, workName);
            if (worksp != null)
            {
                _myworkList.Add(workName, worksp);
            }
        }
    }

    private void DisPlayMyWorks()
    {
        bool hasWork = (_myworkList != null && _myworkList.Count > 0);
        ShowWorksPanel.SetActive(hasWork);
        EmptyWork.SetActive(!hasWork);
        OnlyDisplayEdit(!_isEdit);
    }

    void OnlyDisplayEdit(bool isdisplay)
    {
        // Edit and OK are both hidden when there are no works or the album was opened "FromEat".
        // Otherwise exactly one of them shows: Edit when isdisplay is true.
        if (_myworkList != null && _myworkList.Count > 0 && _fromName != "FromEat")
        {
            EditBtn.gameObject.SetActive(isdisplay);
            OKBtn.gameObject.SetActive(!isdisplay);
        }
        else
        {
            EditBtn.gameObject.SetActive(false);
            OKBtn.gameObject.SetActive(false);
        }
    }

    void Refresh()
    {
        if (_myworkList.Count > 0)
        {
            float maxpage = _myworkList.Count / (float)NumPerPage;
            // Pulls the page back after works are removed. For example, if 12 works drop to 6
            // while on page 1, maxpage becomes 1.0 and the index becomes 0.
            if (_currentIndex >= maxpage)
            {
                _currentIndex = ((int)maxpage - 1);
            }
            if (_currentIndex >= 0 && _currentIndex < maxpage)
            {
                ToggleList[_currentIndex].isOn = true;
            }

            for (int i = 0; i < ToggleList.Count; i++)
            {
                // Toggles show only when there is more than one page, and only up to the page
                // count: 7 works give maxpage ≈ 1.17, which shows toggles 0 and 1.
                if (maxpage > 1 && maxpage > i)
                {
                    ToggleList[i].gameObject.SetActive(true);
                }
                else
                {
                    ToggleList[i].gameObject.SetActive(false);
                }
            }
            // The count text is not updated when the list is empty.
            CornorTip.text = "当前共有" + _myworkList.Count + "个作品";
        }
        // The page is drawn directly as well, because setting a toggle that is already on raises
        // no change event.
        SetWorkItemByPageIndex(_currentIndex);
        DisPlayMyWorks();
    }

    private void SetWorkItemByPageIndex(int pageindex)
    {
        if (_myworkList.Count > 0)
        {
            List<string> keyList = new List<string>(_myworkList.Keys);
            int spawnWorkCount = pageindex * NumPerPage;
            for (int i = spawnWorkCount, max = spawnWorkCount + NumPerPage; i < max; i++)
            {
                // Maps the global work index to a slot: on page 2, i runs from 12 to 17 and index
                // runs from 0 to 5.
                int index = NumPerPage - (max - i);
                if ((SingleWorks[index] != null))
                {
                    // Each slot's old item is destroyed before refilling, so slots past the last
                    // work on the final page get no new item.
                    Destroy(SingleWorks[index].gameObject);
                }
                if (keyList.Count > i && keyList[i] != null)
                {
                    Sprite sp;
                    _myworkList.TryGetValue(keyList[i], out sp);
                    UICakeAlbumWorkItem work = GameObject.Instantiate(SingleWork, WorkTrans) as UICakeAlbumWorkItem;
                    work.Open(keyList[i], sp, DeleteWork);
                    work.IsEdit = _isEdit;
                    work.gameObject.SetActive(true);
                    SingleWorks[index] = work;
                }
            }
        }
    }

    private void DeleteWork(string key)
    {
        // An item's delete button calls this after removing the saved record. Its slot is set to
        // null so that Refresh leaves alone the item, which destroys itself.
        _myworkList.Remove(key);
        for (int i = 0; i < SingleWorks.Length; i++)
        {
            if (SingleWorks[i] != null && SingleWorks[i].Key == key)
            {
                SingleWorks[i] = null;
                break;
            }
        }
        Refresh();
    }

    private void ReceivePicSaved()
    {
        // Restarts the loader so the whole album reloads after a picture is saved; stopping by
        // name works because the coroutine was started by name.
        StopCoroutine("LoadSprite");
        StartCoroutine("LoadSprite");
    }
}
