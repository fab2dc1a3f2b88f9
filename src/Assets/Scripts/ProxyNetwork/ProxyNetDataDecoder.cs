using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityFramework;
public static class CmdRequestData
{
    private const string SUCCESSCODE = "200";
    private const ushort MsgDiscoveryResponse = 1050;

    /// <summary>
    /// The flag is set before any field is read, and missing keys yield null strings rather than
    /// errors because 'as' is used. Only the small picture is prefetched, with no callback, so it
    /// lands in the picture cache for later use.
    /// </summary>
    public static void DecodeStartAd(HttpHandle handle)
    {
        Hashtable selfData;
        if (handle != null && handle.Result.TryGetResult(out selfData))
        {
            ProxyNetData.Instance.StartAdInited = true;
            string title = selfData["title"] as string;

            string url = selfData["url"] as string;

            string smallPicURL = selfData["small_pic"] as string;

            string middlePicURL = selfData["middle_pic"] as string;

            string bigPicURL = selfData["big_pic"] as string;

            StartAdInfo info = new StartAdInfo();
            info.Title = title;
            info.URL = url;
            info.SmallPicURL = smallPicURL;
            info.MiddlePicURL = middlePicURL;
            info.BigPicURL = bigPicURL;

            info.GetPic(info.SmallPicURL, null);

            // Assigned last, through the StartAd setter, so its broadcast carries the complete
            // object.
            ProxyNetData.Instance.StartAd = info;
        }
    }

    /// <summary>
    /// The response holds up to four arrays: "ad", "recent", "hot" and "list". A missing array
    /// leaves its list empty, except "list", whose absence leaves DiscoveryValue untouched. The
    /// first three are overwritten for every page, so loading page 2 replaces the ad, new and hot
    /// lists with page 2's.
    /// </summary>
    public static void DecodeDiscover(HttpHandle handle)
    {
        if (handle != null)
        {
            // Set by InitDiscover before the request was sent.
            string page = (string)handle.CustomParameter;

            ArrayList list;
            Hashtable selfHashtbale;


            if (handle.Result.TryGetResult(out selfHashtbale))
            {
                List<DiscoveryInfo> discoveryAd = new List<DiscoveryInfo>();
                if (selfHashtbale.ContainsKey("ad"))
                {
                    ArrayList tmpList = selfHashtbale["ad"] as ArrayList;
                    for (int i = 0; i < tmpList.Count; i++)
                    {
                        Hashtable data = tmpList[i] as Hashtable;
                        DiscoveryInfo info = new DiscoveryInfo();

                        string type = data["type"] as string;

                        // Ads carry a numeric "type", while the other three arrays carry a numeric
                        // "id". A missing or non-numeric value throws from int.Parse, and nothing
                        // in this decoder catches it.
                        info.Type = int.Parse(type);

                        info.Title = data["title"] as string;

                        info.URL = data["url"] as string;

                        info.ImageURL = data["pic"] as string;

                        discoveryAd.Add(info);
                    }
                }

                ProxyNetData.Instance.DiscoveryAd = discoveryAd;

                List<DiscoveryInfo> discoveryNew = new List<DiscoveryInfo>();
                if (selfHashtbale.ContainsKey("recent"))
                {
                    ArrayList tmpList = selfHashtbale["recent"] as ArrayList;
                    for (int i = 0; i < tmpList.Count; i++)
                    {
                        Hashtable data = tmpList[i] as Hashtable;
                        DiscoveryInfo info = new DiscoveryInfo();

                        string Id = data["id"] as string;

                        info.Id = int.Parse(Id);

                        info.Title = data["title"] as string;

                        info.URL = data["url"] as string;

                        info.ImageURL = data["pic"] as string;
                        info.Info = data["desp"] as string;
                        info.ReadCount = data["click"] as string;

                        discoveryNew.Add(info);
                    }
                }

                ProxyNetData.Instance.DiscoveryNew = discoveryNew;

                List<DiscoveryInfo> discoveryHot = new List<DiscoveryInfo>();
                if (selfHashtbale.ContainsKey("hot"))
                {
                    ArrayList tmpList = selfHashtbale["hot"] as ArrayList;
                    for (int i = 0; i < tmpList.Count; i++)
                    {
                        Hashtable data = tmpList[i] as Hashtable;
                        DiscoveryInfo info = new DiscoveryInfo();

                        string Id = data["id"] as string;

                        info.Id = int.Parse(Id);

                        info.Title = data["title"] as string;

                        info.URL = data["url"] as string;

                        info.ImageURL = data["pic"] as string;

                        discoveryHot.Add(info);
                    }
                }

                ProxyNetData.Instance.DiscoveryHot = discoveryHot;

                List<DiscoveryInfo> discoveryValue = new List<DiscoveryInfo>();
                if (selfHashtbale.ContainsKey("list"))
                {
                    list = selfHashtbale["list"] as ArrayList;
                    for (int i = 0; i < list.Count; i++)
                    {
                        Hashtable data = list[i] as Hashtable;
                        DiscoveryInfo info = new DiscoveryInfo();

                        string Id = data["id"] as string;

                        info.Id = int.Parse(Id);

                        info.Title = data["title"] as string;

                        info.URL = data["url"] as string;

                        info.ImageURL = data["pic"] as string;

                        info.Info = data["desp"] as string;

                        info.ReadCount = data["click"] as string;

                        discoveryValue.Add(info);
                    }
                    // DiscoveryValue must already exist; InitDiscover creates it before sending.
                    // Adding the key and then assigning it replaces any earlier list for the same
                    // page.
                    if (ProxyNetData.Instance.DiscoveryValue.ContainsKey(page) == false)
                    {
                        ProxyNetData.Instance.DiscoveryValue.Add(page, null);
                    }

                    ProxyNetData.Instance.DiscoveryValue[page] = discoveryValue;
                }
            }
            // Broadcast even when parsing failed, so listeners waiting on a page always hear back
            // and have to check DiscoveryValue themselves.
            BroadcastManager.Broadcast(MsgDiscoveryResponse, page);
        }
    }

