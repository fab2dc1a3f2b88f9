/// <summary>
/// 角色动画状态名
/// </summary>
public enum ECHARANIMATION
{
    Idle,
    Appear,
    BeginTalk1,
    BeginTalk2,
    EndTalk,
    Talk,
    Praise,
    Carry,
    ScreenDec_Idle,
}
