/// <summary>
/// 发现页的一条内容
/// </summary>
public class DiscoveryInfo : RecommendInfo
{
}
