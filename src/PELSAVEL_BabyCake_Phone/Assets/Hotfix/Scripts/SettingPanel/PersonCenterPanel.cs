/*
 * Settings page showing the baby's name, age, sex frame and portrait. Open wires the buttons,
 * reloads the shared baby data list from ProxyPlayer, fills the labels and then activates the
 * panel through the base class. The portrait, age and name buttons all hand that list to the
 * editing panel with ReLoadData as the save callback, so saving there redraws this page. The works
 * button opens the cake album with a callback that can close the whole settings UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class PersonCenterPanel : SettingChildPanelBase
{
    public Button WorkBtn;
    public Button PortraitBtn;
    public Button AgeBtn;
    public Button NameBtn;
    public GameObject BoyFrame;
    public GameObject GirlFrame;
    public Sprite BoyDefaultHead;
    public Sprite GirlDefaultHead;
    public GameObject DefaultPanel;
    public BabyDataPanel BabyPanel;
    public Image PortraitImg;

    private List<string> _babyDataList;
    /// <summary>
    /// Stays false until Open runs, so clicks before that do nothing.
    /// </summary>
    private bool _handleAble;

    public override void Open(Callback callback = null)
    {
        EventListener();
        Init();
        Refresh();
        _handleAble = true;
        base.Open();
    }

    private void EventListener()
    {
        WorkBtn.onClick.AddListener(OnWorkClick);
        PortraitBtn.onClick.AddListener(OnPortraitClick);
        AgeBtn.onClick.AddListener(OnPortraitClick);
        NameBtn.onClick.AddListener(OnPortraitClick);
    }

    private void Init()
    {
        ProxyPlayer.Instance.InitBabyDataList();
        _babyDataList = ProxyPlayer.Instance.BabyDataList;
    }

    private void Refresh()
    {
        if(_babyDataList != null)
        {
            SetName(_babyDataList[(int) eBabyDataList.Name]);
            SetAge(_babyDataList[(int) eBabyDataList.Birth]);
            SetSex(_babyDataList[(int) eBabyDataList.Sex]);
            // SetSex must run first, because SetPortrait picks the default head from whichever
            // frame is active.
            SetPortrait();
        }
        DefaultPanel.gameObject.SetActive(true);
        if (BabyPanel.gameObject.activeSelf)
        {
            BabyPanel.Close();
        }
    }

    private void OnWorkClick()
    {
        if (_handleAble)
        {
            UIManager.Instance.OpenUI(EUITYPE.CakeAlbum, SetCakeAlbumCallback);

            // Also reports an analytics event for opening the works album.
            UmengHandle.Instance.Event(UmengEvent.parents_babydata_myworks,null);
        }
            
    }
    private void OnPortraitClick()
    {
        if (_handleAble && BabyPanel != null)
        {
            DefaultPanel.gameObject.SetActive(false);
            BabyPanel.Open(ReLoadData, _babyDataList);
        }
    }

    private void ReLoadData()
    {
        Init();
        Refresh();
    }

    private void SetName(string name)
    {
        var txt = NameBtn.GetComponentInChildren<Text>(true);
        // An empty name shows the placeholder label instead.
        if (name != string.Empty)
        {
            txt.text = name;
        }
        else
        {
            txt.text = "宝宝的名字";
        }
    }

    private void SetAge(string birth)
    {
        var txt = AgeBtn.GetComponentInChildren<Text>(true);
        if (birth != string.Empty)
        {
            var birthTime = DateTime.Parse(birth);
            // Age uses only the year and month differences; days are ignored. For a birth in month
            // 11, with month 3 three years later, 3 years and -8 months become 2 years and 4
            // months.
            var year = System.DateTime.Now.Year - birthTime.Year;
            var month = System.DateTime.Now.Month - birthTime.Month;
            if (month < 0)
            {
                // A zero year difference is not lowered: born in month 5 of this year with the
                // current month 3, this shows 10 months.
                if(year > 0)
                {
                   year--;
                }
                month += 12;
            }
            if (year <= 0)
            {
                txt.text = month +"个月";
            }
            else
            {
                if (month == 0)
                {
                    txt.text = year + "岁";
                } else
                {
                    txt.text = year + "岁" + month + "个月";
                }
                
            }
            AgeBtn.gameObject.SetActive(true);

        }
        else
        {
            // With no birth date, the age button is hidden.
            AgeBtn.gameObject.SetActive(false);
        }
    }

    private void SetSex(string sex)
    {
        BoyFrame.gameObject.SetActive(true);
        GirlFrame.gameObject.SetActive(false);
        if ("1".Equals(sex))
        {
            BoyFrame.gameObject.SetActive(false);
            GirlFrame.gameObject.SetActive(true);
        }
    }


    private void SetPortrait()
    {
        Texture2D texture = null;
        string DataPath = Application.persistentDataPath;
        var headIcon = string.Empty;
        if(System.IO.File.Exists(DataPath + "/userHeadImage.png"))
        {
            headIcon = DataPath + "/userHeadImage.png";
        } 
        if(headIcon != string.Empty)
        {
            texture = FileTool.LoadTextureFile(DataPath, "userHeadImage.png");
            if (texture != null)
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                PortraitImg.sprite = sprite;
            }
        } 

        // When there is no saved portrait or it fails to load, the default head for the active sex
        // frame is used.
        if (texture == null)
        {
            if (GirlFrame.activeSelf)
            {
                PortraitImg.sprite = GirlDefaultHead;
            }
            else
            {
                PortraitImg.sprite = BoyDefaultHead;
            }
        }
       
    }

    private void SetCakeAlbumCallback(UIBase uI)
    {
        var uic = (UICakeAlbum)uI;
        // Gives the album a way to close the settings UI, along with an entrance tag.
        uic.SetEntrance(CloseSetting, "FromSetting");
        uic.ClosePalyBGMable = false;
    }

    private void CloseSetting()
    {
        UIManager.Instance.CloseUI(EUITYPE.Setting, null);
    }
}
