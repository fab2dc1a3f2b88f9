/// <summary>
/// 首页弹出广告
/// </summary>
public class PopAdInfo : RecommendInfo
{
    /// <summary>
    /// 图片类型，"1" 为大图
    /// </summary>
    public string imagetype;
    /// <summary>
    /// 自动关闭的秒数
    /// </summary>
    public float time;
    /// <summary>
    /// 每天最多弹出次数
    /// </summary>
    public int number;
}
