/// <summary>
/// 休息计时状态
/// </summary>
public enum RestState
{
    StateNormal,//计时中
    StateWait,//提示休息中
    StateRest,//休息中
    UnCount,//不计时
}