    /// <summary>
    /// Same shape as DecodeParentCenter but also reads "icon". Each decoder sets only its own flag,
    /// so InitParentCenter keeps resending both requests while either flag is false.
    /// </summary>
    public static void DecodeParentCenterAd(HttpHandle handle)
    {
        ArrayList list;
        if (handle != null && handle.Result.TryGetResult(out list))
        {
            ProxyNetData.Instance.ParentCenterAdInited = true;
            List<ParentCenter> parentCenterAd = new List<ParentCenter>();
            for (int i = 0; i < list.Count; i++)
            {
                Hashtable data = list[i] as Hashtable;
                ParentCenter info = new ParentCenter();

                string type = data["type"] as string;

                info.Type = int.Parse(type);

                info.Title = data["title"] as string;

                info.URL = data["url"] as string;

                info.ImageURL = data["pic"] as string;

                info.Icon = data["icon"] as string;

                parentCenterAd.Add(info);
            }

            ProxyNetData.Instance.ParentCenterAd = parentCenterAd;
        }
    }

    public static void DecodeParentCenter(HttpHandle handle)
    {
        ArrayList list;
        if (handle != null && handle.Result.TryGetResult(out list))
        {
            ProxyNetData.Instance.ParentCenterValueInited = true;
            List<ParentCenter> parentCenterValue = new List<ParentCenter>();
            for (int i = 0; i < list.Count; i++)
            {
                Hashtable data = list[i] as Hashtable;
                ParentCenter info = new ParentCenter();

                string type = data["type"] as string;

                info.Type = int.Parse(type);

                info.Title = data["title"] as string;

                info.URL = data["url"] as string;

                info.ImageURL = data["pic"] as string;

                parentCenterValue.Add(info);
            }
            ProxyNetData.Instance.ParentCenterValue = parentCenterValue;
        }
    }

