/*
 * Shows one list entry from a DiscoveryInfo and, when its button is clicked, passes the entry's
 * URL and title to the callback given to Init. Awake hooks the click once, and Init can run again
 * when a pooled cell is reused for another entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDiscoveryTableCell : MonoBehaviour 
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;
    [SerializeField]
    private Text readCount;
    [SerializeField]
    private RawImage image;

    private DiscoveryInfo _info;
    private string url;

    private Callback<string, string> _onClickCallback;

    void Awake()
    {
        Button btn = GetComponent<Button>();
        if(btn != null)
        {
            // Without a Button component the cell shows data but never reports clicks.
            btn.onClick.AddListener(OnCellClick);
        }
    }

    public void Init(DiscoveryInfo disInfo , Callback<string,string> clickCb)
    {
        // With a null disInfo, the earlier entry and texts stay, but the click callback is still
        // replaced.
        if (disInfo != null)
        {
            _info = disInfo;
            if (title != null)
            {
                title.text = disInfo.Title;
            }
            if (info != null)
            {
                info.text = disInfo.Info;
            }
            if (readCount != null)
            {
                readCount.text = disInfo.ReadCount + " 人阅读";
            }
            if (image != null)
            {
                // The texture changes only when a non-null texture comes back; otherwise the image
                // keeps whatever it showed before, possibly from an earlier reuse.
                disInfo.GetPic((Texture2D getTex) =>
                {
                    if (getTex != null)
                    {
                        image.texture = getTex;
                    }
                });
            }
            url = disInfo.URL;
        }
        _onClickCallback = clickCb;
    }

    void OnCellClick()
    {
        // A click before any successful Init is ignored.
        if (_onClickCallback != null && _info != null)
        {
            _onClickCallback(_info.URL ,_info.Title);
        }
    }
}
