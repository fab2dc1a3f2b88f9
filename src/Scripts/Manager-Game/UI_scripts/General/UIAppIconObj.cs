/*
 * Fills one icon entry from a ParentCenter: title, description, icon texture and URL. On click it
 * passes the URL and displayed name to a callback. The click listener lives between OnEnable and
 * OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAppIconObj : MonoBehaviour
{
    private int _id;
    public RawImage Icon;
    public Text Name;
    public Text Describe;
    public Button ClickRegion;
    public string URL;
    public Image IsNew;
    private Callback<string, string> _clickCallBack;

    public int Id
    {
        get { return _id; }
    }

    public Callback<string, string> ClickCallBack
    {
        get { return _clickCallBack; }
        set { _clickCallBack = value; }
    }

    private void OnEnable()
    {
        if (ClickRegion)
        {
            // Added on enable and removed on disable, so toggling the object never registers the
            // handler twice.
            ClickRegion.onClick.AddListener(OnButtonClick);
        }
    }

    private void OnDisable()
    {
        if (ClickRegion)
        {
            ClickRegion.onClick.RemoveListener(OnButtonClick);
        }
    }

    public virtual void Init(ParentCenter parent, Callback<string, string> clickCb)
    {
        // A null parent leaves the entry, including its existing URL and callback, unchanged.
        if (parent != null)
        {
            if (Name != null)
            {
                Name.text = parent.Title;
            }
            if (Describe != null)
            {
                Describe.text = parent.Info;
            }
            if (Icon != null)
            {
                parent.GetPic((getTex) =>
                {
                    // A null texture from GetPic keeps whatever texture the icon already had.
                    if (getTex != null)
                    {
                        Icon.texture = getTex;
                    }
                });
            }
            URL = parent.URL;
            _clickCallBack = clickCb;
        }
    }

    protected void OnButtonClick()
    {
        if (_clickCallBack != null)
        {
            // Sends the stored URL and the text the entry currently shows, not the parent's title
            // as it is now.
            _clickCallBack.Invoke(URL,Name.text);
        }
    }
}
