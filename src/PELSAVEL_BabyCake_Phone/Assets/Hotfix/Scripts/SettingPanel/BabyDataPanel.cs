using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class BabyDataPanel : MonoBehaviour {
    public Button SaveBtn;

    public Button PortraitBtn;
    public InputField NameInput;
    public InputField DateInput;
    public Toggle TogglePrince;
    public Toggle TogglePrincess;
    public Image BoyTog;
    public Image GirlTog;
    public Image Head;
    public Text UploadTip;
    public DatePanel DateP;

    public Button CancelBtn;
    public Button GetPicBtn;
    public Button ToCameraBtn;
    public GameObject TakePicChoose;
    private List<string> _babyDataList;
    private Callback _saveCallback;
    private bool _handleAble;
    void Start () {
        EventListener();
    }

    public void Open(Callback callback, List<string> babyDataList)
    {
        _saveCallback = callback;
        _babyDataList = babyDataList;
        Refresh();
        gameObject.SetActive(true);
        _handleAble = true;
        BroadcastManager.AddListener<string>((ushort)EUIEVENTID.EUIEVENTID_REFRESH_SETTING_AVATER, OnAvaterCallBack);
    }

    public void Close()
    {
        BroadcastManager.RemoveListener<string>((ushort)EUIEVENTID.EUIEVENTID_REFRESH_SETTING_AVATER, OnAvaterCallBack);
        gameObject.SetActive(false);
    }
    public void ChooseDate()
    {
        DateP.gameObject.SetActive(true);
        DateP.Open(SetDate);
    }

    private void EventListener()
    {
        PortraitBtn.onClick.AddListener(OnPortraitClick);
        CancelBtn.onClick.AddListener(OnCancelClick);
        GetPicBtn.onClick.AddListener(OnGetPicClick);
        ToCameraBtn.onClick.AddListener(OnToCameraClick);
        SaveBtn.onClick.AddListener(OnSaveClick);
        DateInput.GetComponent<Button>().onClick.AddListener(ChooseDate);
        NameInput.onValueChanged.AddListener(OnNameChanged);
        TogglePrince.onValueChanged.AddListener(OnTogPriceChanged);
        TogglePrincess.onValueChanged.AddListener(OnTogPricessChanged);
    }

    private void Refresh()
    {
        NameInput.text = _babyDataList[(int)eBabyDataList.Name];
        DateInput.text = _babyDataList[(int)eBabyDataList.Birth];
        GirlTog.gameObject.SetActive(false);
        BoyTog.gameObject.SetActive(true);
        if ("1".Equals(_babyDataList[(int)eBabyDataList.Sex]))
        {
            GirlTog.gameObject.SetActive(true);
            BoyTog.gameObject.SetActive(false);
        }
        SetPortrait();
    }

    private void OnPortraitClick()
    {
        TakePicChoose.gameObject.SetActive(true);
        SaveBtn.gameObject.SetActive(false);
    }

    private void OnCancelClick()
    {
        TakePicChoose.gameObject.SetActive(false);
        SaveBtn.gameObject.SetActive(true);
    }

    private void OnGetPicClick()
    {
        OnCancelClick();
        DeviceEventHandle.Instance.CallFunction("SettingAvaterFormMobile", new object[] { "DeviceEventHandle", "OnAvaterCallBack", "userHeadImage.png", "2" });
    }

    private void OnToCameraClick()
    {
        OnCancelClick();
        DeviceEventHandle.Instance.CallFunction("SettingAvaterFormMobile", new object[] { "DeviceEventHandle", "OnAvaterCallBack", "userHeadImage.png", "1" });
    }

    private void OnSaveClick()
    {
        if (_handleAble)
        {
            ProxyPlayer.Instance.SaveDatas(_babyDataList);
            SavePortraitPic();
            if (_saveCallback != null)
            {
                _saveCallback();
            }
            Close();
        }
    }
    
    private void OnNameChanged(string text)
    {
        _babyDataList[(int)eBabyDataList.Name] = NameInput.text;
    }

    private void OnTogPriceChanged(bool boo)
    {
        if (_handleAble && boo)
        {
            GirlTog.gameObject.SetActive(false);
            BoyTog.gameObject.SetActive(true);
            _babyDataList[(int)eBabyDataList.Sex] = "0";
        }
    }

    private void OnTogPricessChanged(bool boo)
    {
        if (_handleAble && boo)
        {
            GirlTog.gameObject.SetActive(true);
            BoyTog.gameObject.SetActive(false);
            _babyDataList[(int)eBabyDataList.Sex] = "1";
        }
    }

    private void OnAvaterCallBack(string strResult)
    {
        if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Success.ToString()))
        {
                StartCoroutine(LoadTexture("userHeadImage.png"));
        }
    }

    private void SetPortrait()
    {
        Texture2D texture = null;
        string DataPath = string.Empty;
#if UNITY_ANDROID || UNITY_IOS
        DataPath = Application.persistentDataPath;
#endif
        if (System.IO.File.Exists(DataPath + "/userHeadImage.png"))
        {
            texture = FileTool.LoadTextureFile(DataPath, "userHeadImage.png");
            if (texture != null)
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                Head.sprite = sprite;
                UploadTip.gameObject.SetActive(false);
            }
        }
    }

    private void SavePortraitPic()
    {
        Sprite sprite = Head.sprite;
        if (sprite != null && sprite.name != "UI_Setting_Head")
        {
            byte[] bytes = sprite.texture.EncodeToPNG();
            string DataPath = string.Empty;
#if UNITY_ANDROID || UNITY_IOS
            DataPath = Application.persistentDataPath;
#endif
            System.IO.File.WriteAllBytes(DataPath + "/userHeadImage.png", bytes);
        }
    }

    private void SetDate(string x, string y, string z)
    {
        DateInput.text = x + "-" + y + "-" + z;
        _babyDataList[(int)eBabyDataList.Birth] = x + "-" + y + "-" + z;
    }

    IEnumerator LoadTexture(string name)
    {
        Debug.Log("BabyDataPanel LoadTexture");
        string DataPath = string.Empty;
#if UNITY_ANDROID || UNITY_IOS
        DataPath = Application.persistentDataPath;
#endif
        Texture2D texture = FileTool.LoadTextureFile(DataPath, name);
        if (texture != null)
        {
            Debug.Log("BabyDataPanel LoadTexture Success");
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            Head.sprite = sprite;
            UploadTip.gameObject.SetActive(false);
        }
        yield return null;
    }
}
