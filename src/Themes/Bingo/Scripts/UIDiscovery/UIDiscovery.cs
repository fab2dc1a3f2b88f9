/*
 * Discovery screen that fills one ad cell and the news and hot cells from ProxyNetData, then lists
 * the entries of page "1" in a grid that grows as later pages load. Pull gestures come from
 * UIDiscoveryScrollEvent, which calls ScrollViewRefresh or ScrollViewAddNew. Each of these
 * subscribes to REQUEST_DISCOVER_SUCCESS, asks ProxyNetData for a page, and its handler
 * unsubscribes when the broadcast arrives. Grid cells are pooled: active cells go back into
 * _loadedCells, CloneTableCell instantiates only the shortfall, and cells are dequeued, filled and
 * reparented under gridRoot. OnCreate builds the list and pool, so it must run before the screen
 * is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

public class UIDiscovery : UIBase
{
    [SerializeField]
    private Button backBtn;
    [SerializeField]
    private Transform RotationObj;
    [SerializeField]
    private UIDiscoveryScrollEvent scrollEvent;

    [SerializeField]
    private UIDiscoveryTableCell adItem;
    [SerializeField]
    private UIDiscoveryTableCell[] newsItems;
    [SerializeField]
    private UIDiscoveryTableCell[] hotItems;

    [SerializeField]
    private GridLayoutGroup gridRoot;
    [SerializeField]
    private UIDiscoveryTableCell tableCellTemplate;

    private ScrollRect ScrollRect;
    /// <summary>
    /// Base content height that RefreshTable restores before adding rows for page "1".
    /// </summary>
    private float ScrollRectY = 1420;
    /// <summary>
    /// Height added to the content for each table row appended.
    /// </summary>
    private float ScrollItemY = 280;

    private List<UIDiscoveryTableCell> _tableCells = null;

    /// <summary>
    /// Last page appended to the grid; the next load-more request asks for this value plus one.
    /// </summary>
    private int _currentTablePage = 1;
    private Queue<UIDiscoveryTableCell> _loadedCells = null;

    /// <summary>
    /// Cleared when a requested page has no data, so further pulls past the bottom send no request;
    /// Refresh sets it again.
    /// </summary>
    private bool _addNewAble = true;

    public override void OnCreate()
    {
        base.OnCreate();

        // Hands the scroll helper the refresh and load-more callbacks that it fires when a drag
        // ends.
        scrollEvent.Init(new Callback(ScrollViewRefresh), new Callback(ScrollViewAddNew));
        ScrollRect = scrollEvent.GetComponent<ScrollRect>();

        _tableCells = new List<UIDiscoveryTableCell>();
        _loadedCells = new Queue<UIDiscoveryTableCell>();

        backBtn.onClick.AddListener(OnBackBtnClicked);
    }
    public override void OnVisible()
    {
        base.OnVisible();

        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        Refresh();

        // Paired with PlayMusic in OnStop, which runs when the screen stops.
        AudioManager.Instance.PushMusic();
    }
    public override void OnStop()
    {
        base.OnStop();

        AudioManager.Instance.PlayMusic();
    }

    public override void OnBackPressed()
    {
        UIManager.Instance.CloseUI(this, null);
    }

    void OnBackBtnClicked()
    {
        // Closes by UI type and also switches the screen to landscape, which the Android back path
        // in OnBackPressed does not do.
        UIManager.Instance.CloseUI(EUITYPE.Discovery, null);
        Screen.orientation = ScreenOrientation.LandscapeRight;
    }

    private void Refresh()
    {
        _addNewAble = true;

        // Needs at least one ad entry, and at least as many news and hot entries as there are
        // serialized cells; with fewer, indexing throws.
        adItem.Init(ProxyNetData.Instance.DiscoveryAd[0], OnCellClick);
        for(int i = 0; i < newsItems.Length; i++)
        {
            newsItems[i].Init(ProxyNetData.Instance.DiscoveryNew[i], OnCellClick);
        }
        for (int i = 0; i < hotItems.Length; i++)
        {
            hotItems[i].Init(ProxyNetData.Instance.DiscoveryHot[i], OnCellClick);
        }

        RefreshTable();
    }
    private void RefreshTable()
    {
        ScrollRect.content.sizeDelta = new Vector3(0, ScrollRectY, 0);

        // No increment here: each pass removes index 0, so the loop runs until the list is empty
        // and every cell is hidden, parked under this transform and returned to the pool.
        for (int i = 0;i < _tableCells.Count;) 
        {
            _tableCells[i].gameObject.SetActive(false);
            _tableCells[i].transform.SetParent(transform);
            _loadedCells.Enqueue(_tableCells[i]);
            _tableCells.RemoveAt(i);
        }

        // Page "1" must already be in DiscoveryValue, or the indexer throws.
        List<DiscoveryInfo> info = ProxyNetData.Instance.DiscoveryValue["1"];
        CloneTableCell(info.Count);

        for (int i = 0; i < info.Count; i++)
        {
            UIDiscoveryTableCell cell = _loadedCells.Dequeue();
            cell.Init(info[i], OnCellClick);
            // The name is gridRoot's child count before the cell joins, so with three children
            // already present the new cell is named "3".
            cell.name = gridRoot.transform.childCount.ToString();
            cell.gameObject.SetActive(true);
            cell.transform.SetParent(gridRoot.transform);
            cell.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            _tableCells.Add(cell);
        }

        // New height is the content's current rect height plus one row height per entry; for 3
        // entries that adds 3 × 280 = 840.
        float fHeight = ScrollRect.content.rect.height + info.Count * ScrollItemY;
        ScrollRect.content.sizeDelta = new Vector3(0, fHeight, 0);
    }
    /// <summary>
    /// Same fill steps as RefreshTable but with no clearing, so the new page's rows go after the
    /// existing ones.
    /// </summary>
    private void AddTableCells(List<DiscoveryInfo> info)
    {
        CloneTableCell(info.Count);

        for (int i = 0; i < info.Count; i++)
        {
            UIDiscoveryTableCell cell = _loadedCells.Dequeue();
            cell.Init(info[i], OnCellClick);
            cell.name = gridRoot.transform.childCount.ToString();
            cell.gameObject.SetActive(true);
            cell.transform.SetParent(gridRoot.transform);
            cell.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            _tableCells.Add(cell);
        }

        float fHeight = ScrollRect.content.rect.height + info.Count * ScrollItemY;
        ScrollRect.content.sizeDelta = new Vector3(0, fHeight, 0);
    }
    /// <summary>
    /// Grows the pool to at least infoCount cells; with 2 pooled and 5 needed, it instantiates 3
    /// hidden copies of the template.
    /// </summary>
    private void CloneTableCell(int infoCount)
    {
        if(infoCount > _loadedCells.Count)
        {
            int addCount = infoCount - _loadedCells.Count;
            for(int i = 0;i < addCount; i ++)
            {
                UIDiscoveryTableCell cell = Instantiate(tableCellTemplate, transform);
                cell.gameObject.SetActive(false);
                _loadedCells.Enqueue(cell);
            }
        }
    }

    void ScrollViewRefresh()
    {
        // The handler removes itself, so each pull adds exactly one subscription for one response.
        BroadcastManager.AddListener<string>((ushort)BroadcastType.REQUEST_DISCOVER_SUCCESS, OnRequestRefreshData);
        string key = "1";
        ProxyNetData.Instance.InitDiscover(key);
    }
    void ScrollViewAddNew()
    {
        if (_addNewAble)
        {
            BroadcastManager.AddListener<string>((ushort)BroadcastType.REQUEST_DISCOVER_SUCCESS, OnRequestPageData);
            // With page 1 loaded, this requests key "2".
            string key = (_currentTablePage + 1).ToString();
            ProxyNetData.Instance.InitDiscover(key);
        }
    }

    void OnRequestPageData(string pageKey)
    {
        BroadcastManager.RemoveListener<string>((ushort)BroadcastType.REQUEST_DISCOVER_SUCCESS, OnRequestPageData);
        // A missing key means there is no such page: loading more is turned off and the scroll
        // helper is told the end was reached.
        if(ProxyNetData.Instance.DiscoveryValue.ContainsKey(pageKey))
        {
            // The key came from the page-number string built in ScrollViewAddNew, so it parses
            // back to that number.
            _currentTablePage = int.Parse(pageKey);
            List<DiscoveryInfo> info = ProxyNetData.Instance.DiscoveryValue[pageKey];
            AddTableCells(info);
        }
        else
        {
            _addNewAble = false;
            scrollEvent.AddToTheEnd(true);
        }
    }
    void OnRequestRefreshData(string pageKey)
    {
        BroadcastManager.RemoveListener<string>((ushort)BroadcastType.REQUEST_DISCOVER_SUCCESS, OnRequestRefreshData);
        Refresh();
    }

    void OnCellClick(string url, string title)
    {
        // Opens a web view only for a non-null URL that contains "http"; other clicks do nothing.
        if(url != null && url.Contains("http"))
            DeviceEventHandle.Instance.CallFunction("ShowWebView", url, title);
    }
}
