/*
 * Collects a feedback message and contact text and mails them, with device brand, OS version and
 * app version, through an SMTP client. A submit click checks length and network, shows the loading
 * mask, starts a 30-second timeout coroutine and calls SendMail, which sends asynchronously. The
 * completion callback only records the outcome in _sendState. FixedUpdate picks that up, resets it
 * to None and runs the success or failure handler, which hides the mask, shows a toast and stops
 * the timeout. _mailSent gates the whole cycle: it blocks a second send, and once it is cleared,
 * late callbacks are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Configuration;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

/// <summary>
/// 意见反馈
/// </summary>
public class FeedBackPanel : SettingChildPanelBase
{
    public Text CountText;
    public InputField Message;
    public InputField Address;
    public Button SubmitBtn;
    public Button JumpBtn;
    public Image LoadingMask;

    /// <summary>
    /// True from the start of SendMail until success, failure or the skip button. While it is
    /// false, completion callbacks change nothing.
    /// </summary>
    private bool _mailSent = false;
    /// <summary>
    /// Written by SendCompletedCallback, then read and reset to None by FixedUpdate so each outcome
    /// is handled once.
    /// </summary>
    private SendState _sendState;
    /// <summary>
    /// Current message length, updated by OnValueChanged and reset to 0 by Init.
    /// </summary>
    private int _length;
    private string _warnLimit = "请输入3-100字！";
    private string _successSubmit = "提交成功！感谢你的反馈！";
    private string _failedSubmit = "提交失败.......";
    /// <summary>
    /// Set in Open; nothing in this class clears it.
    /// </summary>
    private bool _handleAble;
    private SmtpSpecifiedPickupDirectoryElement _unuse = new SmtpSpecifiedPickupDirectoryElement();    //防止报错

    #region 监听Update State
    private void Awake()
    {
        EventListener();
    }

    private void FixedUpdate()
    {
        if (_mailSent)
        {
            if (_sendState == SendState.Success)
            {
                // Reset before the handler runs so the next FixedUpdate does not run it again.
                _sendState = SendState.None;
                OnSendSuccess();
            }
            else if (_sendState == SendState.Failed)
            {
                _sendState = SendState.None;
                OnSendFailed();
            }
        }
    }
    #endregion



    public override void Open(Callback callback = null)
    {
        base.Open();
        Init();
        _handleAble = true;
    }

    private void OnSubmitClick()
    {
        if (_handleAble)
        {
            // Only the lower bound is checked here; with fewer than 3 characters nothing is sent.
            if (_length < 3)
            {
                CmdNetStageWarring.ShowToast(_warnLimit);
                return;
            }
            if (!CmdNetStageWarring.CheckNetStage())
            {
                CmdNetStageWarring.ShowToast("当前无网络");
                return;
            }
            LoadingMask.gameObject.SetActive(true);
            // Started by name so that StopCoroutine("WaitToTimeout") in the skip, success and
            // failure paths can stop it. Unity stops a string-started coroutine only by the same
            // string.
            StartCoroutine("WaitToTimeout", 30);
            SendMail();
        }
    }

    /// <summary>
    /// 跳过
    /// </summary>
    private void OnJumpClick()
    {
        // The visible mask stands for a send in progress. Clearing _mailSent turns any later
        // completion callback into a no-op.
        if (LoadingMask.gameObject.activeSelf)
        {
            StopCoroutine("WaitToTimeout");
            LoadingMask.gameObject.SetActive(false);
            _mailSent = false;
        }
    }

    /// <summary>
    /// 输入暂时不实时检测邮箱账号是否合格
    /// </summary>
    /// <param name="value"></param>
    private void OnValueChanged(string value)
    {
        _length = value.Length;
        CountText.text = _length + "/100";
    }

    /// <summary>
    /// 发送成功or失败回调
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
    {
        string token = (string)e.UserState;
        if (_mailSent)
        {
            // A cancelled send with no error matches neither branch, so _sendState stays unchanged
            // and only the timeout ends the wait.
            if (e.Cancelled == false && e.Error == null)
            {
                Debug.Log("Message sent.");
                _sendState = SendState.Success;
            }
            else if (e.Error != null)
            {
                _sendState = SendState.Failed;
            }
        }
    }

    /// <summary>
    /// 事件监听
    /// </summary>
    private void EventListener()
    {
        Message.onValueChanged.AddListener(OnValueChanged);
        SubmitBtn.onClick.AddListener(OnSubmitClick);
        JumpBtn.onClick.AddListener(OnJumpClick);
    }

    private void Init()
    {
        _length = 0;
        Message.text = string.Empty;
        Address.text = string.Empty;
        LoadingMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// 发送邮件
    /// </summary>
    private void SendMail()
    {
        // A second click while a send is in flight does nothing, because _mailSent is already
        // true.
        if (!_mailSent)
        {
            _mailSent = true;
            // Fields are separated by "\n\r" pairs, and the contact text goes in exactly as typed.
            string body = "\r做蛋糕\n\n\r联系方式：" + Address.text +
                "\n\r反馈：" + Message.text +
                "\n\r手机标识：" + DeviceManager.Instance.CurrentDevice.Brand +
                "\n\r操作系统：" + DeviceManager.Instance.CurrentDevice.OSVersion +
                "\n\rapp版本号：" + GetAppVersion();
            SmtpClient client = new SmtpClient("smtp.exmail.qq.com")         //腾讯企业邮箱
            {
                Port = 25,            //端口
                EnableSsl = true,
                UseDefaultCredentials = false,
                Timeout = 1,          //超时
                Credentials = new NetworkCredential("feedback-sender@mail.example", "YOUR_SMTP_PASSWORD")
            };


            MailMessage mail = new MailMessage(new MailAddress("feedback-sender@mail.example"), new MailAddress("feedback-inbox@mail.example"));
            mail.Body = body;
            mail.BodyEncoding = Encoding.UTF8;
            mail.Subject = "做蛋糕-意见反馈";
            mail.SubjectEncoding = Encoding.UTF8;
            Debug.Log("start...");
            // This callback is process-wide on ServicePointManager and accepts a server
            // certificate only when there are no SSL policy errors. It applies to every later
            // request made through that manager as well.
            ServicePointManager.ServerCertificateValidationCallback = delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };
            // The second argument is the user token, read back as e.UserState in
            // SendCompletedCallback.
            client.SendAsync(mail, "feedback-sender@mail.example");
            client.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);

        }


    }

    /// <summary>
    /// 邮件回调
    /// </summary>
    private void OnSendSuccess()
    {
        if (_mailSent)
        {
            // Init clears both inputs and the length, so a successful send leaves an empty form.
            // The failure path keeps the text for another try.
            Init();
            LoadingMask.gameObject.SetActive(false);
            CmdNetStageWarring.ShowToast(_successSubmit);
            StopCoroutine("WaitToTimeout");
            _mailSent = false;
        }
    }

    /// <summary>
    /// 邮件回调
    /// </summary>
    private void OnSendFailed()
    {
        if (_mailSent)
        {
            LoadingMask.gameObject.SetActive(false);
            CmdNetStageWarring.ShowToast(_failedSubmit);
            StopCoroutine("WaitToTimeout");
            _mailSent = false;
        }
    }

    /// <summary>
    /// 协程统一提交超时时长
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IEnumerator WaitToTimeout(float time)
    {
        // Counted in scaled game time, so it stretches or stops with Time.timeScale.
        yield return new WaitForSeconds(time);
        if (LoadingMask.gameObject.activeSelf)
        {
            LoadingMask.gameObject.SetActive(false);
            CmdNetStageWarring.ShowToast("超时");
        }

    }

    /// <summary>
    /// 邮箱验证
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    private static bool IsEmail(string source)
    {
        Regex regex = new Regex(@"^[A-Za-z0-9](([_\.\-]?[a-zA-Z0-9]+)*)@([A-Za-z0-9]+)(([\.\-]?[a-zA-Z0-9]+)*)\.([A-Za-z]{2,})$");
        return regex.IsMatch(source);
    }

    /// <summary>
    /// QQ验证
    /// </summary>
    /// <param name="source"></param>
    private static bool IsQQ(string source)
    {
        // The * lets the empty string match, as well as any run of digits.
        Regex regex = new Regex(@"^[0-9]*$");
        return regex.IsMatch(source);
    }

    /// <summary>
    /// 获取版本号
    /// </summary>
    /// <returns></returns>
    private string GetAppVersion()
    {
        string str = Application.version;
        // Keeps the first five characters, so "1.2.34" gives "V1.2.3". Shorter strings take three
        // characters plus ".0", so "1.2" becomes "V1.2.0".
        if (str.Length >= 5)
        {
            str = "V" + str.Substring(0, 5);
        }
        else
        {
            str = "V" + str.Substring(0, 3) + ".0";
        }
        return str;
    }
}
