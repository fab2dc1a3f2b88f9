/// <summary>
/// 提示框背景：普通、普通无关闭按钮、电视（无网络、流量提示）
/// </summary>
public enum BgType
{
    Normal,
    NormalNoClose,
    TV,
}
