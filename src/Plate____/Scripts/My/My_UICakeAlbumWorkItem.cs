/*
 * Drives one album tile. Open fills it with a work's key and sprite and wires its share, delete
 * and save buttons. The album sets IsEdit to switch between delete mode and share/save mode. Share
 * and save are limited to one press every two seconds through _handleAble and ResetHandleAble.
 * Delete reports the key to the album before the tile destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UICakeAlbumWorkItem : MonoBehaviour
{
    Sprite _mywork;

    bool _handleAble = false;
    public string Key;

    public Button ShareBtn;
    public Button DelBtn;
    public Button LoadBtn;

    public Image WorkImage;

    Callback<string> _beforeDel;

    bool _isLoad = false;
    bool _isEdit = false;

    public void Open(string key, Sprite mywork, Callback<string> beforeDel)
    {
        AddListener();

        _handleAble = true;
        // A key containing a comma marks a work already saved to the photos, so the save button is
        // hidden and unhooked.
        if (key.Contains(","))
        {
            IsLoad = true;
        }
        Key = key;
        _mywork = mywork;
        _beforeDel = beforeDel;
        if (mywork != null)
        {
            WorkImage.sprite = mywork;
        }
    }

    public void Close()
    {
        RemoveListener();
        Destroy(gameObject);
    }

    #region 监听

    void AddListener()
    {
        ShareBtn.onClick.AddListener(OnShareBtnClick);
        DelBtn.onClick.AddListener(OnDelBtnClick);
        LoadBtn.onClick.AddListener(OnLoadBtnClick);
    }

    void RemoveListener()
    {
        ShareBtn.onClick.RemoveListener(OnShareBtnClick);
        DelBtn.onClick.RemoveListener(OnDelBtnClick);
        LoadBtn.onClick.RemoveListener(OnLoadBtnClick);
    }

    #endregion

    #region 响应

    public bool IsEdit
    {
        set
        {
            _isEdit = value;
            ChangePanel(value);
        }
    }

    void ChangePanel(bool isEdit)
    {
        // In edit mode only delete is offered and the share button is unhooked. Leaving edit mode
        // hooks share again and shows save only for works not yet saved.
        if (isEdit == true)
        {
            DelBtn.gameObject.SetActive(true);
            LoadBtn.gameObject.SetActive(false);
            ShareBtn.onClick.RemoveListener(OnShareBtnClick);
        }
        else
        {
            if (!_isLoad)
            {
                LoadBtn.gameObject.SetActive(true);
            }
            DelBtn.gameObject.SetActive(false);
            ShareBtn.onClick.AddListener(OnShareBtnClick);
        }
    }

    void OnShareBtnClick()
    {
        string url = MyWorkFile.Instance.GetUrlByFilename(Key);

        if (_handleAble && url != string.Empty)
        {
            // Repeat presses are blocked for two seconds; the share panel receives its data later
            // through SetPath.
            _handleAble = false;
            Invoke("ResetHandleAble", 2f);
            UIManager.Instance.OpenUI(EUITYPE.SharePanel, SetPath);
            UmengHandle.Instance.Event(UmengEvent.myworks_share);
        }
    }

    void OnDelBtnClick()
    {
        if (_handleAble)
        {
            // The album is told through _beforeDel before Close destroys this tile, so it can
            // clear its slot and redraw.
            MyWorkFile.Instance.DelMyWorkPrefs(Key);
            _beforeDel(Key);
            Close();
            UmengHandle.Instance.Event(UmengEvent.myworks_delete);
        }
    }

    void OnLoadBtnClick()
    {
        if (_handleAble)
        {
            _handleAble = false;
            Invoke("ResetHandleAble", 2f);
            string url = MyWorkFile.Instance.GetUrlByFilename(Key);
            if (url != string.Empty)
            {
                MyWorkFile.Instance.LoadMyWorkToPhoto(Key);
            }
            // The event is logged even when the work has no stored path and nothing is saved.
            UmengHandle.Instance.Event(UmengEvent.myworks_down);
        }
    }

    public bool IsLoad
    {
        get
        {
            return _isLoad;
        }
        private set
        {
            _isLoad = value;
            if (value)
            {
                LoadBtn.onClick.RemoveListener(OnLoadBtnClick);
                LoadBtn.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    private void ResetHandleAble()
    {
        _handleAble = true;
    }

    private void SetPath(UIBase ui)
    {
        // Looks up the work's path and passes it, with the sprite, to the opened panel, which is
        // taken to be a UISharePanel.
        string url = MyWorkFile.Instance.GetUrlByFilename(Key);
        (ui as UISharePanel).Init(url, _mywork);
    }
}
