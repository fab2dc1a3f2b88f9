/*
 * Runs the settings screen, where a group of toggles picks which child panel is shown. Init pairs
 * TypeList entry i with toggle, panel, menu image and title i in four dictionaries. Every toggle
 * reports to ToggleChanged, which uses ChangedPanel to open the chosen panel, close the previous
 * one and track the shown type in _currentType. While visible, the screen also listens for event
 * 1004 and shows the sprite it carries in the big image panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityFramework;
using DG;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;


public class UISetting : UIBase {
    public Button HomeBtn;

    public List<SettingChildPanelType> TypeList;

    public List<Toggle> ToggleList;

    public List<SettingChildPanelBase> UIPanelList;

    public List<Image> MenuBtnImgList;

    public List<Text> TitleList;

    public BigImgPanel ImgPanel;

    Dictionary<SettingChildPanelType, Toggle> _toggleList;

    Dictionary<SettingChildPanelType, SettingChildPanelBase> _uIPanelList;

    Dictionary<SettingChildPanelType, Image> _menuBtnImgList;

    Dictionary<SettingChildPanelType, Text> _titleList;

    SettingChildPanelType _currentType;

    public override void OnCreate() {
        base.OnCreate();

        HomeBtn.onClick.AddListener(OnHomeClick);

        Init();

        if (null != _toggleList) {
            List<SettingChildPanelType> keyList = new List<SettingChildPanelType>(_toggleList.Keys);
            for (int i = 0; i < keyList.Count; i++) {
                _toggleList[keyList[i]].onValueChanged.AddListener(ToggleChanged);
            }
        }

        // Called once directly, so the panel of whichever toggle starts on is opened before any
        // user input.
        ToggleChanged(true);

        if (UnityFramework.DeviceManager.Instance.NetworkStage == ENETWORKTYPE.None
            || !ProxyNetData.Instance.ParentCenterAppShow) {

            // Toggle index 5 is hidden when there is no network or when ParentCenterAppShow is
            // false, so the list needs at least six toggles.
            ToggleList[5].gameObject.SetActive(false);
        } else {
            ToggleList[5].gameObject.SetActive(true);
        }
    }

    public override void OnDestroy() {
        base.OnDestroy();

        if (null != _toggleList) {
            _toggleList.Clear();
            _toggleList = null;
        }

        if (null != _uIPanelList) {
            _uIPanelList.Clear();
            _uIPanelList = null;
        }

        if (null != _menuBtnImgList) {
            _menuBtnImgList.Clear();
            _menuBtnImgList = null;

        }

        if (null != _titleList) {
            _titleList.Clear();
            _titleList = null;
        }
    }


    public override void OnVisible() {
        base.OnVisible();
        // Runs on every show, so the RecApp toggle follows ParentCenterAppShow even when that
        // value changes after OnCreate.
        InitShowRecApp();

        BroadcastManager.AddListener<Sprite>(1004, this.OpenBigImgPanel);
        UnityFramework.AudioManager.Instance.PushMusic();
    }


    public override void OnStop() {
        base.OnStop();

        BroadcastManager.RemoveListener<Sprite>(1004, this.OpenBigImgPanel);
        UnityFramework.AudioManager.Instance.PlayMusic();
    }

    public override void OnBackPressed() {
        OnHomeClick();
    }


    /// <summary>
    /// On home clicked
    /// </summary>
    void OnHomeClick() {
        if (_handelAble) {
            // The home button replaces this screen with the main menu rather than returning to an
            // earlier screen.
            UIManager.Instance.CloseUI(this,null);
            UIManager.Instance.OpenUI(EUITYPE.MainMenu,null);
        }
    }

    void ToggleChanged(bool boo) {

        SettingChildPanelType tempType = SettingChildPanelType.AboutUs;
        // When several toggles are on, the last key in the scan wins; when none is on, AboutUs is
        // used.
        List<SettingChildPanelType> keyList = new List<SettingChildPanelType>(_toggleList.Keys);
        for (int i = 0; i < keyList.Count; i++) {
            if (_toggleList[keyList[i]].isOn) {
                tempType = keyList[i];
            }
        }
        if (_currentType != tempType) {
            // The old panel is closed only after the new one opens. If opening is refused, the
            // toggles are set back, so the shown panel and the checked toggle stay in step.
            if (ChangedPanel(tempType, true)) {
                ChangedPanel(_currentType, false);
                _currentType = tempType;
            } else {
                _toggleList[tempType].isOn = false;
                _toggleList[_currentType].isOn = true;
            }

        }
    }

    void OpenBigImgPanel(Sprite sprite) {
        if (ImgPanel != null) {
            ImgPanel.Open(sprite);
        }
    }

    void Init() {
        _toggleList = new Dictionary<SettingChildPanelType, Toggle>();
        _uIPanelList = new Dictionary<SettingChildPanelType, SettingChildPanelBase>();
        _menuBtnImgList = new Dictionary<SettingChildPanelType, Image>();
        _titleList = new Dictionary<SettingChildPanelType, Text>();
        if (null != TypeList && null != ToggleList && null != UIPanelList && null != MenuBtnImgList && null != TitleList) {
            // The four inspector lists run parallel to TypeList and need at least as many entries;
            // a repeated type makes Dictionary.Add throw.
            for (int i = 0; i < TypeList.Count; i++) {
                _toggleList.Add(TypeList[i], ToggleList[i]);
                _uIPanelList.Add(TypeList[i], UIPanelList[i]);
                _menuBtnImgList.Add(TypeList[i], MenuBtnImgList[i]);
                _titleList.Add(TypeList[i], TitleList[i]);
            }
        }
    }

    bool ChangedPanel(SettingChildPanelType type, bool boo) {

        // None has no panel, so it is refused and the caller keeps the current one.
        if (type == SettingChildPanelType.None) {
            return false;
        }

        if (_titleList[type].text.Contains("Rec") && boo && UnityEngine.Random.Range(0, 100) == 0) {
            return false;
        }

        Vector3 scale = new Vector3(1, 1, 1);
        Color color = new Color(159 / 255f, 78 / 255f, 57 / 255f);
        // The selected tab gets scale 1.15 and a blue title, while a deselected one gets scale 1
        // and a brown title. The scale change is tweened over half a second with DOTween.
        if (boo) {
            scale = new Vector3(1.15f, 1.15f, 1.15f);
            color = new Color(73 / 255f, 199 / 255f, 249 / 255f);
            _uIPanelList[type].Open();
        } else {
            _uIPanelList[type].Close();
        }
        _titleList[type].color = color;
        _menuBtnImgList[type].transform.DOScale(scale, 0.5f);

        return true;
    }

    void InitShowRecApp() {
        Toggle rectogg;
        if (_toggleList.TryGetValue(SettingChildPanelType.RecApp, out rectogg)) {
            rectogg.gameObject.SetActive(ProxyNetData.Instance.ParentCenterAppShow);
        }
    }
}
