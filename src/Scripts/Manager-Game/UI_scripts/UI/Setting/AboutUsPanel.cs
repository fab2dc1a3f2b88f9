/*
 * Shows the about-us page. It formats the app version, fills two pages of image and text from
 * ProxyNetData's AboutusInfo, and keeps a slider and a scrollbar mirrored.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutUsPanel : SettingChildPanelBase
{
    public Scrollbar scroll;
    public Slider slider;
    public Text VersionText;
    
    [SerializeField]
    private RawImage page1Image;

    [SerializeField]
    private Text page1content;
    
    [SerializeField]
    private RawImage page2Image;
    
    [SerializeField]
    private Text page2content;
    
    public override void Open(Callback callback = null)
    {
        var version = Application.version;
        if (version.Length >= 5)
            VersionText.text = "V" + version.Substring(0, 5);
        else
            VersionText.text = "V" + version.Substring(0, 3) + ".0";
        
        RefreshTips();
        base.Open();
    }

    private void RefreshTips()
    {
        // When no info has arrived, the page keeps the content it already had.
        if (ProxyNetData.Instance.AboutusInfo!=null)
        {
            AboutusInfo aboutusData = ProxyNetData.Instance.AboutusInfo;
            // Each field overwrites the page only when non-empty, so blanks keep the existing
            // image or text.
            if (aboutusData.Page1ImageUrl.Length>0)
            {
                aboutusData.GetPic(aboutusData.Page1ImageUrl,delegate (Texture2D texture)
                {
                    if (texture!=null)
                    {
                        page1Image.texture = texture;   
                    }
                });
            }

            if (aboutusData.Page1Desp.Length>0)
            {
                page1content.text = ProxyNetData.Instance.AboutusInfo.Page1Desp;
            }
            
            if (aboutusData.Page2ImageUrl.Length>0)
            {
                aboutusData.GetPic(aboutusData.Page2ImageUrl, delegate(Texture2D texture)
                {
                    if (texture!=null)
                    {
                        page2Image.texture = texture;   
                    }
                });
            }
            if (aboutusData.Page2Desp.Length>0)
            {
                page2content.text = ProxyNetData.Instance.AboutusInfo.Page2Desp;
            }
        }
    }
    /// <summary>
    /// The two controls run in opposite directions. For example, a slider at 0.3 puts the scrollbar
    /// at 0.7, and ScrollValueChange maps it back the same way.
    /// </summary>
    public void SliderChanged()
    {
        scroll.value = 1 - slider.value;
    }

    public void ScrollValueChange()
    {
        slider.value = 1 - scroll.value;
    }
}
