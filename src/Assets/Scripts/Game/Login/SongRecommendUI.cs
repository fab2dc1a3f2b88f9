/*
 * Recommendation cell that extends the shared app-icon setup with badge objects chosen by the
 * entry's Icon code.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 推荐歌曲类
/// </summary>
public class SongRecommendUI : UIAppIconObj
{
    #region *****属性*****

    [SerializeField]
    private GameObject Activity;        //活动
    [SerializeField]
    private GameObject Recommend;       //推荐
    #endregion

    #region *****行为*****

    #region *****设置数值*****

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="parent">Icon：new 新游 ，rec 推荐 ，hd 活动</param>
    /// <param name="clickCb"></param>
    public override void Init(ParentCenter parent, Callback<string, string> clickCb)
    {
        // After the base setup, "rec" switches on the Recommend badge and "hd" the Activity badge,
        // each only if it is assigned. "new" and any other code switch nothing on, and no badge is
        // ever switched off here.
        base.Init(parent, clickCb);
        //初始化
        if (parent.Icon == "new")
        {

        }
        else if (parent.Icon == "rec")
        {
            if (Recommend)
            {
                Recommend.SetActive(true);
            }
        }
        else if (parent.Icon == "hd")
        {
            if (Activity)
            {
                Activity.SetActive(true);
            }
        }
    }
    #endregion

    #endregion

}
