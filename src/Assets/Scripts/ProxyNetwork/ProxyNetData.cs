/*
 * Holds the app's server-fed content in a lazily created singleton: start ad, discovery lists,
 * parent center entries, share, navigation, popup ad, version update, about-us and a parent-center
 * button switch. InitNetData sends one HTTP request per block through NetworkManager and hands
 * each request a static decoder from CmdRequestData. Those decoders later write the parsed
 * results, and the matching *Inited flag, back into this instance. A block is requested only while
 * its flag is false and the device reports a network, so blocks that already loaded are skipped. A
 * listener on the network-stage message reruns InitNetData when the connection comes back from
 * NONE, which retries only the blocks still missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;

public class ProxyNetData : ProxyBase
{
    /// <summary>
    /// Message ids for BroadcastManager: MsgNetStageChanged carries the previous and current
    /// ENETWORKTYPE, and MsgStartAdReady carries the new StartAdInfo.
    /// </summary>
    private const ushort MsgNetStageChanged = 2;
    private const ushort MsgStartAdReady = 2018;

    public bool AnimationAble = true;
    public ProxyNetData() : base(EPROXYTYPE.ProxyNetData) { }
    private static ProxyNetData _instance;
    private StartAdInfo _startAd;

    public StartAdInfo StartAd
    {
        get { return _startAd; }
        // Every assignment is broadcast at once, null included; DecodeStartAd assigns it only
        // after the object is fully built.
        set
        {
            _startAd = value;

            BroadcastManager.Broadcast(MsgStartAdReady, _startAd);
        }
    }

    public List<DiscoveryInfo> DiscoveryAd;
    public List<DiscoveryInfo> DiscoveryNew;
    public List<DiscoveryInfo> DiscoveryHot;
    /// <summary>
    /// Discovery "list" entries keyed by the page string passed to InitDiscover. InitDiscover
    /// creates the dictionary before the first request, and DecodeDiscover only replaces the entry
    /// for pages whose response had a "list".
    /// </summary>
    public Dictionary<string, List<DiscoveryInfo>> DiscoveryValue;

    public List<ParentCenter> ParentCenterAd;
    public List<ParentCenter> ParentCenterValue;

    public ShareInfo ShareData;

    public Dictionary<string,NavInfo> NavInfos;

	public PopAdInfo PopAdInfo;

    public VerUpInfo verUpInfo;

    public AboutusInfo AboutusInfo;

    public bool ParentCenterAppShow;

    public static ProxyNetData Instance
    {
        get
        {
            if (_instance == null)
                _instance = new ProxyNetData();
            return _instance;
        }
    }

    /// <summary>
    /// Clearing _instance means the next Instance access builds a fresh proxy with empty data and
    /// all flags false.
    /// </summary>
    protected override void End()
    {
        base.End();

        _instance = null;
    }

    protected override void AddListener()
    {
        base.AddListener();
        // NetworkStageChanged acts only on a NONE-to-connected transition, so other stage changes
        // trigger no requests.
        BroadcastManager.AddListener<ENETWORKTYPE, ENETWORKTYPE>(MsgNetStageChanged, NetworkStageChanged);
    }

    protected override void ReleaseListener()
    {
        base.ReleaseListener();
        BroadcastManager.RemoveListener<ENETWORKTYPE, ENETWORKTYPE>(MsgNetStageChanged, NetworkStageChanged);
    }

    /// <summary>
    /// Each step only issues a request; the fields are filled later by the CmdRequestData decoders.
    /// SaveDailyUpdate stamps today's date in PlayerPrefs on every call, whether or not any request
    /// succeeds.
    /// </summary>
    public void InitNetData()
    {
        InitStartAd();
        InitDiscover("1");
        InitParentCenter();
        InitShare();
        SaveDailyUpdate();
        InitNavigation();
        InitPopAd();
        InitVerUpdate();
        InitAboutUs();
		InitParentCenterAppShow();
    }
    private void InitStartAd()
    {
        if (StartAdInited == false)
        {
            // No request is made while offline, and the flag stays false so the reconnect handler
            // can retry.
            if(DeviceManager.Instance.NetworkStage != ENETWORKTYPE.NONE)
            {
                NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=start_ad", CmdRequestData.DecodeStartAd);
            }
        }
    }

    /// <summary>
    /// Unlike the other loaders there is no Inited guard, so every call refetches the given page;
    /// InitNetData always asks for page "1".
    /// </summary>
    public void InitDiscover(string page)
    {
        if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.NONE)
        {
            if (DiscoveryValue == null)
            {
                DiscoveryValue = new Dictionary<string, List<DiscoveryInfo>>();
            }
            var handler = NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=news&p=" + page,
                                                                CmdRequestData.DecodeDiscover);
            // The page travels with the handle so DecodeDiscover knows which DiscoveryValue entry
            // to fill and which page to report in its broadcast.
            handler.CustomParameter = page;
        }
    }

    private void InitParentCenter()
    {
            // If either flag is false, both requests are sent, so an already-loaded block can be
            // fetched again.
            if (ParentCenterAdInited == false || ParentCenterValueInited == false)
            {
                if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.NONE)
                {

                    NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=parent_center_ad", CmdRequestData.DecodeParentCenterAd);
                    NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=parent_center_app_recommend", CmdRequestData.DecodeParentCenter);
                }
            }
    }

    private void InitShare()
    {
            if (ShareDataInited == false)
            {
                if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.NONE)
                {
                    NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=share", CmdRequestData.DecodeShare);
                }
            }
    }

    private void InitNavigation()
    {
        if (NavigationInited == false)
        {
            if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.NONE)
            {
                NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=index_nav", CmdRequestData.DecodeNavigation);
            }
        }
    }

	private void InitPopAd()
	{
		if (PopAdInited == false)
		{
			if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.NONE)
			{
				NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=home_pop_ad", CmdRequestData.DecodePopAd);
			}
		}
	}

    private void InitVerUpdate()
    {
        if (VerUpdateInited == false)
        {
            if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.NONE)
            {
                NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=softupdate", CmdRequestData.DecodeVerUpdate);
            }
        }
    }

    private void InitAboutUs()
    {
        if (AboutUsInited == false)
        {
            if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.NONE)
            {
                NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=about_us", CmdRequestData.DecodeAboutUs);
            }
        }
    }

	private void InitParentCenterAppShow()
	{
		if (ParentCenterShowInited == false)
		{
			if (DeviceManager.Instance.NetworkStage != ENETWORKTYPE.NONE)
			{
				NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=parent_center_recommend_btn", CmdRequestData.DecodeParentCenterShow);
			}
		}
	}

    public void GetYizheZCode(string uuid)
    {
        // The uuid is percent-escaped so characters such as '&' or '=' can't break the query. The
        // reply is broadcast by DecodeYizheZCode rather than stored here.
        NetworkManager.Instance.HttpStrAction(ConfigManager.Instance.HttpURLHead + "ac=yizhe_code&uuid=" + System.Uri.EscapeDataString(uuid), CmdRequestData.DecodeYizheZCode);
    }

    private void NetworkStageChanged(ENETWORKTYPE lastStage, ENETWORKTYPE currentType)
    {
        if (lastStage == ENETWORKTYPE.NONE && currentType != ENETWORKTYPE.NONE)
        {
            InitNetData();
        }
    }

    #region DailyUpdate

    /// <summary>
    /// Each flag is set true only by its decoder after a successful parse. Nothing here resets
    /// them; End discards the whole instance instead.
    /// </summary>
    public bool StartAdInited;

    public bool ParentCenterAdInited;

    public bool ParentCenterValueInited;

    public bool ShareDataInited;

    public bool NavigationInited;

    public bool PopAdInited;

    public bool VerUpdateInited;

    public bool AboutUsInited;

    public bool ParentCenterShowInited;

    private const string DailySaveKey = "proxyNetworkDailyUpdate";

    private bool CheckDailyUpdate()
    {
        bool re = true;
        // Compares local-date strings in "yyyy-MM-dd" form. It returns true only when a saved
        // stamp exists and equals today's string; a missing key or any other date gives false.
        string cur = System.DateTime.Now.ToString("yyyy-MM-dd");
        if (PlayerPrefs.HasKey(DailySaveKey))
        {
            string save = PlayerPrefs.GetString(DailySaveKey);
            if (!save.Equals(cur))
            {
                re = false;
            }
        }
        else
        {
            re = false;
        }

        return re;
    }

    private void SaveDailyUpdate()
    {
        string save = System.DateTime.Now.ToString("yyyy-MM-dd");
        PlayerPrefs.SetString(DailySaveKey, save);
        PlayerPrefs.Save();
    }

    #endregion DailyUpdate
}
