/*
 * Builds the recommended-game list from two server-provided lists: a fixed set of ad slots and a
 * grid of app icons. Open stores the click callback. Init then copies the lists from ProxyNetData,
 * hides the ad area when there are no ads and resets the content height, and Refresh fills the
 * cells. App cells come from a queue-based pool: Refresh returns the previous cells to the queue,
 * CloneTableCell instantiates more from AppTemplate when the queue is short, and each entry takes
 * one cell. Every cell reports clicks through OnRecommendClick to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XmlConfig;

/// <summary>
/// 推荐游戏下拉列表逻辑
/// </summary>
public class RecAppScroll : MonoBehaviour
{
    public GameObject Ads;
    [SerializeField]
    private SongRecommendUI AdTemplate;        //广告模版
    [SerializeField]
    private SongRecommendUI AppTemplate;       //Icon模版
    [SerializeField]
    private Transform Archor;           //对齐发生器
    [SerializeField]
    private RectTransform ScrollContent;
    [SerializeField]
    private RectTransform AppContent;


    /// <summary>
    /// Array copies made in Init; later changes to the ProxyNetData lists do not reach them until
    /// the next Open.
    /// </summary>
    private ParentCenter[] ParentCenterAd;        //广告list
    private ParentCenter[] ParentCenterValue;     //Applist
    private List<int> _adIndex;

    private Callback<string, string> _onRecommendClick;
    private GameObject _copyline;       //底部分割线
    [SerializeField]
    private List<SongRecommendUI> ParentCenterAdObj;         //广告实例化
    private List<SongRecommendUI> ParentCenterAPPObj;       //App实例化
    /// <summary>
    /// Pool of idle app cells. Refresh dequeues one per app entry, so CloneTableCell must top it up
    /// first.
    /// </summary>
    private Queue<SongRecommendUI> _loadedCells;

    /// <summary>
    /// 打开
    /// </summary>
    public void Open(Callback<string, string> onClick)
    {
        _onRecommendClick = onClick;
        Init();
        Refresh();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        // With the callback cleared, clicks that arrive after Close stop at OnRecommendClick's
        // null check.
        _onRecommendClick = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        //初始化广告
        if (ProxyNetData.Instance.ParentCenterAd != null)
        {
            Ads.SetActive(true);

            List<ParentCenter> mList = new List<ParentCenter>();
            mList.AddRange(ProxyNetData.Instance.ParentCenterAd);
            ParentCenterAd = mList.ToArray();

            if (ProxyNetData.Instance.ParentCenterAd.Count == 0)
            {
                Ads.SetActive(false);
                // Pins the app area's top edge to its top anchor while the ads are hidden.
                AppContent.offsetMax = new Vector2(AppContent.offsetMax.x, 0);
            }

        }
        else
        {
            Ads.SetActive(false);
            AppContent.offsetMax = new Vector2(AppContent.offsetMax.x, 0);
        }


        // When this is null, the array from an earlier Open is kept.
        if (ProxyNetData.Instance.ParentCenterValue != null)
        {
            List<ParentCenter> mList = new List<ParentCenter>();
            mList.AddRange(ProxyNetData.Instance.ParentCenterValue);
            ParentCenterValue = mList.ToArray();
        }


        if (_loadedCells == null)
        {
            _loadedCells = new Queue<SongRecommendUI>();
        }

        if (ParentCenterAPPObj == null)
        {
            ParentCenterAPPObj = new List<SongRecommendUI>();
        }


        // Base height before Refresh adds one 255-unit step per row of apps.
        ScrollContent.sizeDelta = new Vector2(0, 450);

    }

    /// <summary>
    /// 刷新
    /// </summary>
    private void Refresh()
    {
        //展示广告列表
        if (ParentCenterAd != null)
        {
            for (int index = 0; index < ParentCenterAd.Length; index++)
            {
                ParentCenterAdObj[index].gameObject.SetActive(true);
                ParentCenterAdObj[index].Init(ParentCenterAd[index], new Callback<string, string>(OnRecommendClick));
            }
        }


        //展示App列表
        //清空历史
        for (int i = 0; i < ParentCenterAPPObj.Count;)
        {
            ParentCenterAPPObj[i].gameObject.SetActive(false);
            ParentCenterAPPObj[i].transform.SetParent(transform);
            _loadedCells.Enqueue(ParentCenterAPPObj[i]);
            ParentCenterAPPObj.RemoveAt(i);
        }


        // Makes sure the pool holds at least one cell per app before the loop below dequeues them.
        CloneTableCell(ParentCenterValue.Length);
        int line = 0;
        for (int index = 0; index < ParentCenterValue.Length; index++)
        {
            SongRecommendUI song = _loadedCells.Dequeue();
            song.Init(ParentCenterValue[index], new Callback<string, string>(OnRecommendClick));
            song.gameObject.SetActive(true);
            song.transform.SetParent(AppContent);
            song.transform.localScale = Vector3.one;
            ParentCenterAPPObj.Add(song);
            // Counts rows of five: indices 0, 5, 10 and so on each start a row, so 12 apps give 3
            // rows.
            if (index % 5 == 0)
            {
                line++;
            }

        }
        float _height;
        _height = ScrollContent.rect.height;
        // For 12 apps and a 450-unit rect, this gives 450 + 3 × 255 = 1215.
        _height += line * 255;
        ScrollContent.sizeDelta = new Vector2(0, _height);


    }

    /// <summary>
    /// Places cells the same way as the app loop in Refresh, but it does not record them in
    /// ParentCenterAPPObj or reset their scale.
    /// </summary>
    private void AddTableCells(ParentCenter[] info)
    {
        int line = 0;
        CloneTableCell(info.Length);



        for (int index = 0; index < info.Length; index++)
        {
            SongRecommendUI song = _loadedCells.Dequeue();
            song.Init(info[index], new Callback<string, string>(OnRecommendClick));
            song.gameObject.SetActive(true);
            song.transform.SetParent(AppContent);

            if (index % 5 == 0)
            {
                line++;
            }

        }
        float _height;
        _height = ScrollContent.rect.height;
        _height += line * 255;
        ScrollContent.sizeDelta = new Vector2(0, _height);
    }

    /// <summary>
    ///克隆Cell
    /// </summary>
    private void CloneTableCell(int infoCount)
    {
        if (infoCount > _loadedCells.Count)
        {
            // Creates only the shortfall: 8 apps with 3 pooled cells instantiates 5. Extra pooled
            // cells stay in the queue.
            int num = infoCount - _loadedCells.Count;

            for (int j = 0; j < num; j++)
            {

                // New cells are created without a parent and stay inactive until Refresh reparents
                // them under AppContent.
                SongRecommendUI cell = Instantiate<GameObject>(AppTemplate.gameObject).GetComponent<SongRecommendUI>();
                cell.gameObject.SetActive(false);
                _loadedCells.Enqueue(cell);
            }

        }

    }

    /// <summary>
    /// 推荐点击回掉
    /// </summary>
    /// <param name="url"></param>
    private void OnRecommendClick(string url, string title)
    {
        if (_onRecommendClick != null)
        {
            _onRecommendClick(url, title);
        }
    }

    /// <summary>
    /// Index为0、1为广告位
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private bool AdIndex(int index)
    {
        // Returns true only for indices 0 and 1.
        if (index == 0 || index == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
