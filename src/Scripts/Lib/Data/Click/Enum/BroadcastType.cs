public static class BroadcastType
{
    public const ushort REQUEST_DISCOVER_SUCCESS = 1050;
    public const ushort StepChange = 2015;
    public const ushort HomeUI_SwitchStep = 2015;
    // 通用
    public const ushort APK_PREPARE_LOAD_FAILED = 5001;
    public const ushort LOAD_PROGRESS = 5002;
    public const ushort ALLOWCLOSE = 5003;
    public const ushort SHovel_PlayerData = 5005;
    // 第一步
    public const ushort GameBase_OnHomeClick = 5101;
    public const ushort GameBase_PassingCake = 5102;
    // 第二步
    public const ushort UIHomeBtn = 5201;
    public const ushort UILastBtn = 5202;
    public const ushort UINextBtn = 5203;
    public const ushort S2_ScrollViewAnyBtnClick = 5204;
    public const ushort StepTwoSeleteMoud = 5205;
    public const ushort FillMould_Begin = 5206;
    public const ushort FillMould_Quite = 5207;
    public const ushort FillMould_End = 5208;
}
