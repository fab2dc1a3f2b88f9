public enum EBroadCastType : ushort
{
    GameStepChange = 2015,
    // 第四步
    BrushCrem_Home = 5401,
    BrushCrem_LastStep = 5402,
    BrushCrem_NextStep = 5403,
    ClickScrollViewButton = 5404,
    BrushCrem_Jam = 5405,
    BrushCakeEnd = 5406,
    WhenClickBrushCrem = 5407,
    BrushCrem_ChangeColor = 5408,
    BrushCrem_ClickColorEnd = 5409,
}