    public static void DecodeNavigation(HttpHandle handle)
    {
        ArrayList list;
        if (handle != null && handle.Result.TryGetResult(out list))
        {
            ProxyNetData.Instance.NavigationInited = true;

            Dictionary<string, NavInfo> data = new Dictionary<string, NavInfo>();

            for (int i = 0; i < list.Count; i++)
            {
                Hashtable item = list[i] as Hashtable;
                NavInfo info = new NavInfo();

                info.Title = item["title"] as string;
                info.URL = item["url"] as string;
                info.ImageURL = item["pic"] as string;

                // "1" means shown and any other string means hidden; a missing key throws from
                // Equals on null.
                info.isshow = (item["isshow"] as string).Equals("1");

                // Entries are keyed by title, so two entries with the same title make
                // Dictionary.Add throw and end the loop.
                data.Add(info.Title, info);
            }
            ProxyNetData.Instance.NavInfos = data;
        }
    }

	public static void DecodePopAd(HttpHandle handle)
	{
		Hashtable hashtable;
		if (handle != null && handle.Result.TryGetResult(out hashtable))
		{
			ProxyNetData.Instance.PopAdInited = true;
			PopAdInfo popAdInfo = new PopAdInfo();

			string type = hashtable["type"] as string;
			popAdInfo.Type = int.Parse(type);

			popAdInfo.Title = hashtable["title"] as string;

			popAdInfo.URL = hashtable["url"] as string;

			popAdInfo.ImageURL = hashtable["pic"] as string;

			popAdInfo.imagetype = hashtable["imagetype"] as string;

			// "time" and "number" go through TryParse, so malformed values don't throw.
			string s_time = hashtable["time"] as string;
			float f_time = 1f;
			float.TryParse(s_time, out f_time);
			popAdInfo.time = f_time;

			string s_number = hashtable["number"] as string;
			int number = 1;
			int.TryParse(s_number, out number);
			popAdInfo.number = number;


			ProxyNetData.Instance.PopAdInfo = popAdInfo;

			// The picture is fetched after the info is published, with a null callback, so the
			// result only fills the cache.
			popAdInfo.GetPic(null);
		}
	}

    public static void DecodeShare(HttpHandle handle)
    {
        Hashtable hashTable;
        if (handle != null && handle.Result.TryGetResult(out hashTable))
        {
            ProxyNetData.Instance.ShareDataInited = true;

            // "qrcode" and "share" must both be objects; if either is missing, the field reads
            // below throw.
            Hashtable qr = hashTable["qrcode"] as Hashtable;
            Hashtable share = hashTable["share"] as Hashtable;

            ShareInfo info = new ShareInfo();

            info.DownLoadQRURL = qr["xiazai"] as string;
            info.WechatQRURL = qr["weixin"] as string;
            info.Title = share["title"] as string;
            info.URL = share["url"] as string;
            info.ImageURL = share["pic"] as string;

            info.GetPic(info.ImageURL, null);

            ProxyNetData.Instance.ShareData = info;
        }
    }

    public static void DecodeVerUpdate(HttpHandle handle)
    {
        Hashtable hashTable;
        if (handle != null && handle.Result.TryGetResult(out hashTable))
        {
            ProxyNetData.Instance.VerUpdateInited = true;

            string url = hashTable["url"] as string;

            string version = hashTable["version"] as string;

            string force = hashTable["force"] as string;

            string intro = hashTable["intro"] as string;


            VerUpInfo info = new VerUpInfo();

            info.URL = url;
            info.Version = version;
            // Only the string "1" forces the update.
            info.Force = force.Equals("1");
            info.Intro = intro;


            ProxyNetData.Instance.verUpInfo = info;
        }
    }

