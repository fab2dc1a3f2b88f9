/*
 * A panel fetches a redemption code for this device from the server, shows it, lets the player
 * copy it, and then either opens the partner app or offers a download page. Click handlers and the
 * code-result broadcast are registered in OnCreate and removed in OnDestroy. The device-uuid
 * broadcast is registered in OnVisible and removed in OnStop. Init shows placeholder text and asks
 * for the uuid, and ReceiveZCode later replaces _codeString and redraws it through Refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityFramework;
using DG.Tweening;
using cn.sharesdk.unity3d;

public class ADiscountActivity : UIBase 
{
    public static string CloseWebViewKey = "closewebviewkey";
    /// <summary>
    /// Package id used both to check whether the partner app is installed and as the target when
    /// jumping to it.
    /// </summary>
    private static string PackageName = "com.yizhe_temai"; //一折特卖包名(静态变量在类加载时赋值)

    public Button CloseBtn;
    public Button CopyCodeBtn;
	public Button GoSubmitBtn;
	public Button CancelBtn;
	public Button SureBtn;
	public Button GoDownloadBtn;
	public Button YiZheBtn;

	public Text CodeText;
	public GameObject NotIstalledTip;
	public GameObject GetCodeSuccessTip;
	public GameObject GreenBar;
    public GameObject NoneNetWorkTip;

    public ScrollRect ScrollView;

	/// <summary>
	/// Holds the placeholder, the received code, or an error tip, and is exactly what the copy
	/// button puts on the clipboard.
	/// </summary>
	private string _codeString = string.Empty;

    public override void OnCreate()
    {
        base.OnCreate();

        UmengHandle.Instance.Event(UmengEvent.discovery_yztuiguang);

        CopyCodeBtn.onClick.AddListener(OnCopyCodeBtnClick);
        GoSubmitBtn.onClick.AddListener(OnGoSubmitBtnClick);
		CloseBtn.onClick.AddListener(OnCloseBtnClick);
		// Both buttons share one handler, so they behave the same.
		YiZheBtn.onClick.AddListener(OnGoSubmitBtnClick);
		CancelBtn.onClick.AddListener(OnCancelBtnClick);
		SureBtn.onClick.AddListener(OnSureBtnClick);
		GoDownloadBtn.onClick.AddListener(OnGoDownloadBtnClick);
        ScrollView.onValueChanged.AddListener(OnValueChanged);

		// Stays registered for the panel's whole lifetime, so a code result that arrives while the
		// panel is hidden still updates _codeString.
		BroadcastManager.AddListener<string,string>((ushort)GameEventDefine.XR_GET_YIZHEYOUHUIQUAN_RESULT, ReceiveZCode);
    }

    public override void OnDestroy()
    {
        CopyCodeBtn.onClick.RemoveListener(OnCopyCodeBtnClick);
        GoSubmitBtn.onClick.RemoveListener(OnGoSubmitBtnClick);
		CloseBtn.onClick.RemoveListener(OnCloseBtnClick);
		YiZheBtn.onClick.RemoveListener(OnGoSubmitBtnClick);
		CancelBtn.onClick.RemoveListener(OnCancelBtnClick);
		SureBtn.onClick.RemoveListener(OnSureBtnClick);
		GoDownloadBtn.onClick.RemoveListener(OnGoDownloadBtnClick);
        ScrollView.onValueChanged.RemoveListener(OnValueChanged);
        base.OnDestroy();

		BroadcastManager.RemoveListener<string,string>((ushort)GameEventDefine.XR_GET_YIZHEYOUHUIQUAN_RESULT, ReceiveZCode);
    }

    public override void OnVisible()
    {
        base.OnVisible();
        // Re-registered on every show, so a uuid delivered asynchronously after Init still
        // triggers the code request. A uuid arriving after OnStop is ignored.
        BroadcastManager.AddListener<string>((ushort)GameEventDefine.SHARE_GET_DEVICE_UUID_RESULT, ReceiveDeviceUuid);
		Init();
    }

    public override void OnStop()
    {
		// Hides the open tips so they don't show again the next time the panel opens.
		if(NotIstalledTip.activeSelf)
		{
			NotIstalledTip.SetActive(false);
		}

		if(GetCodeSuccessTip.activeSelf)
		{
			GetCodeSuccessTip.SetActive(false);
		}

        BroadcastManager.RemoveListener<string>((ushort)GameEventDefine.SHARE_GET_DEVICE_UUID_RESULT, ReceiveDeviceUuid);
        base.OnStop();
    }

    public override void OnBackPressed()
    {
        OnCloseBtnClick();
    }

	//初始化
	void Init()
	{
		_codeString = "Z币领取码生成中";
        Refresh();

		// Appending to an empty string turns a null result into "", so Length can be read. An
		// empty uuid leaves the request to ReceiveDeviceUuid.
		string uuid = string.Empty;
		uuid += DeviceEventHandle.Instance.CallFunction<string>("GetDeviceUuid");

		if(uuid.Length > 0)
		{
			ProxyNetData.Instance.GetYizheZCode(uuid);
		}
	}

	//刷新
	void Refresh()
	{
		CodeText.text = _codeString;
	}

    //复制领取码
    void OnCopyCodeBtnClick()
	{
		// Copies whatever _codeString holds at the moment, which may be the placeholder or an
		// error tip. The confirmation tip shows only when the platform call returns true.
		bool boo = DeviceEventHandle.Instance.CallFunction<bool>("CopyTextToClipboard", _codeString);
		if(boo)
		{
			if(!GetCodeSuccessTip.activeSelf)
			{
				GetCodeSuccessTip.SetActive(true);
			}
		}
    }

    //进入一折优惠券
    void OnGoSubmitBtnClick()
    {
		// When offline, the handler shows the no-network tip for one second and does nothing else.
		if (!CmdNetStageWarring.CheckNetStage()) {
			StartCoroutine(HideNoneNetWorkTip());
			return;
		}

        if (!IsInstalledADiscountApp())
        {
            //前往一折特卖更新礼券
            NotIstalledTip.SetActive(true);
        }
        else
        {
            //跳转
            JumpToOtherPackage();
        }
    }

	IEnumerator HideNoneNetWorkTip() {
		NoneNetWorkTip.SetActive (true);
		yield return new WaitForSeconds (1f);
		NoneNetWorkTip.SetActive (false);
	}

	//返回
    public void OnCloseBtnClick()
    {
		CloseUI();
	}

    void CloseUI()
    {
        UIManager.Instance.CloseUI(this);
    }

	//取消
	void OnCancelBtnClick()
	{
		if(NotIstalledTip.activeSelf)
		{
			NotIstalledTip.SetActive(false);
		}
	}

	//确认
	void OnSureBtnClick()
	{
		if(GetCodeSuccessTip.activeSelf)
		{
			GetCodeSuccessTip.SetActive(false);
		}
	}

	//下载
	void OnGoDownloadBtnClick()
	{
		if(NotIstalledTip.activeSelf)
		{
			NotIstalledTip.SetActive(false);
		}

		string url = "http://downloads.example/apps.php";

		DeviceEventHandle.Instance.CallFunction("ShowWebView",url,"一折特卖APP下载");
	}

	/// <summary>
	/// Only the exact, case-sensitive string "true" shows the copy tip. Any other value is ignored.
	/// </summary>
	public void CopySuccessCallback(string boo)
	{
		if ("true".Equals (boo))  
		{
			if(!GetCodeSuccessTip.activeSelf)
			{
				GetCodeSuccessTip.SetActive(true);
			}
		}
	}

	//领取一折优惠券兑换码
	void ReceiveZCode(string stateStr, string code)
	{
		int state = XRCONST.STATE_SIGN_VERIFY_FAIL;

		// If stateStr can't be parsed, TryParse sets state to 0 and the block is skipped. Refresh
		// then only redraws the current text, so the placeholder stays.
		if(int.TryParse(stateStr, out state))
		{
			string resultTip = string.Empty;

			switch (state) 
			{
			case XRCONST.SUCCESS:
				resultTip = "领取成功";
				break;
			case XRCONST.STATE_SIGN_VERIFY_FAIL:
				resultTip = "104:校验失败，可能是伪客户端";
				break;
			case XRCONST.STATE_EXCHANGE_CODE_SUCCESS:
				resultTip = "领取成功";
				break;
			case XRCONST.STATE_DB_UPDATE_ERROR:
				resultTip = "106:数据库更新失败";
				break;
			case XRCONST.STATE_COMMON_EXCHANGE_CODE_NOT_EXIST:
				resultTip = "107:没有兑换码了";
				break;
			case XRCONST.STATE_COMMON_USER_OVER_LIMIT:
				resultTip = "108:没有玩游戏，不能领取";
				break;
				default:
				resultTip = "-1:异常事件";
				break;
			}

			// Only these two states store the server code. Every other state shows a toast, and
			// its tip text takes the code's place on screen and in the clipboard.
			if(state ==  XRCONST.SUCCESS || state ==  XRCONST.STATE_EXCHANGE_CODE_SUCCESS)
			{
				_codeString = code;
			}
			else
			{
				DeviceEventHandle.Instance.CallFunction("MakeToast", resultTip);
				_codeString =  resultTip;
			}
		}

		Refresh ();
	}

	//收到设备UUID
	void ReceiveDeviceUuid(string uuid)
	{
		if(uuid != null && uuid.Length > 0)
		{
			ProxyNetData.Instance.GetYizheZCode(uuid);
		}
	}

	//跳转到一折特卖应用市场
	void JumpToOtherPackage()
	{
		DeviceEventHandle.Instance.CallFunction ("JumpToOtherPackage", PackageName);
	}

	//是否安装一折特卖应用
	bool IsInstalledADiscountApp()
	{
		return DeviceEventHandle.Instance.CallFunction<bool> ("IsInstalledPackage", PackageName);
	}

	/// <summary>
	/// Clamps the normalized position to the range 0 to 1. For example, an elastic overscroll to y
	/// = 1.05 is snapped back to 1, so the content can't be dragged past either end.
	/// </summary>
	void OnValueChanged( Vector2 value )
	{
		if (value.y > 1) {
			ScrollView.verticalNormalizedPosition = 1; 
		} else if (value.y < 0) {
			ScrollView.verticalNormalizedPosition = 0; 
		}
	}
}
