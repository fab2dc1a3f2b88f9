/// <summary>
/// 引导手势类型
/// </summary>
public enum EGUIDENOTETYPE
{
    None,
    Click,
    Drag,
    Move,
}
