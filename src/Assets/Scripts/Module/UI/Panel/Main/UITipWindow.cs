using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

/// <summary>
/// 通用提示框：无网络、休息提醒、版本更新
/// </summary>
public class UITipWindow : UIBase
{
    public GameObject NormalBg;
    public GameObject TVBg;
    public Button CloseBtn;

    public Text Content;
    public Text LittleTitle;
    public Image FlowWarningTitle;

    public Button OkBtn;
    public Text OkText;
    public Button CancelBtn;
    public Text CancelText;

    private Callback _okCallback;
    private Callback _cancelCallback;

    public override void OnCreate()
    {
        base.OnCreate();
        OkBtn.onClick.AddListener(OnOkClick);
        CancelBtn.onClick.AddListener(OnCancelClick);
        CloseBtn.onClick.AddListener(OnCancelClick);
    }

    public override void OnStop()
    {
        base.OnStop();
        FlowWarningTitle.gameObject.SetActive(false);
        _okCallback = null;
        _cancelCallback = null;
    }

    public override void OnBackPressed()
    {
        if (CancelBtn.gameObject.activeSelf)
        {
            OnCancelClick();
        }
    }

    public void SetData(BgType type, string text, string ok, string cancel, Callback okCallback, Callback cancelCallback, string little = null)
    {
        NormalBg.SetActive(type != BgType.TV);
        TVBg.SetActive(type == BgType.TV);
        CloseBtn.gameObject.SetActive(type == BgType.Normal);

        Content.text = text;
        LittleTitle.gameObject.SetActive(!string.IsNullOrEmpty(little));
        LittleTitle.text = little ?? string.Empty;

        OkText.text = ok;
        CancelText.text = cancel;
        CancelBtn.gameObject.SetActive(!string.IsNullOrEmpty(cancel));

        _okCallback = okCallback;
        _cancelCallback = cancelCallback;
    }

    void OnOkClick()
    {
        if (_okCallback != null)
        {
            _okCallback();
        }
        else
        {
            UIManager.Instance.CloseUI(this);
        }
    }

    void OnCancelClick()
    {
        if (_cancelCallback != null)
        {
            _cancelCallback();
        }
        else
        {
            UIManager.Instance.CloseUI(this);
        }
    }
}