    /// <summary>
    /// Only the first two entries are used, as page 1 and page 2. Fields for a page the server
    /// omits keep the empty strings set by the AboutusInfo constructor.
    /// </summary>
    public static void DecodeAboutUs(HttpHandle handle)
    {
        ArrayList arrayList;
        if (handle != null && handle.Result.TryGetResult(out arrayList))
        {
            ProxyNetData.Instance.AboutUsInited = true;
            AboutusInfo info = new AboutusInfo();

            if (arrayList.Count > 0)
            {
                Hashtable data1 = arrayList[0] as Hashtable;
                info.Page1ImageUrl = data1["pic"] as string;
                info.Page1Desp = data1["desp"] as string;

                if (arrayList.Count > 1)
                {
                    Hashtable data2 = arrayList[1] as Hashtable;
                    info.Page2ImageUrl = data2["pic"] as string;
                    info.Page2Desp = data2["desp"] as string;
                }
            }

            ProxyNetData.Instance.AboutusInfo = info;
        }
    }

	public static void DecodeParentCenterShow(HttpHandle handle)
	{
		ArrayList arrayList;
		if (handle != null && handle.Result.TryGetResult(out arrayList))
		{
			ProxyNetData.Instance.ParentCenterShowInited = true;
			// Defaults to hidden when the list is empty; only a first entry with status "1" turns
			// the button on.
			bool show = false;
			if (arrayList.Count > 0)
			{
				Hashtable data1 = arrayList[0] as Hashtable;
                string _state = data1["status"] as string;
                if (_state.Equals("1"))
                {
                    show = true;
                }
			}

			ProxyNetData.Instance.ParentCenterAppShow = show;
		}
	}

    /// <summary>
    /// Always broadcasts a result so the caller can stop waiting. On success it sends the server's
    /// "state" and "code" strings; otherwise it sends state "-1" and an empty code.
    /// </summary>
    public static void DecodeYizheZCode(HttpHandle handle)
    {
        Hashtable hashtable;
        if (handle != null && handle.Result.TryGetResult(out hashtable))
        {
            BroadcastManager.Broadcast((ushort)GameEventDefine.XR_GET_YIZHEYOUHUIQUAN_RESULT, hashtable["state"] as string, hashtable["code"] as string);
        }
        else
        {
            BroadcastManager.Broadcast((ushort)GameEventDefine.XR_GET_YIZHEYOUHUIQUAN_RESULT, "-1", string.Empty);
        }
    }

    /// <summary>
    /// Both overloads share this pipeline, and any exception (a non-string source, bad JSON or a
    /// missing "code") is logged and turned into false. Use the out value only when the call
    /// returns true, because this overload leaves the whole top-level table in it when the code
    /// check fails.
    /// </summary>
    private static bool TryGetResult(this object sourceData, out Hashtable hash)
    {
        bool isOk = false;
        hash = null;
        try
        {
            String xml = (String)sourceData;
            xml = Decode(xml);
            // MiniJSON returns objects as Hashtable and arrays as ArrayList, which is why there
            // are two overloads.
            hash = MiniJSON.jsonDecode(xml) as Hashtable;

            if (hash != null)
            {
                string code = hash["code"] as string;
                if (code.Equals(SUCCESSCODE))
                {
                    if (hash.ContainsKey("result"))
                    {
                        isOk = true;

                        hash = hash["result"] as Hashtable;
                    }
                }
            }

            return isOk;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message.ToString());

            isOk = false;

            return isOk;
        }
    }

    private static bool TryGetResult(this object sourceData, out ArrayList list)
    {
        bool isOk = false;
        list = null;
        try
        {
            String xml = (String)sourceData;
            xml = Decode(xml);
            Hashtable hash = MiniJSON.jsonDecode(xml) as Hashtable;

            if (hash != null)
            {
                string code = hash["code"] as string;
                if (code.Equals(SUCCESSCODE))
                {
                    if (hash.ContainsKey("result"))
                    {
                        isOk = true;

                        list = hash["result"] as ArrayList;
                    }
                }
            }

            return isOk;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message.ToString());

            isOk = false;

            return isOk;
        }
    }

    public static string Decode(string s)
    {
        if (s != null)
        {
            string decodedString = Regex.Replace(
               s,
               @"\\u([0-9a-f]{4})",
               m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            Console.WriteLine(decodedString);
            return decodedString;
        }
        return s;
    }
}
